using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The match chat room: its messages as MyChatMgr keeps them, how many the player has read, the
/// players seen joining, and the system events (attacks, steals, rolls) sent into it. Every match
/// message, shown in the panel or not, is passed on as "RoomChatNewMsg".
/// </summary>
public class RoomChatMgr : MonoSingleton<RoomChatMgr>
{
    public bool isShowingChatPanel { get; set; }

    public bool IsRequestingRoom { get; private set; }

    public List<FriendData> chaterList = new List<FriendData>();

    private int _hasReadMsgNum;

    public int TotalMsgNum
    {
        get { return MyChatMgr.instance.GetRoomChatCount(MyChatMgr.RoomType.match); }
    }

    /// <summary>
    /// Messages that came in since the panel was last read.
    /// </summary>
    public int UnloadMsgNum
    {
        get { return TotalMsgNum - _hasReadMsgNum; }
    }

    protected override void OnAwake()
    {
        EventCenter.AddListener("MyFriendNewMsg", OnNewMsg);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventCenter.RemoveListener("MyFriendNewMsg", OnNewMsg);
    }

    public void RefreshHasReadMsgNum()
    {
        _hasReadMsgNum = TotalMsgNum;
    }

    public GlobalChatMsg GetMessage(int index)
    {
        return MyChatMgr.instance.GetRoomMsg(MyChatMgr.RoomType.match, index);
    }

    /// <summary>
    /// Chat lines and joins and exits are listed in the panel; the other events only animate the
    /// sender's seat.
    /// </summary>
    public bool IsShowInPanelMsg(GlobalChatMsg.MatchMsgType type)
    {
        return type == GlobalChatMsg.MatchMsgType.chat || type == GlobalChatMsg.MatchMsgType.join
            || type == GlobalChatMsg.MatchMsgType.exit;
    }

    /// <summary>
    /// Asks the server for a match room and joins it; the seats show loading until it answers.
    /// </summary>
    public void RequestRoom()
    {
        IsRequestingRoom = true;
        HTTP.Submit(URLs.RequestRoomChat, null, json =>
        {
            IsRequestingRoom = false;
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                chaterList.Clear();
                MyChatMgr.instance.JoinRoom(MyChatMgr.RoomType.match, JsonUtils.GetString(json, "roomId"));
            }
            EventCenter.Invoke("RoomChaterListChange");
        });
    }

    public void SendSystemMessage(GlobalChatMsg.MatchMsgType type)
    {
        MyChatMgr.instance.SendMessageRoom(MyChatMgr.RoomType.match, RoomChatSystemMsgHelper.GetContent(type));
    }

    /// <summary>
    /// A message made on this device only, such as the player's own join.
    /// </summary>
    public GlobalChatMsg CreateLocalFakeMsg(int uid, string nick, GlobalChatMsg.MatchMsgType type)
    {
        JsonData ext = new JsonData();
        ext["nick"] = nick;
        JsonData json = new JsonData();
        json["msg"] = RoomChatSystemMsgHelper.GetContent(type);
        json["ext"] = Utils.EncodeChatData(ext.ToJson());
        return new GlobalChatMsg(uid, 0, json.ToJson(), YIMEngine.ErrorCode.Success);
    }

    private void OnNewMsg(object obj)
    {
        var ht = obj as Hashtable;
        if (ht == null || !ht.ContainsKey(MyChatMgr.RoomType.match.ToString()))
        {
            return;
        }
        var msg = ht["msg"] as GlobalChatMsg;
        if (msg == null)
        {
            return;
        }
        UpdateChaters(msg);
        EventCenter.Invoke("RoomChatNewMsg", msg);
    }

    private void UpdateChaters(GlobalChatMsg msg)
    {
        if (msg.senderID == Global.userData.uid)
        {
            return;
        }
        int index = chaterList.FindIndex(chater => chater.uid == msg.senderID);
        if (msg.matchMsgType == GlobalChatMsg.MatchMsgType.exit && index >= 0)
        {
            chaterList.RemoveAt(index);
        }
        else if (msg.matchMsgType != GlobalChatMsg.MatchMsgType.exit && index < 0)
        {
            var chater = new FriendData(msg.senderID);
            chater.name = msg.nick;
            chater.headUrl = msg.headUrl;
            chater.isVip = msg.isVIP;
            chater.SetStar(msg.star);
            chaterList.Add(chater);
        }
        else
        {
            return;
        }
        EventCenter.Invoke("RoomChaterListChange");
    }
}
