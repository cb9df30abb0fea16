/*
 * Runs the game's chat through the IM SDK: it logs in with the user's uid, joins the global, union
 * and match rooms, sends and receives room and private text messages, and saves private
 * conversations to disk between sessions. A successful login in OnLogin loads the saved private
 * records, joins the global room and asks the union and room managers to join theirs. Failed
 * logins and room joins retry after one second through coroutines. Outgoing text is wrapped by
 * ProcessMsg, stored locally under its request ID until OnSendMessageStatus settles it, and
 * incoming text is routed by RecvID to a room or to the private list. In the editor the SDK is
 * skipped and success callbacks are called directly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using UnityEngine;
using YIMEngine;
using LitJson;

public class MyChatMgr : MonoBehaviour, YIMEngine.LoginListen, YIMEngine.MessageListen, YIMEngine.ChatRoomListen
{
    //friend chat--------------------------------
    private bool _canShow = true;
    /// <summary>
    /// Private conversations, one record per friend uid. Sending or receiving removes the record
    /// and reinserts it at index 0, so the conversation with the latest activity comes first;
    /// WriteChatRecords saves this list to disk.
    /// </summary>
    private List<PersonalChatRecord> _personalMsgList = new List<PersonalChatRecord>();
    /// <summary>
    /// Sent messages awaiting a result, keyed by SDK request ID. OnSendMessageStatus looks up and
    /// removes the entry, and a repeated request ID replaces the earlier entry.
    /// </summary>
    private Dictionary<ulong, ChatMsg> _unVerifiedMsgList = new Dictionary<ulong, ChatMsg>();
    /// <summary>
    /// Private messages that arrived before friend data was loaded; Update replays them one per
    /// frame once FriendMgr reports its data back.
    /// </summary>
    private List<TextMessage> _personalMsgCache = new List<TextMessage>();

    //global chat--------------------------------------
    public enum RoomType
    {
        none,
        global,
        union,
        match,
    }
    /// <summary>
    /// Maximum number of messages CleanSomeMsgRecord keeps per private conversation.
    /// </summary>
    private const int PERSONAL_CHAT_LIMIT = 100;
    /// <summary>
    /// Whole-store pruning starts only at TOTAL_CHAT_LIMIT + CLEAN_NUM (5100) messages and then
    /// trims back to 5000, so a small overflow does not trigger a pass on every call.
    /// </summary>
    private const int TOTAL_CHAT_LIMIT = 5000;
    private const int CLEAN_NUM = 100;
    private const int GLOBAL_CHAT_LIMIT = 200;
    public bool isUnionChating { get; set; }
    /// <summary>
    /// Static, so it is shared by every instance. JoinRoom replaces the entry, so each RoomType
    /// maps to at most one room.
    /// </summary>
    private static Dictionary<RoomType, ChatRoomInfo> chatRoomDic = new Dictionary<RoomType, ChatRoomInfo>();
    //-------------------------------------------

    private const string APP_KEY = "YOUR_IM_APP_KEY";
    private const string SECRECT = "YOUR_IM_APP_SECRET";
    private const string LOGIN_PASSWORD = "YOUR_CHAT_LOGIN_PASSWORD";
    public static MyChatMgr instance { get; private set; }
    public static bool isChatLoginSucc { get; private set; }
    /// <summary>
    /// Order matters: _chatZone casts the list index to ServerZone, so position i must match enum
    /// value i. A region missing from the list yields IndexOf -1, which is cast as is.
    /// </summary>
    List<string> _zonesList = new List<string>() 
    {
        "cn",
        "sngp", 
        "us",
        "hk",
        "kr",
        "au",
        "de",
        "br",
        "in",
        "ja",
        "ir"
    };

    string _chatServerZone;
    string _sex;

    //friend back tost-------------------
    private string showTipKey
    {
        get
        {
            // The key contains the uid, so each account on the device keeps its own setting.
            return string.Format("ChatTipActive{0}", Global.userData.uid);
        }
    }
    public bool canShowChatTip
    {
        get { return _canShow; }
        set
        {
            _canShow = value;
            // Stored as 1 or 0; Init reads it back and treats a missing key as enabled.
            PlayerPrefs.SetInt(showTipKey, value ? 1 : 0);
        }
    }
    private ServerZone _chatZone
    {
        // Example: region "us" is at index 2, giving (ServerZone)2.
        get { return (ServerZone)_zonesList.IndexOf(_chatServerZone); }
    }

    void Awake()
    {
        instance = this;
        // The handler unregisters itself on its first call, so each registration saves records
        // once.
        EventCenter.AddListener("Logout", OnLogout);
        if (!Application.isEditor)
        {
            // Every SDK call in this class is skipped in the editor in the same way.
            IMAPI.Instance().Init(APP_KEY, SECRECT);
        }
    }
    private void OnLogout(object obj)
    {
        EventCenter.RemoveListener("Logout", OnLogout);
        WriteChatRecords();
    }
    void OnApplicationQuit()
    {
        if (Application.isEditor)
        {
            return;
        }
        IMAPI.Instance().Logout();
    }

    public SexClassify.Sex Sex
    {
        // Only "m" maps to male; any other value, including an empty string, maps to female.
        get { return _sex.Equals("m") ? SexClassify.Sex.male : SexClassify.Sex.female; }
    }

    /// <summary>
    /// Must run before login. It sets the global room id from "id" (default "0") and the region
    /// (default "us"), and registers this object for login, message and room callbacks before
    /// YIMLogin so those callbacks reach it.
    /// </summary>
    public void Init(JsonData json)
    {
        chatRoomDic[RoomType.global] = new ChatRoomInfo(JsonUtils.GetString(json, "id", "0"));
        _chatServerZone = JsonUtils.GetString(json, "region", "us");
        _sex = JsonUtils.GetString(json, "sex", string.Empty);
        if (!Application.isEditor)
        {
            IMAPI.Instance().SetLoginListen(this);
            IMAPI.Instance().SetMessageListen(this);
            IMAPI.Instance().SetChatRoomListen(this);
            IMAPI.Instance().SetServerZone(_chatZone);
        }
        _canShow = (!PlayerPrefs.HasKey(showTipKey) || PlayerPrefs.GetInt(showTipKey) == 1);
        YIMLogin();
    }

    private DateTime backTime;
    private int remain;

    /// <summary>
    /// An array "banner" value means no ban and sets remain to 0. Otherwise the ban length in
    /// seconds is counted from now: with expire 300, remainSecond is 180 after 120 seconds.
    /// </summary>
    public void SetBanner(JsonData json)
    {
        json = JsonUtils.GetJson(json, "banner");
        if (json.IsArray)
        {
            remain = 0;
            return;
        }
        backTime = DateTime.Now;
        remain = JsonUtils.GetInt(json, "expire", 0);
        bannerReason = JsonUtils.GetString(json, "BanSpeakReason", string.Empty);
    }

    #region 登陆和退出.

    /// <summary>
    /// In the editor it marks login as done and calls OnLogin directly. On AlreadyLogin it logs
    /// out, and the SDK's OnLogout callback then schedules a new login while the game is playing.
    /// Other errors retry after one second. On Success it waits for the OnLogin callback.
    /// </summary>
    private void YIMLogin()
    {
        if (Application.isEditor)
        {
            isChatLoginSucc = true;
            OnLogin(ErrorCode.Success, null);
            return;
        }
        ErrorCode res = IMAPI.Instance().Login(Global.userData.uid.ToString(), LOGIN_PASSWORD, string.Empty);
        if (res == ErrorCode.AlreadyLogin)
        {
            if (!Application.isEditor)
            {
                IMAPI.Instance().Logout();
            }
        }
        else if (res != ErrorCode.Success)
        {
            StartCoroutine(Delay4LoginYIM());
        }
    }
    IEnumerator Delay4LoginYIM()
    {
        yield return new WaitForSeconds(1);
        // Retrying stops once the game has left the Playing state.
        if (Global.gameStatus != GameStatus.Playing)
        {
            yield break;
        }
        YIMLogin();
    }
    /// <summary>
    /// Success here only means the request was accepted. isJoinSucc is set later in OnJoinRoom,
    /// while "JoinRoomSucce" already fires at this point. A failing request retries every second
    /// through Delay4JoinRoom, with no retry limit.
    /// </summary>
    void YIMJoinRoom(string roomId)
    {
        if (Application.isEditor)
        {
            OnJoinRoom(ErrorCode.Success, roomId);
            return;
        }
        ErrorCode res = IMAPI.Instance().JoinChatRoom(roomId);
        if (res != ErrorCode.Success)
        {
            StartCoroutine(Delay4JoinRoom(roomId));
        }
        UnionManager.Instance.UnionLog.Message(UnionLogType.UnionChat, "YIMJoinRoom:" + res);
        if (res == ErrorCode.Success)
        {
            EventCenter.Invoke("JoinRoomSucce", roomId);
        }
    }

    IEnumerator Delay4JoinRoom(string roomId)
    {
        yield return new WaitForSeconds(1);
        YIMJoinRoom(roomId);
    }
    #endregion

    #region 全局频道相关

    /// <summary>
    /// Returns an empty GlobalChatMsg rather than null when the global room is missing or has no
    /// messages.
    /// </summary>
    public GlobalChatMsg GetlastGlobalMsg()
    {
        if (GetRoomChatCount(RoomType.global) <= 0)
        {
            return new GlobalChatMsg();
        }
        return chatRoomDic[RoomType.global].GetLastMsg();
    }
    public GlobalChatMsg GetRoomMsg(RoomType roomType, int index)
    {
        if (!chatRoomDic.ContainsKey(roomType))
        {
            return new GlobalChatMsg();
        }
        return chatRoomDic[roomType].GetMsg(index);
    }
    public int GetRoomChatCount(RoomType roomType)
    {
        if (!chatRoomDic.ContainsKey(roomType))
        {
            return 0;
        }
        return chatRoomDic[roomType].chatCount;
    }
    public string GetRoomId(RoomType roomType)
    {
        if (!chatRoomDic.ContainsKey(roomType))
        {
            return string.Empty;
        }
        return chatRoomDic[roomType].RoomId;
    }

    #endregion

    #region 私聊相关
    /// <summary>
    /// Linear search by uid; returns null when the friend has no conversation.
    /// </summary>
    public PersonalChatRecord GetPersonalChatByUID(int uid)
    {
        PersonalChatRecord find = null;
        for (int i = 0; i < _personalMsgList.Count; ++i)
        {
            if (_personalMsgList[i].uid == uid)
            {
                return _personalMsgList[i];
            }
        }
        return find;
    }
    public List<ChatMsg> GetPersonalChatList(int uid)
    {
        PersonalChatRecord record = GetPersonalChatByUID(uid);
        if (record == null)
        {
            return new List<ChatMsg>();
        }
        return record.msgs;
    }
    /// <summary>
    /// Returns a new empty ChatMsg when the friend has no conversation.
    /// </summary>
    public ChatMsg GetLastPersonalMsg(int uid)
    {
        PersonalChatRecord record = GetPersonalChatByUID(uid);
        if (record == null)
        {
            return new ChatMsg();
        }
        return record.msgs[record.msgs.Count - 1];
    }
    /// <summary>
    /// 清空对应聊天室的聊天数据.
    /// </summary>
    public void ClearRoomChatMessage(RoomType roomType)
    {
        if (chatRoomDic.ContainsKey(roomType))
        {
            chatRoomDic[roomType].CleanUpMsg();
        }
    }
    public void ClearPersonalChatNewTag(int uid)
    {
        PersonalChatRecord record = GetPersonalChatByUID(uid);
        if (record != null)
        {
            record.hasNew = false;
        }
    }
    /// <summary>
    /// Removes the conversation from memory only; the file changes on the next WriteChatRecords.
    /// </summary>
    public void RemoveChatRecord(int uid)
    {
        PersonalChatRecord record = GetPersonalChatByUID(uid);
        if (record != null)
        {
            _personalMsgList.Remove(record);
        }
    }
    public bool PersonalChatHasNewMsg(int uid)
    {
        PersonalChatRecord record = GetPersonalChatByUID(uid);
        if (record == null)
        {
            return false;
        }
        return record.hasNew;
    }

    /// <summary>
    /// Returns the live list, not a copy, so callers that change it change the stored
    /// conversations.
    /// </summary>
    public List<PersonalChatRecord> personalChatList
    {
        get { return _personalMsgList; }
    }
    /// <summary>
    /// 查询缓存的有聊天数据库的朋友的数量.
    /// </summary>
    public int personalChatCount
    {
        get { return _personalMsgList.Count; }
    }
    /// <summary>
    /// 打开ui之后需要把这些数据清理下，只保存用于退后台之后退到前台，比较快的重新加载获得数据.
    /// </summary>
    public void CleanGlobalMsgOnOpen()
    {
        if (chatRoomDic.ContainsKey(RoomType.global))
        {
            // Trims the global room's messages to GLOBAL_CHAT_LIMIT (200) through
            // ChatRoomInfo.CleanByLimit.
            chatRoomDic[RoomType.global].CleanByLimit(GLOBAL_CHAT_LIMIT);
        }
    }

    /// <summary>
    /// 返回历史消息查询.
    /// </summary>
    public void GetUnionHistoryChat()
    {
        // Runs only while UnionManager._IsHistoryChat is false. The flag is set whatever code the
        // query returns, so this method does not repeat a query that failed.
        if (Application.isEditor || UnionManager.Instance._IsHistoryChat || !chatRoomDic.ContainsKey(RoomType.union))
            return;
        UnionManager.Instance.UnionLog.Message(UnionLogType.UnionChat, chatRoomDic[RoomType.union].RoomId);
        ErrorCode code = IMAPI.Instance().QueryRoomHistoryMessageFromServer(chatRoomDic[RoomType.union].RoomId);
        UnionManager.Instance.UnionLog.Message(UnionLogType.UnionChat, "ErrorCode:" + code);
        UnionManager.Instance._IsHistoryChat = true;
    }
    #endregion


    /// <summary>
    /// Leaves the room previously stored for this type before replacing it. The new ChatRoomInfo
    /// starts with no messages and not joined, so the old room's messages are dropped.
    /// </summary>
    public void JoinRoom(RoomType type, string roomId)
    {
        if (chatRoomDic.ContainsKey(type) && !Application.isEditor)
        {
            IMAPI.Instance().LeaveChatRoom(chatRoomDic[type].RoomId);
        }
        chatRoomDic[type] = new ChatRoomInfo(roomId);
        YIMJoinRoom(chatRoomDic[type].RoomId);
    }

    public bool IsJoinRoomSucc(RoomType roomType)
    {
        return chatRoomDic.ContainsKey(roomType) && chatRoomDic[roomType].isJoinSucc;
    }
    /// <summary>
    /// 发送世界聊天消息.
    /// </summary>
    public void SendMessageGlobal(string msg)
    {
        // The ban is checked locally first. The message is then sent only after the server
        // confirms that a speaker item was used; the result of SendMessageRoom is not passed back.
        if (isBan)
        {
            TopTip.Show(bannerReason);
            return;
        }
        UseSpeaker((bool succ) =>
        {
            if (succ)
            {
                SendMessageRoom(RoomType.global, msg, 0);
            }
        });
    }

    /// <summary>
    /// 使用喇叭.
    /// </summary>
    private void UseSpeaker(Action<bool> callBack)
    {
        // Response codes: 0 updates the speaker count from the reply (keeping the current count if
        // the field is missing) and reports success; -100 shows the server's ban reason; any other
        // code is handled as a network failure. Each response calls callBack once.
        WWWForm form = new WWWForm();
        form.AddField("type", "speaker");
        HTTP.Submit("props/use/", form, json =>
        {
            int error = JsonUtils.GetRequestRet(json);
            switch (error)
            {
                case 0:
                    Global.userData.Speaker.Value = JsonUtils.GetInt(json, "speaker", Global.userData.Speaker.ValueInt);
                    callBack(true);
                    break;
                case -100:
                    TopTip.Show(JsonUtils.GetString(json, "BanSpeakReason", string.Empty));
                    callBack(false);
                    break;
                default:
                    NetUtils.BadNetwork();
                    callBack(false);
                    break;
            }
        });
    }
    /// <summary>
    /// 发送聊天频道消息.
    /// </summary>
    public bool SendMessageRoom(RoomType roomType, string msg, ulong oldRequestId = 0)
    {
        // Requires a confirmed join (isJoinSucc), not just a join request.
        if (!IsJoinRoomSucc(roomType))
            return false;
        ulong requestID = 0;
        ErrorCode code = ErrorCode.Success;
        // The raw text is reported before ProcessMsg wraps it. The global room passes an empty
        // puid, so TlogReport adds no puid field.
        TlogReport(msg, roomType, roomType == RoomType.global ? string.Empty : chatRoomDic[roomType].RoomId);
        msg = ProcessMsg(msg);
        if (!Application.isEditor)
        {
            code = IMAPI.Instance().SendTextMessage(chatRoomDic[roomType].RoomId, ChatType.ChatType_ChatRoom, msg, ref requestID);
            if (roomType == RoomType.union)
            {
                UnionManager.Instance.UnionLog.Error(UnionLogType.UnionChat, chatRoomDic[RoomType.union].RoomId + "/" + requestID);
            }
            // On an SDK error it returns before anything is stored locally.
            if (code != ErrorCode.Success)
            {
                return false;
            }
        }
        UnionManager.Instance.UnionLog.Error(UnionLogType.UnionChat, "SendMessageRoom RoomType:" + roomType);
        // A nonzero oldRequestId marks a resend: no new local message is created, and listeners
        // receive the old and new IDs so they can rekey the existing one.
        if (oldRequestId > 0)
        {
            Hashtable datHt = new Hashtable();
            datHt["oldID"] = oldRequestId;
            datHt["newID"] = requestID;
            EventCenter.Invoke("ChatMsgChangeRequestID", datHt);
        }
        else
        {
            switch (roomType)
            {
                case RoomType.union:
                    UnionChatMsg unionMsg = new UnionChatMsg(Global.userData.uid, requestID, msg, code);
                    chatRoomDic[roomType].AddMsg(unionMsg);

                    // Kept until OnSendMessageStatus reports the result for this request ID.
                    _unVerifiedMsgList[requestID] = unionMsg;

                    EventCenter.Invoke("MyFriendNewMsg", Utils.Hash(new object[] { roomType.ToString(), true, "msg", unionMsg }));
                    break;
                default:
                    GlobalChatMsg newMsg = new GlobalChatMsg(Global.userData.uid, requestID, msg, code);
                    chatRoomDic[roomType].AddMsg(newMsg);
                    _unVerifiedMsgList[requestID] = newMsg;

                    EventCenter.Invoke("MyFriendNewMsg", Utils.Hash(new object[] { roomType.ToString(), true, "msg", newMsg }));
                    break;
            }
        }
        // In the editor requestID stays 0, and the status callback is called at once with success.
        if (Application.isEditor)
        {
            OnSendMessageStatus(requestID, ErrorCode.Success);
        }
        return true;
    }
    /// <summary>
    /// 发送私聊消息.
    /// </summary>
    public bool SendMessagePersonal(string msg)
    {
        // Fails when the open chat's uid is not a friend as judged by FriendMgr.HasFriendButUnion.
        if (!MonoSingleton<FriendMgr>.Instance.HasFriendButUnion(UIMyPrivateChat.ChatingUid))
        {
            return false;
        }
        // When banned it shows the reason and returns true, although nothing is sent.
        if (isBan)
        {
            TopTip.Show(bannerReason);
            return true;
        }
        ulong requestID = 0;
        ErrorCode code = ErrorCode.Success;
        TlogReport(msg, RoomType.none, UIMyPrivateChat.ChatingUid.ToString());
        msg = ProcessMsg(msg);
        if (!Application.isEditor)
        {
            code = IMAPI.Instance().SendTextMessage(UIMyPrivateChat.ChatingUid.ToString(), ChatType.ChatType_PersonalChat, msg, ref requestID);
        }
        if (code != ErrorCode.Success)
        {
            return false;
        }
        PersonalChatRecord record = GetPersonalChatByUID(UIMyPrivateChat.ChatingUid);
        if (record == null)
        {
            record = new PersonalChatRecord(MonoSingleton<FriendMgr>.Instance.GetFriendByUid(UIMyPrivateChat.ChatingUid));
        }
        else
        {
            // The existing record is taken out here and reinserted at index 0 below, which moves
            // the conversation to the front.
            _personalMsgList.Remove(record);
        }
        ChatMsg newMsg = new ChatMsg(Global.userData.uid, requestID, msg, code);
        record.msgs.Add(newMsg);
        _personalMsgList.Insert(0, record);
        _unVerifiedMsgList[requestID] = newMsg;

        EventCenter.Invoke("MyFriendNewMsg", Utils.Hash(new object[] { "uid", UIMyPrivateChat.ChatingUid }));
        return true;
    }
    /// <summary>
    /// 对聊天消息进行打包处理.
    /// </summary>
    private string ProcessMsg(string msg)
    {
        // Builds sender details that travel with every message. The result has the shape {"msg":
        // filtered text, "ext": encoded JSON of these details}.
        JsonData dic = new JsonData();
        dic["nick"] = Global.userData.nick;
        // A positive head index becomes a path, for example head 5 gives "head/5"; otherwise the
        // custom headUrl is used.
        dic["headUrl"] = Global.userData.head <= 0 ? Global.userData.headUrl : (string.Format("head/{0}", Global.userData.head));
        dic["vip"] = Global.userData.Vip.Status == VIPStatus.vip;
        dic["star"] = Global.userData.stars;
        // 0 when the user has no union, otherwise the member type as an int.
        dic["position"] = UnionManager.Instance.IsHaveUnion ? (int)UnionManager.Instance.UnionData.GetMemberType() : 0;
        dic["sex"] = _sex;
        dic["recordTime"] = Utils.ConvertUTCDateTimeInt(DateTime.Now);
        JsonData json = new JsonData();
        json["msg"] = Utils.FilterText(msg);
        json["ext"] = Utils.EncodeChatData(dic.ToJson());
        return json.ToJson();
    }

    private void TlogReport(string chatStr, RoomType roomType, string puid = "")
    {
        WWWForm form = new WWWForm();
        form.AddField("type", "chat");
        // Only union ("family") and match ("chatFate") chats send a subType; global and personal
        // chats send none.
        switch (roomType)
        {
            case RoomType.union:
                form.AddField("subType", "family");
                break;
            case RoomType.match:
                form.AddField("subType", "chatFate");
                break;
            default:
                break;
        }
        form.AddField("context", chatStr);
        if (!string.IsNullOrEmpty(puid))
        {
            form.AddField("puid", puid);
        }
        HTTP.Submit("report/unity/", form, (json) =>
        {
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                return;
            }
            // After a successful report, a match-room chat counts once toward the "chatFate" daily
            // mission.
            switch (roomType)
            {
                case RoomType.match:
                    DailyTaskModule.RecordMainMission("chatFate", 1);
                    break;
                default:
                    break;
            }
        });
    }

    #region YIMEngine接口相关
    /// <summary>
    /// On failure it retries after one second. On success, ReadChatRecords runs before any room is
    /// joined and replaces the in-memory private list. The global entry must already exist from
    /// Init, because it is indexed directly.
    /// </summary>
    public void OnLogin(YIMEngine.ErrorCode errorcode, string strYouMeID)
    {
        if (errorcode != ErrorCode.Success)
        {
            StartCoroutine(Delay4LoginYIM());
            return;
        }

        isChatLoginSucc = true;
        ReadChatRecords();
        YIMJoinRoom(chatRoomDic[RoomType.global].RoomId);
        UnionManager.Instance.JoinUnionChatRoom();
        MonoSingleton<RoomChatMgr>.Instance.RequestRoom();
    }
    public void OnLogout()
    {
        // Saves before clearing isChatLoginSucc, because WriteChatRecords does nothing when not
        // logged in. Only the global room's join flag is reset here.
        WriteChatRecords();
        isChatLoginSucc = false;
        chatRoomDic[RoomType.global].isJoinSucc = false;
        // A destroyed Unity object compares as false, so a destroyed manager starts no retry
        // coroutine.
        if (this && Global.gameStatus == GameStatus.Playing)
        {
            StartCoroutine(Delay4LoginYIM());
        }
    }

    public void OnSendMessageStatus(ulong iRequestID, YIMEngine.ErrorCode errorcode)
    {
        // Results for IDs that are not pending, such as resends, are ignored.
        ChatMsg sendMsg = FindChatMsgByRequestID(iRequestID);
        if (sendMsg == null)
        {
            return;
        }
        _unVerifiedMsgList.Remove(sendMsg.requestID);
        if (errorcode == ErrorCode.Success)
        {
            // A successful send that is present in the joined global room counts toward the
            // "worldChat" daily task.
            if (IsJoinRoomSucc(RoomType.global) && chatRoomDic[RoomType.global].HasMsg(sendMsg.requestID))
            {
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash(new object[] { "id", "worldChat" }));
            }
            return;
        }
        sendMsg.status = errorcode;
        if (sendMsg.status != ErrorCode.Success)
        {
            EventCenter.Invoke("ChatRequestFail", sendMsg.requestID);
        }
    }

    ChatMsg FindChatMsgByRequestID(ulong requestID)
    {
        ChatMsg find = null;
        _unVerifiedMsgList.TryGetValue(requestID, out find);
        return find;
    }

    public void OnRecvMessage(YIMEngine.MessageInfoBase message)
    {
        try
        {
            // Content must parse as JSON; anything else is logged and dropped before routing.
            JsonMapper.ToObject((message as YIMEngine.TextMessage).Content);
            UnionManager.Instance.UnionLog.Message(UnionLogType.UnionChat, (message as YIMEngine.TextMessage).Content);
        }
        catch (Exception)
        {
            Debug.LogError(string.Format("get a strange msg\tsenderID:{0}\trecvID:{1}\ncontent:{2}", message.SenderID, message.RecvID, (message as YIMEngine.TextMessage).Content));
            return;
        }

        if (message.ChatType == ChatType.ChatType_ChatRoom) //展示聊天室内的消息.
        {
            // A RecvID equal to int.MaxValue in text also goes to the global room. Room messages
            // whose RecvID matches no stored room are ignored.
            if (GetRoomId(RoomType.global).Equals(message.RecvID) || message.RecvID.Equals(int.MaxValue.ToString()))
            {
                OnNewGlobalMsg((TextMessage)message);
            }
            else if (GetRoomId(RoomType.union).Equals(message.RecvID))
            {
                OnNewUnionMsg((TextMessage)message);
            }
            else if (GetRoomId(RoomType.match).Equals(message.RecvID))
            {
                OnNewMatchMsg((TextMessage)message);
            }
        }
        else if (message.ChatType == ChatType.ChatType_PersonalChat)
        {
            OnNewPersonalMsg((TextMessage)message);
        }
    }

    public void OnSendAudioMessageStatus(ulong iRequestID, YIMEngine.ErrorCode errorcode, string strText, string strAudioPath, int iDuration)
    {
    }
    public void OnStopAudioSpeechStatus(YIMEngine.ErrorCode errorcode, ulong iRequestID, string strDownloadURL, int iDuration, int iFileSize, string strLocalPath, string strText)
    {
    }


    public void OnQueryHistoryMessage(YIMEngine.ErrorCode errorcode, string targetID, int remain, List<YIMEngine.HistoryMsg> messageList)
    {
    }

    #region 聊天室相关.

    public void OnRecvNewMessage(int iCount)
    {
    }

    /// <summary>
    /// On failure it retries the join after one second. On success it marks the first room whose id
    /// matches. For the match room it also inserts a local join notice, which InsertLocalMessage
    /// accepts because isJoinSucc was just set.
    /// </summary>
    public void OnJoinRoom(YIMEngine.ErrorCode errorcode, string strChatRoomID)
    {
        if (errorcode != ErrorCode.Success)
        {
            StartCoroutine(Delay4JoinRoom(strChatRoomID));
            return;
        }
        foreach (var type in chatRoomDic.Keys)
        {
            if (chatRoomDic[type].RoomId.Equals(strChatRoomID))
            {
                chatRoomDic[type].isJoinSucc = true;
                if (type == RoomType.match)
                {
                    InsertLocalMessage(RoomType.match, MonoSingleton<RoomChatMgr>.Instance.CreateLocalFakeMsg(Global.userData.uid, Global.userData.nick, GlobalChatMsg.MatchMsgType.join));
                }
                break;
            }
        }
    }
    /// <summary>
    /// When the global or union room is left, its join flag is cleared and it is rejoined at once;
    /// leaving the match room returns without rejoining.
    /// </summary>
    public void OnLeaveRoom(YIMEngine.ErrorCode errorcode, string strChatRoomID)
    {
        foreach (var type in chatRoomDic.Keys)
        {
            if (chatRoomDic[type].RoomId.Equals(strChatRoomID))
            {
                if (type == RoomType.match)
                {
                    return;
                }
                chatRoomDic[type].isJoinSucc = false;
                YIMJoinRoom(strChatRoomID);
            }
        }
    }
    #endregion
    #endregion

    private void Update()
    {
        // Waits until friend data is loaded, then replays one cached message per frame.
        if (!MonoSingleton<FriendMgr>.Instance.IsFriendDataBack || _personalMsgCache.Count <= 0)
        {
            return;
        }
        TextMessage msg = _personalMsgCache[0];
        _personalMsgCache.Remove(msg);
        OnNewPersonalMsg(msg);
    }

    /// <summary>
    /// Messages are cached until friend data is loaded, and messages from non-friends are dropped.
    /// The conversation is marked unread unless its chat window is the one open, and it moves to
    /// the front of the list.
    /// </summary>
    private void OnNewPersonalMsg(TextMessage msg)
    {
        if (!MonoSingleton<FriendMgr>.Instance.IsFriendDataBack)
        {
            _personalMsgCache.Add(msg);
            return;
        }
        if (!MonoSingleton<FriendMgr>.Instance.HasFriendButUnion(msg.SenderId))
        {
            return;
        }
        PersonalChatRecord senderInfo = GetPersonalChatByUID(msg.SenderId);
        bool newChat = false;
        if (senderInfo == null)
        {
            senderInfo = new PersonalChatRecord(MonoSingleton<FriendMgr>.Instance.GetFriendByUid(msg.SenderId));
            newChat = true;
        }
        else
        {
            _personalMsgList.Remove(senderInfo);
        }
        senderInfo.hasNew = (msg.SenderId != UIMyPrivateChat.ChatingUid);
        senderInfo.msgs.Add(new ChatMsg(msg.SenderId, msg.RequestID, msg.Content));
        _personalMsgList.Insert(0, senderInfo);

        // newChat is true only when this message created the conversation record; UpdateNoticeNum
        // fires only for unread messages.
        EventCenter.Invoke("MyFriendNewMsg", Utils.Hash(new object[] { "uid", msg.SenderId, "newChat", newChat }));
        if (senderInfo.hasNew)
        {
            EventCenter.Invoke("UpdateNoticeNum", null);
        }
    }
    private void OnNewGlobalMsg(TextMessage msg)
    {
        if (!chatRoomDic.ContainsKey(RoomType.global))
        {
            return;
        }
        // Stored whether or not the join has been confirmed, unlike InsertLocalMessage.
        chatRoomDic[RoomType.global].AddMsg(new GlobalChatMsg(msg.SenderId, msg.RequestID, msg.Content));

        EventCenter.Invoke("MyFriendNewMsg", Utils.Hash(new object[] { "global", true }));
    }
    private void OnNewUnionMsg(TextMessage msg)
    {
        if (!chatRoomDic.ContainsKey(RoomType.union))
        {
            return;
        }
        UnionChatMsg createMsg = new UnionChatMsg(msg.SenderId, msg.RequestID, msg.Content);
        chatRoomDic[RoomType.union].AddMsg(createMsg);

        UnionManager.Instance.UnionLog.Message(UnionLogType.UnionChat, string.Format("{0}/{1}", UnionManager.Instance.RecordTime, createMsg.recordTime));

        // Listeners are notified only when the message's recordTime is later than
        // UnionManager.RecordTime; older messages are stored without notice.
        if (UnionManager.Instance.RecordTime < createMsg.recordTime)
        {
            EventCenter.Invoke("MyFriendNewMsg", Utils.Hash(new object[] { "union", true }));
        }
    }
    private void OnNewMatchMsg(TextMessage msg)
    {
        GlobalChatMsg match = new GlobalChatMsg(msg.SenderId, msg.RequestID, msg.Content);
        InsertLocalMessage(RoomType.match, match);
    }
    /// <summary>
    /// Dropped unless the room's join has been confirmed.
    /// </summary>
    public void InsertLocalMessage(RoomType type, GlobalChatMsg msg)
    {
        if (!IsJoinRoomSucc(type))
        {
            return;
        }
        chatRoomDic[type].AddMsg(msg);
        EventCenter.Invoke("MyFriendNewMsg", Utils.Hash(new object[] { type.ToString(), true, "msg", msg }));
    }

    //friend
    public int newChatCount
    {
        // Counts conversations with unread messages, not the messages themselves.
        get
        {
            int count = 0;
            foreach (PersonalChatRecord item in _personalMsgList)
            {
                if (item.hasNew)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// 是否在聊天.
    /// </summary>
    public bool hasNewChat
    {
        get 
        {
            foreach (PersonalChatRecord item in _personalMsgList)
            {
                if (item.hasNew)
                {
                    return true;
                }
            }
            return false;
        }
    }

    private string speakerTipKey
    {
        get { return string.Format("{0}SpeakerTip", Global.userData.uid); }
    }

    /// <summary>
    /// Wrapped with the current user's profile by ProcessMsg, but stored with the union id as
    /// sender and request ID 0, and marked as a system message.
    /// </summary>
    public void OnNewUnionMsgFormSystem(string msg)
    {
        if (!chatRoomDic.ContainsKey(RoomType.union))
        {
            return;
        }
        msg = ProcessMsg(msg);
        UnionChatMsg createMsg = new UnionChatMsg(UnionManager.Instance.UnionId, 0, msg);
        createMsg.isSystem = true;
        chatRoomDic[RoomType.union].AddMsg(createMsg);
        EventCenter.Invoke("MyFriendNewMsg", Utils.Hash(new object[] { "union", true }));
    }

    private string path
    {
        // One file per uid under Application.persistentDataPath.
        get { return string.Format("{0}/{1}.data", Application.persistentDataPath, Global.userData.uid); }
    }

    void OnDestroy()
    {
        WriteChatRecords();
        if (!Application.isEditor)
        {
            IMAPI.Instance().Logout();
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Saves only when the app goes to the background, not when it returns.
        if (pause)
        {
            WriteChatRecords();
        }
    }

    /// <summary>
    /// Skipped in the editor, before login, and when there are no conversations; in those cases the
    /// existing file is left untouched. Errors are logged, not thrown.
    /// </summary>
    public void WriteChatRecords()
    {
        if (Application.isEditor || !isChatLoginSucc || personalChatCount <= 0)
        {
            return;
        }
        try
        {
            FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Write);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(fs, _personalMsgList);
            fs.Close();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    private void ReadChatRecords()
    {
        // The list is cleared first, so a missing file or a failed read leaves it empty.
        _personalMsgList.Clear();
        if (!File.Exists(path))
        {
            return;
        }
        try
        {
            using (FileStream fs = new FileStream(path, FileMode.Open))
            {
                BinaryFormatter bf = new BinaryFormatter();
                // Restricts the types the stream may name; see ChatRecordBinder.
                bf.Binder = new ChatRecordBinder();
                _personalMsgList = (List<PersonalChatRecord>)bf.Deserialize(fs);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// The first pass runs backwards so RemoveAt does not shift entries that have not been visited
    /// yet. It drops conversations with non-friends and keeps the newest 100 messages of each; a
    /// conversation with 130 messages loses its first 30.
    /// </summary>
    public void CleanSomeMsgRecord()
    {
        //清理密聊文件.
        for (int i = personalChatCount - 1; i >= 0; i--)
        {
            if (!MonoSingleton<FriendMgr>.Instance.HasFriendButUnion(_personalMsgList[i].uid))
            {
                _personalMsgList.RemoveAt(i);
            }
            else if (_personalMsgList[i].msgs.Count > PERSONAL_CHAT_LIMIT)
            {
                _personalMsgList[i].msgs.RemoveRange(0, _personalMsgList[i].msgs.Count - PERSONAL_CHAT_LIMIT);
            }
        }
        int totalCount = 0;
        foreach (var item in _personalMsgList)
        {
            totalCount += item.msgs.Count;
        }
        // Example: with 5120 messages in total, 120 single removals follow. Each removal takes the
        // first message of the conversation whose first message has the smallest recordTime, and a
        // conversation is dropped once it is empty.
        if (totalCount < TOTAL_CHAT_LIMIT + CLEAN_NUM)
        {
            return;
        }
        totalCount -= TOTAL_CHAT_LIMIT;
        PersonalChatRecord minRecord = null;
        for (int i = 0; i < totalCount; i++)
        {
            minRecord = null;
            foreach (var item in _personalMsgList)
            {
                if (minRecord == null)
                {
                    minRecord = item;
                }
                else if (minRecord.msgs[0].recordTime > item.msgs[0].recordTime)
                {
                    minRecord = item;
                }
            }
            if (minRecord == null)
            {
                return;
            }
            minRecord.msgs.RemoveAt(0);
            if (minRecord.msgs.Count <= 0)
            {
                _personalMsgList.Remove(minRecord);
            }
        }
    }

    public int remainSecond
    {
        // Negative once the ban has expired, and 0 when no ban was set after startup.
        get { return remain - (int)(DateTime.Now - backTime).TotalSeconds; }
    }

    public bool isBan
    {
        get { return remainSecond > 0; }
    }

    public int speakerTipCount
    {
        get
        {
            // A missing key reads as 0.
            if (!PlayerPrefs.HasKey(speakerTipKey))
            {
                return 0;
            }
            return PlayerPrefs.GetInt(speakerTipKey);
        }
        set
        {
            if (!PlayerPrefs.HasKey(speakerTipKey))
            {
                PlayerPrefs.SetInt(speakerTipKey, 0);
            }
            PlayerPrefs.SetInt(speakerTipKey, value);
        }
    }
    public bool canShowSpeakerTip
    {
        // The speaker tip may be shown while it has been counted fewer than 3 times.
        get { return speakerTipCount < 3; }
    }
    public string bannerReason { get; private set; }

    /// <summary>
    /// 只允许聊天记录中用到的类型被反序列化.
    /// </summary>
    private sealed class ChatRecordBinder : SerializationBinder
    {
        /// <summary>
        /// Used only by ReadChatRecords. Each type named in the stream must resolve and pass
        /// IsAllowed, or a SerializationException is thrown; ReadChatRecords catches it, so the
        /// private list stays empty.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Unexpected type in chat records: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Arrays are checked by their element type. Generic types must come from
        /// System.Collections.Generic in the assembly of List&lt;&gt;, with every type argument
        /// checked recursively, so List&lt;PersonalChatRecord&gt; passes. Other types pass only if
        /// they are primitives, enums, string, DateTime, TimeSpan, decimal, or types from the same
        /// assembly as PersonalChatRecord.
        /// </summary>
        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                if (type.Assembly != typeof(List<>).Assembly || type.Namespace != "System.Collections.Generic")
                {
                    return false;
                }
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
                return true;
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime)
                || type == typeof(TimeSpan) || type == typeof(decimal)
                || type.Assembly == typeof(PersonalChatRecord).Assembly;
        }
    }
}
