/*
 * Plays a guide character's Spine animation each time the object is enabled. It starts
 * transparent, optionally plays entry clip "1" once while fading in, then loops idle clip "2".
 * Hide makes it invisible and disables the graphic until the next enable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Spine.Unity;
using DG.Tweening;

[RequireComponent(typeof(SkeletonGraphic))]
public class GuideRole : MonoBehaviour
{
    private SkeletonGraphic skeleton;

    private void Awake()
    {
        skeleton = GetComponent<SkeletonGraphic>();
        // Blends the entry clip into the idle clip over 0.1 seconds instead of cutting between
        // them.
        skeleton.AnimationState.Data.SetMix("1", "2", 0.1f);
    }

    void OnEnable()
    {
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        UIUtils.SetAlpha(skeleton, 0);
        if (GuideMgr.Instance.GetIsFirstShowGuide())
        {
            skeleton.ChangeAnimation("1", false);
            skeleton.enabled = true;
            skeleton.DOFade(1, 0).SetDelay(0.1f);
            //进入时间
            yield return skeleton.WaitForCompletion();
        }
        else
        {
            skeleton.DOFade(1, 0.3f).SetDelay(0.2f);
        }

        //播放待机动画
        skeleton.ChangeAnimation("2", true);
        skeleton.enabled = true;
    }

    public void Hide()
    {
        if (skeleton == null)
        {
            return;
        }
        UIUtils.SetAlpha(skeleton, 0);
        skeleton.enabled = false;
    }
}
