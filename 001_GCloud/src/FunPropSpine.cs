using System.Collections;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Full-screen spine animation of a fun prop taking effect; the animation is named after the
/// FunPropType (Mercy, Police, Protect).
/// </summary>
public class FunPropSpine : MonoBehaviour
{
    public SkeletonGraphic skeleton;

    private static GameAssetRequest request;

    /// <summary>
    /// With waitForEnd the coroutine ends when the animation has played out; either way the
    /// animation removes itself then.
    /// </summary>
    public static IEnumerator Play(string propName, bool waitForEnd)
    {
        if (request == null)
        {
            request = GameAssets.LoadAsync<GameObject>("FunProp/FunPropSpine");
            yield return request;
        }
        FunPropSpine spine = Instantiate(request.asset as GameObject).GetComponent<FunPropSpine>();
        float duration = spine.skeleton.AnimationState.SetAnimation(0, propName, false).Animation.Duration;
        Destroy(spine.gameObject, duration);
        if (waitForEnd)
            yield return new WaitForSeconds(duration);
    }
}
