/*
 * Plays the login screen's Spine animation. It is frozen at time scale 0 from Awake. Unless
 * auto-run is forbidden, after a short delay it plays a sound, switches to animation "1" and
 * tweens the time scale to 1 over 0.4 seconds. When that finishes it loops animation "2".
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;

using DG.Tweening;

[RequireComponent(typeof(SkeletonGraphic))]
public class LoginSpine : MonoBehaviour
{
    SkeletonGraphic skeleton;
    bool _forbidAutoExecute = false;

    //加载前禁用
    private void Awake()
    {
        skeleton = GetComponent<SkeletonGraphic>();
        skeleton.timeScale = 0f;
    }

    IEnumerator Start()
    {
        // The flag only has an effect if it is set before Start runs.
        if (!ForbidAutoExecute)
        {
            yield return new WaitForSeconds(0.2f);     //等待mesh加载 / 当canvas开启后才能加载动骨资源

            yield return new WaitForEndOfFrame();
            yield return ExecuteAnimationInCoroutine();
        }
    }

    //强制未来的登录界面不自动执行动骨，用于在loading界面“进入”后直接点Profile进入登录界面的需求
    public bool ForbidAutoExecute
    {
        get { return _forbidAutoExecute; }
        set { _forbidAutoExecute = value; }
    }

    public IEnumerator ExecuteAnimationInCoroutine()
    {
        AudioPlayer.Play("LoginSpine.mp3");

        skeleton.ChangeAnimation("1", false, 0.1f);
        DOTween.To(() => skeleton.timeScale, x => skeleton.timeScale = x, 1, 0.4f);

        yield return skeleton.WaitForCompletion();

        skeleton.ChangeAnimation("2", true, 1f);
    }
}
