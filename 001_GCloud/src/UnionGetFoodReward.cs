/*
 * Plays a food reward popup for the UnionGameTask passed as the first init argument. It picks a
 * sprite from the reward's positive field and plays the intro then looping skeleton animation. It
 * fades a mask in and out, then hides itself. The PetOnUI2ndVisible event is sent false at the
 * start and true after hiding, and disabling the component completes the task.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Spine.Unity;

public class UnionGetFoodReward : UnionUIBase
{
    public Image foodImage;
    public SkeletonGraphic BgSkeleton;
    public Sprite food1Sprite;
    public Sprite food2Sprite;
    public Sprite food3Sprite;
    public FadeImage mask;

    UnionGameTask task = null;

    public override void Awake()
    {
        base.Awake();
    }

    void OnDisable()
    {
        // Relies on InitData having run, since task stays null until ShowPanel assigns it.
        task.Complete();
    }
    public override void InitData(params object[] args)
    {
        base.InitData(args);
        CoroutineProxy.Start(ShowPanel(args));
    }
    IEnumerator ShowPanel(object[] args)
    {
        EventCenter.Invoke("PetOnUI2ndVisible", false);
        task = (UnionGameTask)args[0];
        var reward = task.Reward;
        // Priority is AftEnergy, then GoodMood, then Seasoning; when none is positive the
        // AftEnergy sprite is kept.
        var getType = UnionGetFoodType.AftEnergy;
        if (reward.AftEnergy > 0)
        {
            getType = UnionGetFoodType.AftEnergy;
        }
        else if (reward.GoodMood > 0)
        {
            getType = UnionGetFoodType.GoodMood;
        }
        else if (reward.Seasoning > 0)
        {
            getType = UnionGetFoodType.Seasoning;
        }
        switch (getType)
        {
            case UnionGetFoodType.AftEnergy:
                foodImage.sprite = food1Sprite;
                break;
            case UnionGetFoodType.GoodMood:
                foodImage.sprite = food2Sprite;
                break;
            case UnionGetFoodType.Seasoning:
                foodImage.sprite = food3Sprite;
                break;
        }
        foodImage.SetNativeSize();
        // Started as a separate coroutine, so the mask fade begins 0.2 seconds in while the intro
        // animation keeps playing.
        StartCoroutine(ShowSkeleton());

        yield return new WaitForSeconds(0.2f);
        mask.FadeIn();

        yield return Hidepanel();
    }
    IEnumerator ShowSkeleton()
    {
        BgSkeleton.ChangeAnimation("chuxian", false);
        BgSkeleton.SetTime();
        yield return BgSkeleton.WaitForCompletion();

        BgSkeleton.ChangeAnimation("loop", true);
    }
    IEnumerator Hidepanel()
    {
        yield return new WaitForSeconds(1f);
        mask.FadeOut();
        yield return new WaitForSeconds(mask.duration);

        Hiding();
        EventCenter.Invoke("PetOnUI2ndVisible", true);
    }
}
