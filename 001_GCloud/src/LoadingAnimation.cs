/*
 * Each time the object is enabled, hides the skeleton for one frame, plays the intro once, then
 * loops.
 */
using System.Collections;
using UnityEngine;
using Spine.Unity;

[RequireComponent(typeof(SkeletonGraphic))]
public class LoadingAnimation : MonoBehaviour
{
	private SkeletonGraphic skeleton;

	bool mPlaying = false;
	public bool playing
	{
		get
		{
			return mPlaying;
		}
	}

	private void Awake()
	{
		skeleton = GetComponent<SkeletonGraphic>();
	}

	private void OnEnable()
	{
		UIUtils.SetAlpha(skeleton, 0);
		StartCoroutine(Play());
	}

	IEnumerator Play()
	{
		// Set before the first yield, so a caller checking playing right after enabling already
		// sees true.
		mPlaying = true;

		yield return new WaitForEndOfFrame();

		UIUtils.SetAlpha(skeleton, 1);
		skeleton.ChangeAnimation("chuchang", false);
		yield return skeleton.WaitForCompletion();
		skeleton.ChangeAnimation("loop");

		mPlaying = false;
	}
}
