/*
 * Animates reward items between the reward box and their slots. On show, an item flies from the
 * box spine to its parent's position while growing from zero to full scale. On hide, it shrinks
 * back into the box transform the caller passes. Both directions share one timed lerp coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Reward stars fly out of the box to their places and, on closing, back into the box.
/// </summary>
public class DisplayRewardStrategy_FlyIn : DisplayRewardStrategy
{
    private const float Duration = 0.35f;

    private Transform _boxTrans;

    public DisplayRewardStrategy_FlyIn(GameObject itemPrefabGO, UIDisplayReward displayWin) : base(itemPrefabGO, displayWin)
    {
        // Only showing uses this box position; hiding flies to the boxTrans argument instead.
        _boxTrans = displayWin.boxSpine.transform;
    }

    private static IEnumerator Fly(Transform target, Vector3 from, Vector3 to, Vector3 fromScale, Vector3 toScale)
    {
        // Progress is elapsed frame time over Duration; at 60 fps that is about 21 frames for 0.35
        // s.
        for (float time = 0f; time < Duration; time += Time.deltaTime)
        {
            float t = time / Duration;
            target.position = Vector3.Lerp(from, to, t);
            target.localScale = Vector3.Lerp(fromScale, toScale, t);
            yield return null;
        }
        // Snaps to the exact end values, because the loop exits before t reaches 1.
        target.position = to;
        target.localScale = toScale;
    }

    public override IEnumerator ShowItemAppear(RewardItem item)
    {
        Transform trans = item.transform;
        // The item's slot is its anchor.
        yield return Fly(trans, _boxTrans.position, trans.parent.position, Vector3.zero, Vector3.one);
    }

    public override IEnumerator HideItem(RewardItem item, int index, bool isLast, Transform boxTrans, Action onHideDone)
    {
        yield return item.BeforeHide();
        Transform trans = item.transform;
        // Starts from wherever the item stands once BeforeHide has finished.
        yield return Fly(trans, trans.position, boxTrans.position, Vector3.one, Vector3.zero);
        item.SetHideComplete();
        onHideDone();
    }
}
