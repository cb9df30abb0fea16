/*
 * Builds reward item UI objects from a RewardData and later hides and destroys them.
 * LoadRewardItems stores the anchors, the caller's item list and the click callback in fields,
 * then passes ShowRewardCoroutine to rewardData.Show. Each ShowRewardCoroutine call instantiates
 * the prefab under the display window, adds it to that list, runs the appear hooks and pauses 0.15
 * seconds. HideRewards runs HideItem for all items at once, waits for every completion callback,
 * then destroys the items and empties the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DisplayRewardStrategy
{
    private GameObject _itemPrefabGO;
    private UIDisplayReward _displayWin;
    private List<Transform> _itemAnchorTransList;
    private List<RewardItem> _rewardItemList;
    private Action<RewardItem> _onClickItem;
    public DisplayRewardStrategy(GameObject itemPrefabGO, UIDisplayReward displayWin)
    {
        this._itemPrefabGO = itemPrefabGO;
        this._displayWin = displayWin;
    }

    /// <summary>
    /// These fields must be set before rewardData.Show runs, because ShowRewardCoroutine and
    /// CreateRewardItem read them.
    /// </summary>
    public IEnumerator LoadRewardItems(RewardData rewardData, List<Transform> itemAnchorTransList, List<RewardItem> itemList, Action onLoadItemDone, Action<RewardItem> onClickItem)
    {
        this._itemAnchorTransList = itemAnchorTransList;
        this._rewardItemList = itemList;
        this._onClickItem = onClickItem;

        // 逐个加载奖励项
        yield return rewardData.Show(ShowRewardCoroutine);

        // 加载完成
        if (onLoadItemDone != null)
        {
            onLoadItemDone();
        }
    }

    // item的ShowAppear表现和数据Load是耦合的，暂时没有好的解耦方案 
    private IEnumerator ShowRewardCoroutine(int index, string propertyKey, long num, int subItemKey)
    {
        // Each index needs a matching anchor: with 5 anchors, index 5 is logged and nothing is
        // created for it.
        if (index >= _itemAnchorTransList.Count)
        {
            Debug.LogError("Reward count > anchor count, at index = " + index);
            yield break;
        }

        RewardItem item = CreateRewardItem(index);
        yield return ShowItem(item, propertyKey, num, subItemKey);

        yield return new WaitForSeconds(0.15f);
    }

    private RewardItem CreateRewardItem(int index)
    {
        Transform item = UnityEngine.Object.Instantiate(this._itemPrefabGO).transform;
        // Passing false keeps the prefab's local layout instead of its world placement.
        item.SetParent(this._displayWin.transform, false);
        item.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

        RewardItem itemClass = item.GetComponent<RewardItem>();
        // The item is tied to the anchor with the same index as its reward.
        itemClass.InitItem(index, _itemAnchorTransList[index], _onClickItem);
        _rewardItemList.Add(itemClass);
        return itemClass;
    }

    private IEnumerator ShowItem(RewardItem item, string propertyKey, long num, int subItemKey = 0)
    {
        item.SetItem(propertyKey, num, subItemKey);
        item.OnAppear();
        yield return ShowItemAppear(item);
        // This runs only after the ShowItemAppear override has finished.
        item.OnAppearActionDone();
    }

    #region Hide

    public IEnumerator HideRewards(List<RewardItem> itemList, Action OnHideItemDone)
    {
        int hideCount = 0;
        int itemCount = itemList.Count;
        // The HideItem coroutines run concurrently. Only the last item gets isLast true, and each
        // callback adds one to hideCount.
        for (int i = 0; i < itemList.Count; i++)
        {
            CoroutineProxy.Start(HideItem(itemList[i], i, i == itemList.Count - 1, _displayWin.boxSpine.transform, () =>
            {
                ++hideCount;
            }));
        }

        // Polls once per frame. An empty list skips the wait entirely.
        while(hideCount < itemList.Count)
        {
            yield return null;
        }

        // 销毁物体
        for (int i = 0; i < itemCount; i++)
        {
            GameObject.Destroy(itemList[i].gameObject);
        }
        itemList.Clear();

        if(OnHideItemDone != null)
        {
            OnHideItemDone();
        }
    }


    #endregion

    #region Virtual Interface

    /// <summary>
    /// By default it only waits one frame.
    /// </summary>
    public virtual IEnumerator ShowItemAppear(RewardItem item)
    {
        yield return null;
    }

    public virtual IEnumerator HideItem(RewardItem item, int index, bool isLast, Transform boxTrans, Action onHideDone)
    {
        yield return null;
    }

    #endregion
}
