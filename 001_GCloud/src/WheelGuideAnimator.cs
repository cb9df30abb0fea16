/*
 * Loads six guide-effect prefabs under this object's transforms and keeps them hidden, with their
 * animators disabled, until Play shows them and starts every tracked animator; Stop only pauses
 * the animators. LoadAssets must finish before Play or SetTexture can reach the loaded objects,
 * because both walk lists that LoadAsset fills. OnDestroy destroys the instances and unloads their
 * asset requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class WheelGuideAnimator : MonoBehaviour
{
	public Transform rotate;
	public Transform energy;

	[SerializeField]
	private List<Animator> animators = new List<Animator>();

	private List<GameAssetRequest> requests = new List<GameAssetRequest>();
	private List<GameObject> goes = new List<GameObject>();

	private List<MeshRenderer> wheelRenderers = new List<MeshRenderer>();

	private void Awake()
	{
		foreach (Animator animator in animators)
		{
			animator.enabled = false;
		}
	}

	public IEnumerator LoadAssets()
	{
		// If the instance list already has entries, loading has already run, so a second call
		// returns at once instead of instantiating duplicates.
		if (goes.Count > 0)
		{
			yield break;
		}
		yield return LoadAsset("GuideEffect", transform, false);
		yield return LoadAsset("Under", rotate, true);
		yield return LoadAsset("Energy", energy, true);
		yield return LoadAsset("Pointer", transform, true);
		yield return LoadAsset("LeftDecoration", transform, true);
		yield return LoadAsset("RightDecoration", transform, true);
	}

	private IEnumerator LoadAsset(string assetName, Transform container, bool isWheelRenderer)
	{
		GameAssetRequest request = GameAssets.LoadAsync<GameObject>("Effects/Effect_WheelGuide/" + assetName);
		yield return request;
		GameObject go = GameObject.Instantiate(request.asset as GameObject);
		go.name = assetName;
		// Passing false for worldPositionStays keeps the prefab's local transform relative to the
		// container.
		go.transform.SetParent(container, false);

		requests.Add(request);
		goes.Add(go);

		Animator animator = go.GetComponent<Animator>();
		if (animator != null)
		{
			animator.enabled = false;
			animators.Add(animator);
		}

		// SetTexture only retextures renderers flagged here; GuideEffect is loaded with false, so
		// SetTexture skips it.
		if (isWheelRenderer)
		{
			MeshRenderer wheelRenderer = go.GetComponent<MeshRenderer>();
			if (wheelRenderer != null)
			{
				wheelRenderers.Add(wheelRenderer);
			}
		}

		go.SetActive(false);
	}

	public void Play()
	{
		AudioPlayer.Play("WheelShow.mp3");
		foreach (GameObject go in goes)
		{
			go.SetActive(true);
		}
		foreach (Animator animator in animators)
		{
			animator.enabled = true;

			//animator参数若预值给了某个状态，动画会直接从这个状态开始播放，故此处需rebind这个animator
			//实测rebind会有一点卡顿，故变通处理
			if (goes.Contains(animator.gameObject))
			{
				continue;
			}
			animator.Rebind();
		}
	}

	public void Stop()
	{
		foreach (Animator animator in animators)
		{
			animator.enabled = false;
		}
	}

	public void SetTexture(Texture texture)
	{
		foreach (MeshRenderer wheelRenderer in wheelRenderers)
		{
			Material sharedMaterial = wheelRenderer.GetSharedMaterial();
			sharedMaterial.mainTexture = texture;
		}
	}

	private void OnDestroy()
	{
		foreach (Animator animator in animators)
		{
			if (animator != null)
			{
				animator.enabled = false;
			}

		}

		foreach (GameObject go in goes)
		{
			if (go != null)
			{
				GameObject.Destroy(go);
			}
		}
		foreach (GameAssetRequest request in requests)
		{
			request.Unload();
		}

		animators.Clear();
		goes.Clear();
		requests.Clear();
	}
}
