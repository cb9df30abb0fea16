using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Reward items grow into place and shrink away when the window closes.
/// </summary>
public class DisplayRewardStrategy_PopIn : DisplayRewardStrategy
{
    private const float Duration = 0.25f;

    public DisplayRewardStrategy_PopIn(GameObject itemPrefabGO, UIDisplayReward displayWin) : base(itemPrefabGO, displayWin)
    {
    }

    /// <summary>
    /// Lerps the item's scale from one value to another over duration seconds.
    /// </summary>
    public static IEnumerator Scale(Transform target, Vector3 from, Vector3 to, float duration)
    {
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            target.localScale = Vector3.Lerp(from, to, time / duration);
            yield return null;
        }
        target.localScale = to;
    }

    /// <summary>
    /// Grows the item from nothing while it moves from where it was born to its slot, the zero of
    /// its anchor.
    /// </summary>
    public static IEnumerator Appear(RewardItem item, float duration)
    {
        RectTransform target = item.GetComponent<RectTransform>();
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            target.anchoredPosition3D = Vector3.Lerp(item.BornPosition, Vector3.zero, time / duration);
            target.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, time / duration);
            yield return null;
        }
        target.anchoredPosition3D = Vector3.zero;
        target.localScale = Vector3.one;
    }

    public override IEnumerator ShowItemAppear(RewardItem item)
    {
        yield return Appear(item, Duration);
    }

    public override IEnumerator HideItem(RewardItem item, int index, bool isLast, Transform boxTrans, Action onHideDone)
    {
        yield return item.BeforeHide();
        yield return Scale(item.transform, Vector3.one, Vector3.zero, Duration);
        item.SetHideComplete();
        onHideDone();
    }
}
