/*
 * Shows the room's chat history in a panel that slides in and out horizontally, backed by a
 * virtual list that asks for item views by index and hands them back when they scroll away. Views
 * come from three pools: one for the local user's messages, one for other players' messages, and
 * one for join/exit system lines. Message data is read from RoomChatMgr by index. Init must run
 * before Show, Hide or any message event, because it wires the child components and creates the
 * pools. While enabled, each "RoomChatNewMsg" event appends one row and scrolls to the bottom.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RoomChatPanel : MonoBehaviour
{
    // Consts
    private const float ShowPositionX = 0f;
    /// <summary>
    /// Anchored X the panel slides to when hidden. Show tweens it back to ShowPositionX.
    /// </summary>
    private const float HidePositionX = -495f;

    // Inspector setup
    [SerializeField] private GameObject _selfChatItemPrefab;
    [SerializeField] private GameObject _othersChatItemPrefab;
    [SerializeField] private GameObject _systemChatItemPrefab;

    // UI
    private Transform _transform;
    private GameObject _gameObject;
    private RectTransform _rectTrans;
    private VirtualList _virtualList;
    private ScrollRect _scrollRect;
    private KeyboardMover _keyboardMover;

    // Pools
    private ObjectPool _selfItemPool;
    private ObjectPool _othersItemPool;
    private ObjectPool _systemItemPool;

    private void InitUI()
    {
        _transform = transform;
        _gameObject = gameObject;
        _rectTrans = _transform.GetComponent<RectTransform>();
        _keyboardMover = _transform.GetComponent<KeyboardMover>();
        // KeyboardMover calls this back to pick up a fresh offset before it uses one.
        _keyboardMover.OnSetOffset = SetupKeyboardMoverOffset;

        // Children are matched by name, and other names are ignored. Without a "Scroll" child,
        // _virtualList and _scrollRect stay null.
        for (int i = 0, imax = _transform.childCount; i < imax; ++i)
        {
            Transform child = _transform.GetChild(i);
            switch (child.name)
            {
                case ("Hide"):
                    child.GetComponent<Button>().onClick.AddListener(OnClickHide);
                    break;

                case ("Scroll"):
                    _virtualList = child.GetComponent<VirtualList>();
                    // These delegates make the virtual list draw its views from the pools below
                    // rather than creating its own.
                    _virtualList.releaseItem = new VirtualListReleaseItem(ReleaseItem);
                    _virtualList.requestItem = new VirtualListRequestItem(RequestItem);
                    _scrollRect = _virtualList.scrollRect;
                    break;

                default:
                    break;
            }
        }
    }

    // Methods
    private void SetupKeyboardMoverOffset()
    {
        // Snaps to the bottom first, since 0 is the bottom of a vertical ScrollRect. Offset is 70
        // plus any empty space below short content. For example, a 600 viewport with 400 of
        // content gives 70 + 200 = 270, while 800 of content gives 70.
        _scrollRect.verticalNormalizedPosition = 0f;
        float offset = 0f;
        offset += 70f;
        offset += Mathf.Max(0f, _scrollRect.viewport.rect.height - _scrollRect.content.rect.height);

        _keyboardMover.offset = (int) offset;
    }

    private void OnEnable()
    {
        // Re-enabling may have left messages unloaded, so the rebuild path is allowed here.
        StartCoroutine(ResetScrollPosition(true));
        EventCenter.AddListener("RoomChatNewMsg", OnRecieveMsg);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener("RoomChatNewMsg", OnRecieveMsg);
    }

    private void OnDestroy()
    {
        // Pools are null if Init never ran.
        if (_systemItemPool != null) { _systemItemPool.Destroy(); }
        if (_selfItemPool != null) { _selfItemPool.Destroy(); }
        if (_othersItemPool != null) { _othersItemPool.Destroy(); }
    }

    public void Init()
    {
        InitUI();
        _selfItemPool = new ObjectPool(_selfChatItemPrefab, 20, false);
        _othersItemPool = new ObjectPool(_othersChatItemPrefab, 20, false);
        _systemItemPool = new ObjectPool(_systemChatItemPrefab, 20, false);
    }

    public void Show()
    {
        // Killing without completing drops a running Hide tween before its OnComplete can
        // deactivate the panel or clear the flag.
        _rectTrans.DOKill();
        // Set at once here, while Hide clears it only after the 0.5s slide ends.
        MonoSingleton<RoomChatMgr>.Instance.isShowingChatPanel = true;
        _rectTrans.DOAnchorPosX(ShowPositionX, .5f);
        _gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Marks messages as read only when the panel was actually open.
        if (_gameObject.activeSelf) { MonoSingleton<RoomChatMgr>.Instance.RefreshHasReadMsgNum(); }
        _rectTrans.DOKill();
        _rectTrans.DOAnchorPosX(HidePositionX, .5f).OnComplete(delegate
        {
            _gameObject.SetActive(false);
            MonoSingleton<RoomChatMgr>.Instance.isShowingChatPanel = false;
        });
    }

    // Events
    private void OnClickHide()
    {
        MonoSingleton<RoomChatMgr>.Instance.RefreshHasReadMsgNum();
        EventCenter.Invoke("RoomChatShowChaterList", true);
    }

    private Transform RequestItem(int index)
    {
        GlobalChatMsg msg = MonoSingleton<RoomChatMgr>.Instance.GetMessage(index);
        // Join and exit messages become system lines with a localized template. Every other type
        // becomes a chat bubble.
        switch (msg.matchMsgType)
        {
            case GlobalChatMsg.MatchMsgType.join:
                return GetSystemMessageItem(msg, "RoomChat.Msg.JoinRoom");

            case GlobalChatMsg.MatchMsgType.exit:
                return GetSystemMessageItem(msg, "RoomChat.Msg.ExitRoom");

            default:
                return GetNormalMessageItem(msg);
        }
    }

    private Transform GetSystemMessageItem(GlobalChatMsg msg, string languageKey)
    {
        // The user's own join/exit shows the localized "Common.You" text, and other players'
        // nicknames go through ShortenNick with 5.
        string senderNickName = msg.senderID == Global.userData.uid
                          ? Language.GetText("Common.You")
                          : Utils.ShortenNick(msg.nick, 5);
        Transform item = _systemItemPool.Retrive().transform;
        // The localized template receives the nickname as {0}.
        item.Find("Content").GetComponent<Text>().text = string.Format(Language.GetText(languageKey), senderNickName);
        return item;
    }

    private Transform GetNormalMessageItem(GlobalChatMsg msg)
    {
        Transform item = msg.senderID == Global.userData.uid
                       ? _selfItemPool.Retrive().transform
                       : _othersItemPool.Retrive().transform;
        item.GetComponent<RoomChatItem>().SetItem(msg);
        return item;
    }

    private void ReleaseItem(Transform item, int index)
    {
        RoomChatItem chatItem = item.GetComponent<RoomChatItem>();
        // System views carry no RoomChatItem, so its absence routes the view back to the system
        // pool. The self/others split must match the sender test in GetNormalMessageItem.
        if (null == chatItem)
        {
            _systemItemPool.Recycle(item.gameObject);
            return;
        }

        if (chatItem.IsSelfItem()) { _selfItemPool.Recycle(item.gameObject); }
        else { _othersItemPool.Recycle(item.gameObject); }
    }

    private void OnRecieveMsg(object msg)
    {
        GlobalChatMsg chatMsg = (GlobalChatMsg)msg;
        // Types that RoomChatMgr does not show in the panel add no row.
        if (null == chatMsg || !MonoSingleton<RoomChatMgr>.Instance.IsShowInPanelMsg(chatMsg.matchMsgType))
        {
            return;
        }

        // With as many rows as total messages, appending would point past the data, so it rebuilds
        // from the manager's count instead.
        if (_virtualList.itemCount >= MonoSingleton<RoomChatMgr>.Instance.TotalMsgNum)
        {
            Debug.LogError(
                "Loaded msg item num larger then total msg num, _virtualList.itemCount = ", _virtualList.itemCount,
                ", TotalMsgNum = ", MonoSingleton<RoomChatMgr>.Instance.TotalMsgNum,
                ", at new msg type = ", chatMsg.matchMsgType,
                " msg content = ", chatMsg.msg);
            StartCoroutine(ResetScrollPosition(true));
            return;
        }

        // Appends exactly one row for the new message, then tweens to the bottom.
        _virtualList.AddItems(1);
        StartCoroutine(ResetScrollPosition(false));
    }

    // Coroutines
    private IEnumerator ResetScrollPosition(bool needRebulid = false)
    {
        // 界面还没刷的时候，传来新消息，会被直接丢弃，这时候需要强制重建一下
        if (needRebulid && MonoSingleton<RoomChatMgr>.Instance.UnloadMsgNum > 0)
        {
            // Rebuilds to the full message count and waits a frame for layout before snapping to
            // the bottom.
            _virtualList.Rebuild(MonoSingleton<RoomChatMgr>.Instance.TotalMsgNum);
            yield return null;
            _scrollRect.verticalNormalizedPosition = 0f;
            yield break;
        }

        // Waits a frame so the appended row is laid out, then tweens to the bottom over 0.2s.
        yield return null;
        DOTween.To(() => { return _virtualList.scrollRect.verticalNormalizedPosition; }, x => _virtualList.scrollRect.verticalNormalizedPosition = x, 0, 0.2f);
    }
}
