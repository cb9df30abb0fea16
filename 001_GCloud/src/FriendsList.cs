/*
 * Shows a searchable, virtualized list of friends. VirtualList asks for rows by index, and each
 * row is taken from an object pool and filled from either the filtered results or the full array.
 * The filtered list is used whenever it is non-empty. Initialize must run before SetData, because
 * it hooks the list events and creates the pool. The search keeps names that contain the typed
 * text, ignoring case, and sorts them with SortNick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FriendsList : MonoBehaviour
{
    public VirtualList list;
    public InputField searchInput;
    public Button cleanBtn;

    private ObjectPool itemPool;
    private FriendsItemData[] datas;
    /// <summary>
    /// Current search results. While this list is empty, rows come from the full array.
    /// </summary>
    private List<FriendsItemData> siftFriends = new List<FriendsItemData>();

    private UnityAction<FriendsItemData> mOnButtonClick;
    public UnityAction<FriendsItemData> onButtonClick
    {
        get
        {
            return mOnButtonClick;
        }
        set
        {
            mOnButtonClick = value;
        }
    }

    public void Initialize(GameObject itemPrefab)
    {
        list.requestItem += RequestItem;
        list.releaseItem += ReleaseItem;
        itemPool = new ObjectPool(itemPrefab, 20, false);
    }

    void OnEnable()
    {
        cleanBtn.gameObject.SetActive(false);
    }

    public void SetData(FriendsItemData[] datas)
    {
        this.datas = datas;
        list.ClearList();
        if (datas != null)
        {
            // The current search is run again over the new data, so no row comes from old results.
            siftFriends.Clear();
            OnSearchTextChange(searchInput.text);
        }
    }

    private Transform RequestItem(int index)
    {
        FriendsItemData data = null;
        if (siftFriends.Count > 0)
        {
            // The index is clamped to the last entry. With 3 results, a request for index 5 gives
            // the third one.
            data = siftFriends[Mathf.Min(index, siftFriends.Count - 1)];
        }
        else if (datas != null && datas.Length > 0)
        {
            data = datas[Mathf.Min(index, datas.Length - 1)];
        }

        GameObject item = itemPool.Retrive();

        FriendsListItem itemCtrl = item.GetComponent<FriendsListItem>();
        // The click handler is copied into each row when the row is created.
        itemCtrl.onButtonClick = onButtonClick;
        itemCtrl.SetData(data);
        return item.transform;
    }

    private void ReleaseItem(Transform item, int index)
    {
        itemPool.Recycle(item.gameObject);
    }

    public void OnBtnSearchCleanClick()
    {
        if (datas == null)
        {
            return;
        }

        if (searchInput.isFocused)
        {
            searchInput.DeactivateInputField();
        }

        if (string.IsNullOrEmpty(searchInput.text))
        {
            return;
        }

        // Shows the full count again before clearing the text and scrolls back to the top.
        list.Rebuild(datas.Length);
        list.scrollRect.verticalNormalizedPosition = 1;
        searchInput.text = string.Empty;
    }

    public void OnSearchTextChange(string str)
    {
        if (datas == null)
        {
            return;
        }

        // Reads the field's text rather than the argument. Empty text clears the results and shows
        // every friend.
        if (string.IsNullOrEmpty(searchInput.text))
        {
            cleanBtn.gameObject.SetActive(false);
            this.siftFriends.Clear();
            list.Rebuild(datas.Length);
            list.scrollRect.verticalNormalizedPosition = 1;
            return;
        }

        cleanBtn.gameObject.SetActive(true);

        List<FriendsItemData> siftFriends = new List<FriendsItemData>();
        string lowerStr = searchInput.text.ToLower();

        foreach (FriendsItemData data in datas)
        {
            // Entries without friend data are skipped, so they never show up in search results.
            if (data.friendData == null)
            {
                continue;
            }

            if (data.friendData.name.ToLower().Contains(lowerStr))
            {
                siftFriends.Add(data);
            }
        }

        // The same non-empty set of friends as the previous result is treated as unchanged and
        // keeps the old rows and order.
        if (this.siftFriends.Count > 0 && this.siftFriends.Count == siftFriends.Count && this.siftFriends.TrueForAll(siftFriends.Contains))
        {
            return;
        }

        siftFriends.Sort(new SortNick(lowerStr).Sort);

        this.siftFriends = siftFriends;
        list.Rebuild(this.siftFriends.Count);

        list.scrollRect.verticalNormalizedPosition = 1;
    }
}
