/*
 * Window that lists incoming friend applications held by FriendMgr in a pooled virtual list.
 * OnOpen clears the list, asks FriendMgr for apply data unless a request is running or already
 * answered, and sets _refresh. LateUpdate waits until no request is pending and runs the caller's
 * callback. It then either reports a bad network or scrolls to the top and rebuilds. The list also
 * rebuilds whenever the OnRefreshFriendApplyList event fires, which the rows raise after a
 * successful accept or ignore.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class UIMyNewFriends : UIWin
{
    [SerializeField] private VirtualList _vList;
    [SerializeField]
    private GameObject _itemPrefab;
    [SerializeField] private GameObject _noRelations;

    /// <summary>
    /// Holds UIMyNewFriend rows. It is created in OnStart, so the list callbacks depend on OnStart
    /// having run.
    /// </summary>
    private ObjectPool _pool;
    private bool _refresh;
    private System.Action _showContentCallBack;//显示内部内容的回调函数
    private RelationData _searchData;
    /// <summary>
    /// Static, so other code can check whether this window is open without holding a reference. It
    /// is true between OnOpen and OnClose.
    /// </summary>
    public static bool Visible { get; private set; }

    public class OpenParams
    {
        public System.Action showContentCallBack;

        public OpenParams(System.Action showContentCallBack)
        {
            this.showContentCallBack = showContentCallBack;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        _vList.requestItem = RequestListItem;
        _vList.releaseItem = ReleaseListItem;
        _pool = new ObjectPool(_itemPrefab, 20, false);
        // This listener is removed in OnWinDestroy, which stops EventCenter from calling into a
        // destroyed window.
        EventCenter.AddListener("OnRefreshFriendApplyList", OnRefreshWholeList);
    }

    /// <summary>
    /// Hides the empty tip, rebuilds with FriendMgr's current apply count, and shows the tip again
    /// only when that count is zero.
    /// </summary>
    private void OnRefreshWholeList(object obj)
    {
        _noRelations.SetActive(false);
        var count = MonoSingleton<FriendMgr>.Instance.ApplyListCount;
        _vList.Rebuild(count);
        if (count == 0)
        {
            _noRelations.SetActive(true);
        }
    }

    private Transform RequestListItem(int index)
    {
        if (_searchData != null)
        {
            var item = _pool.Retrive().transform;
            item.GetComponent<UIMyNewFriend>().Init(_searchData);
            return item;
        }

        var count = MonoSingleton<FriendMgr>.Instance.ApplyListCount;
        // Out-of-range indices return null instead of a row. For example, if the apply list has 4
        // entries, a request for index 4 gets null.
        if (index < 0 || index >= count)
        {
            return null;
        }

        var data = MonoSingleton<FriendMgr>.Instance.GetApplyDataByIndex(index);
        var it = _pool.Retrive().transform;
        it.GetComponent<UIMyNewFriend>().Init(data);
        return it;
    }

    private void ReleaseListItem(Transform item,int index)
    {
        // Rows carrying UIMyNewFriend go back to the pool. Anything else is hidden and reparented
        // under the list.
        if (item.GetComponent<UIMyNewFriend>() != null)
        {
            _pool.Recycle(item.gameObject);
        }
        else
        {
            item.gameObject.SetActive(false);
            item.SetParent(_vList.transform, false);
        }
    }

    protected override void OnWinDestroy()
    {
        base.OnWinDestroy();
        EventCenter.RemoveListener("OnRefreshFriendApplyList", OnRefreshWholeList);
    }

    protected override void OnOpen(object openParams)
    {
        Visible = true;
        _searchData = null;
        _noRelations.SetActive(false);

        // show content callback
        if (openParams is OpenParams)
        {
            _showContentCallBack = (openParams as OpenParams).showContentCallBack;
        }
        else
        {
            _showContentCallBack = null;
        }
        _vList.ClearList();
        // A request starts only when none is running and none has come back yet. Reopening after a
        // loaded list reuses FriendMgr's existing data.
        if (!MonoSingleton<FriendMgr>.Instance.IsRequestingApplyList)
        {
            if (!MonoSingleton<FriendMgr>.Instance.IsRequestApplyListBack)
            {
                MonoSingleton<FriendMgr>.Instance.RequestFriendApplyData();
            }
        }

        // Deferring the rebuild to LateUpdate lets the view wait for a pending request instead of
        // building from empty data.
        _refresh = true;
    }

    void LateUpdate()
    {
        // Checked every frame while _refresh is set, but nothing happens until FriendMgr's request
        // finishes.
        if (!_refresh || MonoSingleton<FriendMgr>.Instance.IsRequestingApplyList)
        {
            return;
        }

        _refresh = false;
        if (_showContentCallBack != null)
        {
            _showContentCallBack();
        }
        // If the request ended without an answer, it is treated as a network failure: the list is
        // cleared and the bad-network prompt is shown.
        if (!MonoSingleton<FriendMgr>.Instance.IsRequestApplyListBack)
        {
            _vList.ClearList();
            NetUtils.BadNetwork();
            return;
        }

        _vList.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        OnRefreshWholeList(null);
    }

    protected override void OnClose()
    {
        Visible = false;
        // Clearing _refresh cancels a pending LateUpdate rebuild after the window closes.
        _refresh = false;
    }
}
