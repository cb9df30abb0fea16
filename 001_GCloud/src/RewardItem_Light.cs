using System.Collections;
using UnityEngine;

/// <summary>
/// Reward item driven by an Animator: one trigger plays its entrance, another its exit.
/// </summary>
public class RewardItem_Light : RewardItem
{
    private Animator _animator;

    protected override void InitUI()
    {
        base.InitUI();
        _animator = imageRootTrans.GetComponent<Animator>();
    }

    protected override void InitConfig()
    {
        _audioName = "GainReward.mp3";
    }

    public override void OnAppearActionDone()
    {
        base.OnAppearActionDone();

        PlayAuto();
        _animator.SetTrigger("chuxian");
    }

    public override IEnumerator BeforeHide()
    {
        _animator.SetTrigger("xiaoshi");
        yield return null;

        // Waits for the transition on layer 0, then until the current state reaches its end before hiding goes on.
        while (_animator.IsInTransition(0) || _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
        {
            yield return null;
        }
    }
}
