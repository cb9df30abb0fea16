/*
 * Show moves the tab under the window's content and sets a refresh flag. LateUpdate then waits
 * until FriendSendEnergyMgr has no spins request in flight, runs the window's callback once, and
 * either shows the empty and bad-network state or calls RefreshPanel. RefreshPanel reloads and
 * sorts _friends. VirtualList reads that list through RequestListItem and ReleaseListItem, which
 * take rows from _itemPool and give them back. The static isActive mirrors Show and Hide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Free-spins tab of the friends window: every friend in a recycled list of UIMyFriend rows, those
/// with a spin to claim first, plus claim-and-send-all and the day's claim count.
/// </summary>
public class UIMyFriendsSpins : MonoBehaviour
{
    [SerializeField] private VirtualList _vList;
    [SerializeField] private GameObject _listItem;
    [SerializeField] private GameObject _noFriends;
    [SerializeField] private Text _claimCount;
    [SerializeField] private Button _btnHandleAll;
    //领取时飞向的位置和飞行的图标
    [SerializeField] private RectTransform _claimTarget;
    [SerializeField] private GameObject _flySpin;

    public static bool isActive;

    private ObjectPool _itemPool;
    private UIMyFriends _uiMyFriends;
    private System.Action _showContentCallBack;
    private List<FriendData> _friends = new List<FriendData>();
    private bool _refresh;

    void Awake()
    {
        // Starts hidden, so the tab appears only through Show.
        gameObject.SetActive(false);
        _vList.requestItem = RequestListItem;
        _vList.releaseItem = ReleaseListItem;
        _vList.ClearList();
        _itemPool = new ObjectPool(_listItem, 20, false);
        _flySpin.SetActive(false);
    }

    private Transform RequestListItem(int index)
    {
        // Indexes outside the current list yield no row.
        if (index < 0 || index >= _friends.Count)
        {
            return null;
        }
        var item = _itemPool.Retrive().GetComponent<UIMyFriend>();
        // A row ends its group when the next friend comes from another source.
        bool isApart = index + 1 < _friends.Count && _friends[index + 1].friendType != _friends[index].friendType;
        item.Init(_friends[index], _uiMyFriends, this, isApart);
        return item.transform;
    }

    private void ReleaseListItem(Transform item, int index)
    {
        _itemPool.Recycle(item.gameObject);
    }

    public void Show(UIMyFriends uiMyFriends, System.Action showContentCallBack)
    {
        isActive = true;
        _uiMyFriends = uiMyFriends;
        _showContentCallBack = showContentCallBack;
        transform.SetParent(uiMyFriends.content, false);
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        _noFriends.SetActive(false);
        // The list is emptied here and filled in LateUpdate, once the spins data is settled.
        _vList.ClearList();
        _refresh = true;
    }

    public void Hide()
    {
        isActive = false;
        gameObject.SetActive(false);
        _vList.ClearList();
        _refresh = false;
    }

    /// <summary>
    /// Waits for the spins request UIMyFriends started, then fills the list once.
    /// </summary>
    void LateUpdate()
    {
        if (!_refresh || FriendSendEnergyMgr.Instance.isRequestingSpins)
        {
            return;
        }
        // Cleared before the callback, so each Show fills the list at most once.
        _refresh = false;
        if (_showContentCallBack != null)
        {
            _showContentCallBack();
        }
        // The request ended without data: the list stays empty and the placeholder and network
        // warning show.
        if (!FriendSendEnergyMgr.Instance.isSpinsBack)
        {
            _noFriends.SetActive(true);
            NetUtils.BadNetwork();
            return;
        }
        RefreshPanel();
    }

    /// <summary>
    /// Sorts by source, then claimable, then sendable, and rebuilds the list from the top.
    /// </summary>
    public void RefreshPanel()
    {
        _friends = FriendMgr.Instance.GetAllFriendList();
        // Ascending by friendType, then by SpinRank. List.Sort is not stable, so friends of equal
        // rank may swap places between refreshes.
        _friends.Sort((a, b) => a.friendType != b.friendType ? a.friendType.CompareTo(b.friendType) : SpinRank(a).CompareTo(SpinRank(b)));
        _noFriends.SetActive(_friends.Count == 0);
        // Jumps to the top before the rebuild, so the first rows are created.
        _vList.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        _vList.Rebuild(_friends.Count);
        UpdateClaimCount();
        // Locked only when there is nothing to claim and nothing to send.
        Utils.SetButtonLocked(_btnHandleAll, !FriendSendEnergyMgr.Instance.spinCanClaim && !FriendSendEnergyMgr.Instance.spinCanSend);
    }

    private static int SpinRank(FriendData friend)
    {
        var data = FriendSendEnergyMgr.Instance.GetFriendByUid(friend.uid);
        if (data == null)
        {
            return 3;
        }
        return data.canClaim ? 0 : data.canSend ? 1 : 2;
    }

    private void UpdateClaimCount()
    {
        _claimCount.text = string.Format("{0}/{1}", FriendSendEnergyMgr.Instance.spinsHaveClaimed, FriendSendEnergyMgr.Instance.spinsClaimLimit);
    }

    public void OnBtnHandleAllClick()
    {
        Global.loadingActive = true;
        // The loading flag is held until the callback. The window refreshes only when the server
        // reports a change.
        FriendSendEnergyMgr.Instance.HandleAll(changed =>
        {
            Global.loadingActive = false;
            if (changed)
            {
                _uiMyFriends.SpinOnHandleAll();
            }
        });
    }

    /// <summary>
    /// A spin icon showing +count flies from the claiming row to the claim counter in 0.5 s.
    /// </summary>
    public IEnumerator ShowClaimSpins(int count, RectTransform from)
    {
        var fly = Instantiate(_flySpin, transform, false).transform;
        fly.gameObject.SetActive(true);
        fly.GetComponentInChildren<Text>().text = "+" + count;
        Vector3 start = from.position;
        // Stops once t reaches 0.5, so the last lerp is below 1. With 0.1 s frames the icon sits
        // at 0, 0.2, 0.4, 0.6 and 0.8 of the way before it is destroyed.
        for (float t = 0; t < 0.5f; t += Time.deltaTime)
        {
            fly.position = Vector3.Lerp(start, _claimTarget.position, t / 0.5f);
            yield return null;
        }
        Destroy(fly.gameObject);
        // The counter changes only when the icon lands, not when the claim is made.
        UpdateClaimCount();
    }
}
