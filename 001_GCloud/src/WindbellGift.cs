/*
 * Plays one gift's looping Spine expressions and its scale-in appearance. Awake records the base
 * scale and sets blends among the four animations. Enabling the object subscribes to completion
 * events and starts "daiji". After five loops of "xiao" or "ku", completion switches back to
 * "daiji".
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using Spine;

public class WindbellGift : MonoBehaviour
{
    public SkeletonAnimation skeletonAnimation;

    private Vector3 initScale;

    private void Awake()
    {
        // Stored before any OnAppear call, so the tween and the no-animation case both restore
        // this base scale.
        this.initScale = this.skeletonAnimation.transform.localScale;
        this.skeletonAnimation.Initialize(false);

        // standby <-> fear <-> laugh
        skeletonAnimation.state.Data.SetMix("daiji", "jingya", 0.2f);
        skeletonAnimation.state.Data.SetMix("jingya", "daiji", 0.2f);
        skeletonAnimation.state.Data.SetMix("jingya", "ku", 0.2f);
        skeletonAnimation.state.Data.SetMix("jingya", "xiao", 0.2f);
        skeletonAnimation.state.Data.SetMix("ku", "jingya", 0.2f);
        skeletonAnimation.state.Data.SetMix("ku", "daiji", 0.2f);
        skeletonAnimation.state.Data.SetMix("xiao", "jingya", 0.2f);
        skeletonAnimation.state.Data.SetMix("xiao", "daiji", 0.2f);
    }

    private void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so a hidden gift keeps no handler and
        // each enable restarts the standby loop.
        this.skeletonAnimation.state.Complete += this.OnComplete;
        this.PlayStandBy();
    }

    private void OnDisable()
    {
        this.skeletonAnimation.state.Complete -= this.OnComplete;
    }

    public void OnAppear(bool animation, float delay)
    {
        // When animating, the gift starts at zero scale and grows with an overshoot ease after its
        // delay.
        skeletonAnimation.transform.localScale = animation ? Vector3.zero : this.initScale;

		if (animation)
		{
			skeletonAnimation.transform.DOScale(this.initScale, 0.5f).SetDelay(delay).SetEase(Ease.OutBack);
		}
    }

    public void PlayFear()
    {
        skeletonAnimation.state.SetAnimation(0, UnityEngine.Random.value < 0.5f ? "jingya" : "jingya", true);
    }

    public void PlayLaugh()
    {
        skeletonAnimation.state.SetAnimation(0, UnityEngine.Random.value < 0.5f ? "xiao" : "xiao", true);
    }

    public void PlayCry()
    {
        skeletonAnimation.state.SetAnimation(0, "ku", true);
    }

    public void PlayStandBy()
    {
        skeletonAnimation.state.SetAnimation(0, UnityEngine.Random.value < 0.5f ? "daiji" : "daiji", true);
    }

	private void OnComplete(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// Only "xiao" and "ku" time out after five loops; "jingya" and "daiji" repeat until
		// another Play call.
		if (loopCount >= 5 && skeletonAnimation.AnimationName.EqualsAny("xiao", "ku"))
		{
			this.PlayStandBy();
		}
	}
}
