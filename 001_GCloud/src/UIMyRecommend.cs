/*
 * Panel inside the friends window that lists recommended players from FriendMgr and lets the user
 * search for one player by numeric id. Show reparents it under the friends content, resets the
 * search box and requests recommendations. LateUpdate waits for that request, then either reports
 * a bad network or builds the list with an extra header row at index 0. Each frame, Update shows a
 * no-more tip while the user drags past the bottom and loads further pages on release there. A
 * successful search replaces the list with a single row for the found player until the search is
 * cleared.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 我的好友-搜索和推荐界面
/// </summary>
public class UIMyRecommend : MonoBehaviour
{
    [SerializeField] private VirtualList _vList;
    [SerializeField] private Transform _partItem;
    [SerializeField] private GameObject _listItem;
    [SerializeField] private GameObject _btnSearchClear;
    [SerializeField] private GameObject _noRelations;
    [SerializeField] private GameObject _loading;
    [SerializeField] private GameObject _noMore;
    [SerializeField] private InputField _input;
    [SerializeField] private Button _btnSearch;

    private ObjectPool _itemPool;
    private System.Action _showContentCallBack;
    private ScrollRect _scrollRect;
    private bool _refresh;
    private RelationData _searchData;
    private bool _noMoreTipVisible;

    /// <summary>
    /// The setter acts only when the value changes, so CheckShowNoMoreTip does not call SetActive
    /// every frame.
    /// </summary>
    private bool NoMoreTipVisible
    {
        set
        {
            if (_noMoreTipVisible ^ value)
            {
                _noMoreTipVisible = value;
                _noMore.SetActive(value);
            }
        }
    }

    void Awake()
    {
        // The panel starts hidden; Show is what activates it.
        gameObject.SetActive(false);

        _vList.requestItem = RequestListItem;
        _vList.releaseItem = ReleaseListItem;
        _vList.ClearList();
        _scrollRect = _vList.GetComponent<ScrollRect>();
        _itemPool = new ObjectPool(_listItem, 20, false);
    }

    private Transform RequestListItem(int index)
    {
        // With more than one item, index 0 is the _partItem header and the rest shift down by one,
        // so index 3 reads recommendation 2. A one-item list has no header; that is the search
        // result built by Rebuild(1).
        if (_vList.itemCount > 1)
        {
            if (index == 0)
            {
                _partItem.gameObject.SetActive(true);
                return _partItem;
            }

            index--;
        }

        var item = _itemPool.Retrive().GetComponent<UIMyNewFriend>();
        // While a search result is held, every row shows it; only one row exists then.
        if (_searchData != null)
        {
            item.Init(_searchData);
        }
        else
        {
            item.Init(MonoSingleton<FriendMgr>.Instance.GetRecommendDataByIndex(index));
        }

        return item.transform;
    }

    private void ReleaseListItem(Transform item,int index)
    {
        // The header object is not pooled. It is hidden and reparented under this panel instead.
        if (item.GetComponent<UIMyNewFriend>() != null)
        {
            _itemPool.Recycle(item.gameObject);
        }
        else
        {
            item.gameObject.SetActive(false);
            item.SetParent(transform, false);
        }
    }

    public void Show(UIMyFriends uiMyFriends, System.Action showContentCallBack)
    {
        _refresh = true;
        _showContentCallBack = showContentCallBack;
        transform.SetParent(uiMyFriends.content, false);
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        _input.text = string.Empty;
        _btnSearchClear.SetActive(false);
        // Search starts locked because the input was just emptied.
        Utils.SetButtonLocked(_btnSearch, true);
        _partItem.gameObject.SetActive(false);
        _loading.SetActive(false);
        NoMoreTipVisible = false;
        // NoMoreTipVisible skips SetActive when its flag is already false, so the tip object is
        // also hidden directly here.
        _noMore.SetActive(false);
        MonoSingleton<FriendMgr>.Instance.RequestFriendRecommendData();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        _vList.ClearList();
        _refresh = false;
        // Dropping _searchData makes the next Show build from recommendations again.
        _searchData = null;
    }

    void Update()
    {
        CheckShowNoMoreTip();
        CheckLoadMore();
    }

    private void CheckShowNoMoreTip()
    {
        // The tip shows only while the mouse is held, the list is dragged below -0.01 past its
        // bottom, and FriendMgr reports no more recommendations.
        NoMoreTipVisible = (Input.GetMouseButton(0) && _scrollRect.verticalNormalizedPosition < -0.01f &&
                            !MonoSingleton<FriendMgr>.Instance.HasMoreRecommend());
    }

    private void CheckLoadMore()
    {
        // Load-more runs only on mouse release, at or past the bottom of a non-empty list, and
        // never while a search result is shown.
        if (_searchData != null || !Input.GetMouseButtonUp(0)  || _vList.itemCount <= 0|| _scrollRect.verticalNormalizedPosition > 0)
        {
            return;
        }

        // count records the size before the request, and the callback turns it into the number of
        // new items. For example, 20 before and 30 after appends 10 rows.
        var count = MonoSingleton<FriendMgr>.Instance.RecommendListCount;
        if (MonoSingleton<FriendMgr>.Instance.TryGetMoreRecommendData(delegate (bool succ)
        {
            _loading.SetActive(false);
            if (!succ)
            {
                _scrollRect.vertical = true;
                NetUtils.BadNetwork();
                return;
            }
            count = MonoSingleton<FriendMgr>.Instance.RecommendListCount - count;
            _vList.AddItems(count);
            StartCoroutine(OnLoadNewRecommend());
        }))
        {
            // This runs only when TryGetMoreRecommendData returns true. Scrolling stays frozen and
            // the spinner stays visible until the callback re-enables or hides them.
            _scrollRect.vertical = false;
            _loading.SetActive(true);
        }
    }

    private IEnumerator OnLoadNewRecommend()
    {
        // Waiting one frame lets the added items lay out before the velocity is zeroed and
        // scrolling is re-enabled.
        yield return null;
        _scrollRect.velocity = Vector2.zero;
        _scrollRect.vertical = true;
    }

    void LateUpdate()
    {
        if (!_refresh || MonoSingleton<FriendMgr>.Instance.IsRequestingRecommendList)
        {
            return;
        }

        _refresh = false;
        if (_showContentCallBack != null)
        {
            _showContentCallBack();
        }
        // If the request ended without a reply, the list is cleared and both the empty tip and the
        // bad-network prompt are shown.
        if (!MonoSingleton<FriendMgr>.Instance.IsRequestRecommendListBack)
        {
            _vList.ClearList();
            _noRelations.SetActive(true);
            NetUtils.BadNetwork();
            return;
        }

        SetRecommendListItemsCount();
    }

    private void SetRecommendListItemsCount()
    {
        var tip = MonoSingleton<FriendMgr>.Instance.RecommendListCount;
        if (tip > 0)
        {
            // One extra slot is added for the header row, but only when there are recommendations.
            // A count of zero stays zero, so a header never appears on its own.
            tip += 1;
        }
        _scrollRect.verticalNormalizedPosition = 1;
        _vList.Rebuild(tip);
    }

    public void OnBtnSearchClick()
    {
        _noRelations.SetActive(false);
        Global.loadingActive = true;
        int num;
        // Non-numeric input shows the add-friend top tip and stops without sending a request.
        if (!int.TryParse(_input.text, out num))
        {
            UIMyFriends.ShowAddFriendToptip(2);
            Global.loadingActive = false;
            return;
        }

		MonoSingleton<FriendMgr>.Instance.GetUserInfo(num, delegate (RelationData data)
        {
            Global.loadingActive = false;
            _searchData = data;
            // A null reply means no player was found: the list is cleared and the empty tip is
            // shown. _searchData is null again, so load-more works again.
            if (data == null)
            {
                _vList.ClearList();
                _noRelations.SetActive(true);
                return;
            }

            // One item and no header, following RequestListItem's rule.
            _vList.Rebuild(1);
        });
    }

    public void OnInputValueChanged()
    {
        // Acts only when the button's interactable state differs from whether the input has text, so
        // locking and the clear button update once per change.
        if (_btnSearch.interactable ^ !string.IsNullOrEmpty(_input.text))
        {
            Utils.SetButtonLocked(_btnSearch, _btnSearch.interactable);
            _btnSearchClear.SetActive(_btnSearch.interactable);

            // Emptying the box restores the recommendation list through OnBtnSearchClearClick.
            if (string.IsNullOrEmpty(_input.text))
            {
                OnBtnSearchClearClick();
                _noRelations.SetActive(false);
            }
        }
    }

    public void OnBtnSearchClearClick()
    {
        _input.text = string.Empty;
        _btnSearchClear.SetActive(false);

        // There is nothing to restore when neither a search result nor the empty tip is showing.
        if (_searchData == null && !_noRelations.activeSelf)
        {
            return;
        }

        _searchData = null;
        // Rebuilds from recommendations and scrolls back to the top.
        SetRecommendListItemsCount();
    }
}
