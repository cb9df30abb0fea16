using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Reward bubbles (the rewards to pick from) swell quickly into place and shrink away together.
/// </summary>
public class DisplayRewardStrategy_ScaleIn : DisplayRewardStrategy
{
    private const float Duration = 0.15f;

    public DisplayRewardStrategy_ScaleIn(GameObject itemPrefabGO, UIDisplayReward displayWin) : base(itemPrefabGO, displayWin)
    {
    }

    public override IEnumerator ShowItemAppear(RewardItem item)
    {
        yield return DisplayRewardStrategy_PopIn.Appear(item, Duration);
    }

    public override IEnumerator HideItem(RewardItem item, int index, bool isLast, Transform boxTrans, Action onHideDone)
    {
        yield return DisplayRewardStrategy_PopIn.Scale(item.transform, Vector3.one, Vector3.zero, Duration);
        item.SetHideComplete();
        onHideDone();
    }
}
