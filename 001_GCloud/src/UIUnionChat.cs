/*
 * Shows the union chat room as a scrolling virtual list whose rows are pooled prefabs, one pool
 * each for system tips, the player's own messages and other members' messages. Awake hooks the
 * list's request and release callbacks to those pools and subscribes to new-message events. Show
 * clears the list and raises a refresh flag, and LateUpdate turns that flag into a rebuild from
 * the union room's message count once chat login and room join have succeeded. Each incoming union
 * message appends one row, then either glides the view to the bottom or, when the reader has
 * scrolled well up, shows a counting new-message button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

[XLua.Hotfix]
public class UIUnionChat : MonoBehaviour
{
    [SerializeField]
    private GameObject _newMsgBtn;
    [SerializeField]
    private GameObject _prefabChatMine;
    [SerializeField]
    private GameObject _prefabChatOthers;
    [SerializeField]
    private GameObject _prefabChatTip;
    [SerializeField]
    private VirtualList _vlist;
    [SerializeField]
    private VerticalLayoutGroup _verLgReset;
    [SerializeField]
    private KeyboardMover _mover;

    private float _height;
    private int _newMsgCount;
    private Text _newMsgBtnText;

    private ObjectPool _chatMinePool;
    private ObjectPool _chatOthersPool;
    private ObjectPool _chatTipsPool;

    private ScrollRect _scrollRect;
    private RectTransform _vlgRect;

    private UIUnionPanel _uiUnionPanel;

    // Use this for initialization
    void Awake()
    {
        // The list pulls rows through these callbacks by message index, and may request them in
        // reverse as well as forward.
        _vlist.requestItem = RequestListItem;
        _vlist.releaseItem = ReleaseListItem;
        _vlist.invisibleRelease = true;
        _vlist.allowReverseRequest = true;

        _newMsgBtnText = _newMsgBtn.GetComponentInChildren<Text>();
        _vlist.ClearList();
        _chatMinePool = new ObjectPool(_prefabChatMine, 10, false);
        _chatOthersPool = new ObjectPool(_prefabChatOthers, 10, false);
        _chatTipsPool = new ObjectPool(_prefabChatTip, 10, false);
        _scrollRect = _vlist.GetComponent<ScrollRect>();
        _vlgRect = _verLgReset.GetComponent<RectTransform>();

        // The keyboard mover calls back here to learn how far to shift when the keyboard opens.
        _mover.OnSetOffset = SetOffset;
        EventCenter.AddListener(@"MyFriendNewMsg", OnNewMsg);
    }

    private void SetOffset()
    {
        _scrollRect.verticalNormalizedPosition = 0;
        // Empty space left in the viewport, clamped to zero once the messages fill it; e.g.
        // viewport 800 and content 500 give 300, so the offset is 376.
        float h = _scrollRect.viewport.rect.height - _scrollRect.content.rect.height;
        h = Mathf.Max(0, h);
        _mover.offset = (int)h + 76;
    }

    void OnEnable()
    {
        MyChatMgr.instance.isUnionChating = true;
        UnionManager.Instance.RedController.AddRed(UnionRedType.UnionChat, false);
    }

    void OnDisable()
    {
        MyChatMgr.instance.isUnionChating = false;
    }

    // Use this for initialization
    void Start()
    {
        // Cached visible height of the list, used by ResetBottom to judge how far the reader is
        // from the newest message.
        _height = _vlist.GetComponent<RectTransform>().rect.height;
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener(@"MyFriendNewMsg", OnNewMsg);
        _chatMinePool.Destroy();
        _chatOthersPool.Destroy();
    }

    Transform RequestListItem(int index)
    {
        return RequestUnion(index);
    }

    Transform RequestUnion(int index)
    {
        // Only UnionChatMsg entries become rows; any other message type makes this return null to
        // the list.
        ChatMsg chatMsg = MyChatMgr.instance.GetRoomMsg(MyChatMgr.RoomType.union, index);
        if(chatMsg is UnionChatMsg)
        {
            Transform t = RetriveFromPool(chatMsg);
            t.GetComponent<UIUnionChatItem>().Init((UnionChatMsg)chatMsg, _uiUnionPanel);
            return t;
        }
        return null;
    }

    Transform RetriveFromPool(ChatMsg msg)
    {
        // The pool is picked from the message here, but ReleaseListItem picks it again from the
        // row, so both choices must land on the same pool.
        if (msg.isSystem)
        {
            return _chatTipsPool.Retrive().transform;
        }
        else
        {
            if (msg.senderID == Global.userData.uid)
            {
                return _chatMinePool.Retrive().transform;
            }
            else
            {
                return _chatOthersPool.Retrive().transform;
            }
        }
    }

    void ReleaseListItem(Transform trans, int index)
    {
        // Picks the pool by the row's SenderID rather than by isSystem: the union id goes to the
        // tips pool, the current user's uid to the mine pool, and anything else to the others
        // pool.
        if (trans.GetComponent<UIUnionChatItem>().SenderID == UnionManager.Instance.UnionId)
        {
            _chatTipsPool.Recycle(trans.gameObject);
        }
        else if (trans.GetComponent<UIUnionChatItem>().SenderID == Global.userData.uid)
        {
            _chatMinePool.Recycle(trans.gameObject);
        }
        else
        {
            _chatOthersPool.Recycle(trans.gameObject);
        }
    }

    public void Show(UIUnionPanel uiUnionPanel,Action showContentCallBack = null)
    {
        // Without a panel the chat is not shown; the union panel is reopened at index 0 instead.
        if(uiUnionPanel == null)
        {
            UnionManager.Instance.UnionLog.Message(UnionLogType.UnionChat, "uiUnionPanel is null");
            CoroutineProxy.Start(UnionUIManager.GetInstance().ShowUnionPanel(0));
            return;
        }
        this._uiUnionPanel = uiUnionPanel;
        _showContentCallBack = showContentCallBack;
        gameObject.SetActive(true);
        _vlist.ClearList();
        _newMsgBtn.SetActive(false);
        // The rebuild is deferred to LateUpdate, which waits for the chat connection before
        // filling the list.
        refresh = true;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        _vlist.ClearList();
        // Cancels any pending scroll coroutine so it cannot move a list that was just cleared.
        StopAllCoroutines();
    }

    bool refresh;
    Action _showContentCallBack;
    void LateUpdate()
    {
        CheckHideNewMsgBtn();
        if (!refresh)
            return;
        // Until chat login and the union room join succeed, refresh stays true and the rebuild is
        // retried on every frame.
        if (!MyChatMgr.isChatLoginSucc)
            return;
        if (!MyChatMgr.instance.IsJoinRoomSucc(MyChatMgr.RoomType.union))
            return;

        refresh = false;
        _vlist.Rebuild(MyChatMgr.instance.GetRoomChatCount(MyChatMgr.RoomType.union));
        // Forces layout first so the content height is known before snapping to the bottom
        // (normalized position 0).
        _vlist.ForceRebuildLayout();
        _scrollRect.verticalNormalizedPosition = 0;
        if (_showContentCallBack != null)
        {
            _showContentCallBack();
        }
    }

    void CheckHideNewMsgBtn()
    {
        if (!_newMsgBtn.activeInHierarchy)
            return;
        // A position of 0 or less means the view is at the newest message, so the pending count is
        // dropped.
        if (_scrollRect.verticalNormalizedPosition <= 0)
        {
            _newMsgCount = 0;
            _newMsgBtn.SetActive(false);
        }
    }

    public void OnBtnNewMsgClick()
    {
        _scrollRect.verticalNormalizedPosition = 0;
        _newMsgCount = 0;
        _newMsgBtn.SetActive(false);
        // Applies the bottom position again after this frame's layout, since layout changes can
        // move it.
        StartCoroutine(ResetVerPos());
    }

    IEnumerator ResetVerPos()
    {
        yield return new WaitForEndOfFrame();
        _scrollRect.verticalNormalizedPosition = 0;
    }

    void OnNewMsg(object obj)
    {
        if(_uiUnionPanel == null || !_uiUnionPanel.gameObject.activeSelf)
        {
            return;
        }
        System.Collections.Hashtable ht = (System.Collections.Hashtable)obj;
        // In the editor the room id check is skipped; elsewhere only the current union's room adds
        // rows.
        if (Application.isEditor || MyChatMgr.instance.GetRoomId(MyChatMgr.RoomType.union).Equals(UnionManager.Instance.UnionId.ToString()))
        {
            if (ht.ContainsKey("union"))
            {
                if ((bool)ht["union"])
                {
                    _vlist.AddItems(1);
                    // Only the latest ResetBottom runs, which also stops a glide that is still in
                    // progress.
                    StopAllCoroutines();
                    StartCoroutine(ResetBottom());
                }
            }
        }
    }

    IEnumerator ResetBottom()
    {
        yield return new WaitForEndOfFrame();
        // Distance between the content's bottom edge and the viewport's bottom; e.g. content 2000,
        // offset 800 and view 600 leave 600, which is over 400, so the button shows instead of
        // scrolling.
        if (_vlgRect.rect.height - _vlgRect.anchoredPosition.y - _height > 400f)
        {
            _newMsgBtn.SetActive(true);
            _newMsgCount++;
            // The count is capped in the label at "99+", then the localized suffix is appended.
            _newMsgBtnText.text = _newMsgCount <= 99 ? _newMsgCount.ToString() : "99+";
            _newMsgBtnText.text = _newMsgBtnText.text + Language.GetText("UI.MyFriends.newMsg");
        }
        else
        {
            yield return null;
            // Waits one more frame and its end so the new row's layout has settled before the
            // start position is read.
            yield return new WaitForEndOfFrame();
            float time1 = 0.2f;
            float from = _scrollRect.verticalNormalizedPosition;
            while (time1 > 0)
            {
                // Eases from the start position to 0 over 0.2 s; e.g. from 0.1, after 0.1 s the
                // ratio is 0.5 and the position is 0.05.
                _scrollRect.verticalNormalizedPosition = Mathf.Lerp(0, from, time1 / 0.2f);
                time1 -= Time.deltaTime;
                yield return null;
            }
            // The loop stops while still slightly above 0, so the bottom is set exactly.
            _scrollRect.verticalNormalizedPosition = 0;
        }
    }
}
