/*
 * Star-style reward item. It plays the reward sound when appearing starts. Once the appear action
 * is done it plays "star" on the Spine controller and fires the animator's "loop" trigger. Icons
 * scale to 0.7 for "piece" and 0.85 otherwise.
 */
using UnityEngine;

public class RewardItem_Star : RewardItem
{
    private PropSpineController _spineController;
    private Animator _animator;

    protected override void InitUI()
    {
        base.InitUI();
        // This path reaches the same node as BackgroundSpine under imageRootTrans.
        _spineController = _transform.Find("Root/BackgroundSpine").GetComponent<PropSpineController>();
        _animator = imageRootTrans.GetComponent<Animator>();
    }

    protected override void InitConfig()
    {
        _audioName = "RewardsBox_ShowReward.mp3";
    }

    protected override void SetupScale(string propertyKey)
    {
        base.SetupScale(propertyKey);

        if (propertyKey.Equals("piece"))
        {
            ImageScale = 0.7f;
        }
        else
        {
            ImageScale = 0.85f;
        }
    }

    public override void OnAppear()
    {
        base.OnAppear();

        PlayAuto();
    }

    public override void OnAppearActionDone()
    {
        base.OnAppearActionDone();

        _spineController.Play("star");
        _animator.SetTrigger("loop");
    }
}
