/*
 * When enabled, plays the show animation once, then the loop animation repeating. The coroutine
 * restarts from show on each enable.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class SpineShowAndLoop : MonoBehaviour
{
    SkeletonGraphic mSpine;
    [SerializeField]
    private string show;
    [SerializeField]
    private string loop;

    /// <summary>
    /// Looks up the SkeletonGraphic on first access and caches it.
    /// </summary>
    SkeletonGraphic spine
    {
        get
        {
            if (null == mSpine) { mSpine = GetComponent<SkeletonGraphic>(); }
            return mSpine;
        }
    }

	void OnEnable () {
        StartCoroutine(Play());
	}

    IEnumerator Play()
    {
        spine.ChangeAnimation(show, false, 1f);
        // The loop starts only after the show animation completes.
        yield return spine.WaitForCompletion();
        spine.ChangeAnimation(loop, true, 1f);
    }
}
