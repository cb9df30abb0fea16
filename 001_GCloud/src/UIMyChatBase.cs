using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chat window: a recycled list of own and others' rows from two pools. A subclass fills the rows,
/// rebuilds the list when _refresh is set and chooses which new messages scroll it down.
/// </summary>
public abstract class UIMyChatBase : UIWin
{
    [SerializeField] protected VirtualList _vlist;
    [SerializeField] protected GameObject _loading;
    [SerializeField] protected GameObject _newMsgBtn;
    [SerializeField] private GameObject _prefabChatMine;
    [SerializeField] private GameObject _prefabChatOthers;

    protected ScrollRect _scrollRect;
    protected ObjectPool _chatMinePool;
    protected ObjectPool _chatOthersPool;
    protected bool _refresh;
    private int _newMsgCount;

    protected override void OnInit()
    {
        _vlist.requestItem = RequestListItem;
        _vlist.releaseItem = ReleaseListItem;
        _vlist.invisibleRelease = true;
        _vlist.allowReverseRequest = true;
        _vlist.ClearList();
        _scrollRect = _vlist.GetComponent<ScrollRect>();
        _chatMinePool = new ObjectPool(_prefabChatMine, 10, false);
        _chatOthersPool = new ObjectPool(_prefabChatOthers, 10, false);
    }

    protected override void OnMsgInit()
    {
        base.OnMsgInit();
        EventCenter.AddListener("MyFriendNewMsg", OnNewMsg);
    }

    protected override void OnMsgRemove()
    {
        base.OnMsgRemove();
        EventCenter.RemoveListener("MyFriendNewMsg", OnNewMsg);
    }

    /// <summary>
    /// The list stays empty behind the loading mark until the subclass rebuilds it.
    /// </summary>
    protected override void OnOpen(object openParams)
    {
        _vlist.ClearList();
        _newMsgCount = 0;
        _newMsgBtn.SetActive(false);
        _loading.SetActive(true);
        _refresh = true;
    }

    protected override void OnClose()
    {
        _refresh = false;
        StopAllCoroutines();
    }

    protected override void OnWinDestroy()
    {
        _chatMinePool.Destroy();
        _chatOthersPool.Destroy();
    }

    protected abstract Transform RequestListItem(int index);

    private void ReleaseListItem(Transform item, int index)
    {
        if (item.GetComponent<UIMyFriendsChat>().SenderID == Global.userData.uid)
        {
            _chatMinePool.Recycle(item.gameObject);
        }
        else
        {
            _chatOthersPool.Recycle(item.gameObject);
        }
    }

    /// <summary>
    /// Whether a "MyFriendNewMsg" event adds a row to this window.
    /// </summary>
    protected virtual bool NeedResetBottom(Hashtable ht)
    {
        return true;
    }

    private void OnNewMsg(object obj)
    {
        // A pending rebuild will count the message anyway.
        if (_refresh || !NeedResetBottom(obj as Hashtable))
        {
            return;
        }
        _vlist.AddItems(1);
        StopAllCoroutines();
        StartCoroutine(ResetBottom());
    }

    /// <summary>
    /// Reaching the bottom by hand counts as having read the new messages.
    /// </summary>
    protected void CheckHideNewMsgBtn()
    {
        if (_newMsgBtn.activeInHierarchy && _scrollRect.verticalNormalizedPosition <= 0)
        {
            _newMsgCount = 0;
            _newMsgBtn.SetActive(false);
        }
    }

    public void OnBtnNewMsgClick()
    {
        _newMsgCount = 0;
        _newMsgBtn.SetActive(false);
        _scrollRect.verticalNormalizedPosition = 0;
    }

    /// <summary>
    /// More than 400 units of history below the view means the player is reading back: the new
    /// message button counts up instead of the list easing to the bottom over 0.2 s.
    /// </summary>
    private IEnumerator ResetBottom()
    {
        yield return new WaitForEndOfFrame();
        RectTransform content = _scrollRect.content;
        if (content.rect.height - content.anchoredPosition.y - _scrollRect.viewport.rect.height > 400f)
        {
            _newMsgBtn.SetActive(true);
            _newMsgCount++;
            _newMsgBtn.GetComponentInChildren<Text>().text = _newMsgCount <= 99 ? _newMsgCount.ToString() : "99+";
            yield break;
        }
        float from = _scrollRect.verticalNormalizedPosition;
        for (float t = 0.2f; t > 0; t -= Time.deltaTime)
        {
            _scrollRect.verticalNormalizedPosition = Mathf.Lerp(0, from, t / 0.2f);
            yield return null;
        }
        _scrollRect.verticalNormalizedPosition = 0;
    }
}
