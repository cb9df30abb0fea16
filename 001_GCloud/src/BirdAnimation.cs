/*
 * Plays a Spine UI bird: callers switch it to a loading or bounce loop, and a completed bounce
 * returns it to idle.
 */
using Spine.Unity;
using UnityEngine;

public class BirdAnimation : MonoBehaviour
{
    private SkeletonGraphic skeleton;

    private void Awake()
    {
        skeleton = GetComponent<SkeletonGraphic>();
        // Awake runs before OnEnable, so AnimationState exists when the completion handler
        // subscribes.
        skeleton.Initialize(false);
    }

    void OnEnable()
    {
        skeleton.AnimationState.Complete += OnAnimationComplete;
    }

    void OnDisable()
    {
        skeleton.AnimationState.Complete -= OnAnimationComplete;
    }

    void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // Only the bounce hands back to idle; other loops keep playing.
        if (skeleton.startingAnimation == "tiao")
        {
            skeleton.ChangeAnimation("daiji", true);
        }
    }

    /// <summary>
    /// 加载动画
    /// </summary>
    public void OnLoad()
    {
        // Skips the change when startingAnimation already names this loop.
        if ("daiji2" != skeleton.startingAnimation)
        {
            skeleton.ChangeAnimation("daiji2", true);
        }
    }

    /// <summary>
    /// 点击反弹
    /// </summary>
    public void Rebound()
    {
        if ("tiao" != skeleton.startingAnimation)
        {
            skeleton.ChangeAnimation("tiao", true);
        }
    }
}
