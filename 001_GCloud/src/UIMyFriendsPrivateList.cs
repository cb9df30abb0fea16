/*
 * Lists the private conversations kept by MyChatMgr in a VirtualList that asks for rows by index
 * and hands them back to a pool when they leave view. GetRecord turns a row index into a stored
 * record. Show places the tab under the friends window content, scrolls it to the top and rebuilds
 * it. While the tab is active, a "MyFriendNewMsg" event that carries a uid rebuilds it. Tapping a
 * row clears that conversation's new tag, opens the private chat window and rebuilds, so the row
 * loses its dot.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Private-chat tab of the friends window: one row per conversation, newest first, with the
/// partner's head, nick, last message and a new-message dot; a row opens the private chat.
/// </summary>
public class UIMyFriendsPrivateList : MonoBehaviour
{
    [SerializeField] private VirtualList _vList;
    //行预制：HeadImage、昵称与最后一条消息两个 Text、名为 "New" 的新消息标记
    [SerializeField] private GameObject _listItem;
    [SerializeField] private GameObject _noChats;

    private ObjectPool _itemPool;
    private UIMyFriends _uiMyFriends;

    void Awake()
    {
        // Starts hidden until Show, and the list callbacks are wired before any Rebuild can ask
        // for rows.
        gameObject.SetActive(false);
        _vList.requestItem = RequestListItem;
        _vList.releaseItem = ReleaseListItem;
        _vList.ClearList();
        _itemPool = new ObjectPool(_listItem, 20, false);
    }

    void OnEnable()
    {
        // The listener exists only while the tab is active, so a hidden tab never rebuilds; Show
        // rebuilds anyway.
        EventCenter.AddListener("MyFriendNewMsg", OnNewMsg);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("MyFriendNewMsg", OnNewMsg);
    }

    private PersonalChatRecord GetRecord(int index)
    {
        // With 3 records, index 0 reads list[2] (the newest) and index 2 reads list[0].
        var list = MyChatMgr.instance.personalChatList;
        // Records are kept oldest first.
        return list[list.Count - 1 - index];
    }

    private Transform RequestListItem(int index)
    {
        // An index at or past the count, or below zero, yields no row.
        if (index < 0 || index >= MyChatMgr.instance.personalChatCount)
        {
            return null;
        }
        var record = GetRecord(index);
        var item = _itemPool.Retrive().transform;
        item.GetComponentInChildren<HeadImage>().SetHead(0, record.headUrl);
        // Inactive texts are included, so texts[0] is the nick and texts[1] the last message, in
        // the prefab's child order.
        var texts = item.GetComponentsInChildren<Text>(true);
        texts[0].text = Utils.ShortenNick(record.nick, 8);
        // A conversation with no messages shows an empty line.
        texts[1].text = record.msgs.Count > 0 ? record.msgs[record.msgs.Count - 1].msg : string.Empty;
        item.Find("New").gameObject.SetActive(record.hasNew);
        var button = item.GetComponent<Button>();
        // Pooled rows keep their old listeners, so without this a reused row would also open the
        // chat it showed before.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => OpenChat(record));
        return item;
    }

    private void ReleaseListItem(Transform item, int index)
    {
        _itemPool.Recycle(item.gameObject);
    }

    private void OpenChat(PersonalChatRecord record)
    {
        MyChatMgr.instance.ClearPersonalChatNewTag(record.uid);
        var info = new CheckIslandInfo(record.uid, record.nick, record.headUrl, record.isVIP, 0);
        // Reopening the friends window on the chat list tab is passed to the chat window as its
        // open-panel step, and _uiMyFriends.OnCheckIsland as its close-panel step.
        info.CheckJumpInfo.SetOpenPanel(() => CoroutineProxy.Start(UIMyFriends.Show(UIMyFriends.showType.chatList, false)));
        info.CheckJumpInfo.SetClosePanel(_uiMyFriends.OnCheckIsland);
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.PrivateChat, null, info));
        Refresh();
    }

    public void Show(UIMyFriends uiMyFriends, System.Action showContentCallBack)
    {
        _uiMyFriends = uiMyFriends;
        transform.SetParent(uiMyFriends.content, false);
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        // A normalized position of 1 is the top, where the newest conversation sits.
        _vList.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        Refresh();
        // The records are local, so the content is ready at once.
        if (showContentCallBack != null)
        {
            showContentCallBack();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        _vList.ClearList();
    }

    private void Refresh()
    {
        int count = MyChatMgr.instance.personalChatCount;
        // The "no chats" placeholder shows only when there are zero records.
        _noChats.SetActive(count == 0);
        _vList.Rebuild(count);
    }

    private void OnNewMsg(object obj)
    {
        // Events without a Hashtable payload or without a "uid" key are ignored.
        var ht = obj as System.Collections.Hashtable;
        if (ht != null && ht.ContainsKey("uid"))
        {
            Refresh();
        }
    }
}
