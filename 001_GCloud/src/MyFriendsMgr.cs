/*
 * Keeps the player's friend list and received invitations, loads them from HTTP endpoints, and
 * runs the free-spin send and claim flows. Awake registers the singleton and subscribes to
 * "FriendListChanged" and "GameStart". Game start calls LoadSpinsData, which rebuilds the friend
 * dictionary keyed by uid. Pushed list changes reload invitations, reload spins or drop a friend
 * locally. Sending one spin keeps its target uid and callback in fields that RequestSend1Spin and
 * the platform callbacks read later, so a second send before the first finishes overwrites them.
 * The nested AllSpinsHandler sends to every sendable friend and then claims every claimable spin,
 * and TencentQuite sends a quiet message to all platform friends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 好友管理器。
/// </summary>
public class MyFriendsMgr : MonoBehaviour
{
    #region 变量

    /// <summary>
    /// 聊天管理器。
    /// </summary>
    private MyChatMgr _chatMgr;

    /// <summary>
    /// 好友列表数据字典。
    /// </summary>
    private Dictionary<int, MyFriendData> _friendsDict = new Dictionary<int, MyFriendData>();

    /// <summary>
    /// 邀请关系列表数据。
    /// </summary>
    private List<RelationData> _relationsList = new List<RelationData>();

    /// <summary>
    /// 一次性发送所有免费旋转处理类。
    /// </summary>
    private AllSpinsHandler allSpinsHandler = new AllSpinsHandler();

    #region 一次发送一个免费旋转

    /// <summary>
    /// 一个免费旋转，点击发送，响应结果回调。
    /// </summary>
    private Action<bool> send1SpinCallBack;

    /// <summary>
    /// 这次点击发送免费旋转的好友uid。
    /// </summary>
    private int _send1SpinUID;

    #endregion

    #endregion

    #region 属性

    /// <summary>
    /// 单例。
    /// </summary>
    public static MyFriendsMgr instance { get; private set; }

    /// <summary>
    /// 有没有正在请求免费旋转好友数据。
    /// </summary>
    public bool isRequestingSpins { get; private set; }

    /// <summary>
    ///  有没有请求过免费旋转好友数据。
    /// </summary>
    public bool isSpinsBack { get; private set; }

    /// <summary>
    /// 一天最大领取旋转数。
    /// </summary>
    public int spinsClaimLimit { get; private set; }

    /// <summary>
    /// 一天已经领取过的旋转数。
    /// </summary>
    public int spinsHaveClaimed { get; private set; }

    /// <summary>
    /// 已经赠送给我的免费旋转次数。
    /// </summary>
    public int spinsClaimed { get; private set; }

    /// <summary>
    /// 请求好友关系数据中。
    /// </summary>
    public bool isRequestingRelation { get; private set; }

    /// <summary>
    /// 有没有请求过好友关系数据。
    /// </summary>
    public bool isRelationBack { get; private set; }

    /// <summary>
    /// 免费旋转赠送状态改变了。
    /// </summary>
    public bool spinStatusChange { get; private set; }

    /// <summary>
    /// 有免费的旋转可以领取。
    /// </summary>
    public bool spinCanClaim
    {
        get
        {
            // Stops at the first friend whose canClaim is true; an empty dictionary gives false.
            foreach (var item in _friendsDict)
            {
                if (item.Value.canClaim)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 可以领取的免费旋转数。
    /// </summary>
    public int spinCanClaimNum
    {
        get
        {
            // Counts every dictionary entry with canClaim set, including the uid 0 entry that
            // ParseFriendsData adds when the response has "free".
            int num = 0;
            foreach (var item in _friendsDict)
            {
                if (item.Value.canClaim)
                    ++num;
            }
            return num;
        }
    }

    /// <summary>
    /// 有免费的旋转可以赠送。
    /// </summary>
    public bool spinCanSend
    {
        get
        {
            // AllSpinsHandler.HandleAll reads this to decide whether to skip sending and go
            // straight to claiming.
            foreach (var item in _friendsDict)
            {
                if (item.Value.canSend)
                    return true;
            }
            return false;
        }
    }
    
    /// <summary>
    /// 有待回复的邀请。
    /// </summary>
    public bool relationNotManaged
    {
        get
        {
            // Only invitations still in getApply count as unanswered; LoadRelationData feeds this
            // into the chat notice flag.
            foreach (var item in _relationsList)
            {
                if (item.status == RelationData.inviteStatus.getApply)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 有待回复的邀请数目。
    /// </summary>
    public int relationNotManagedNum
    {
        get
        {
            int num = 0;
            foreach (var item in _relationsList)
            {
                if (item.status == RelationData.inviteStatus.getApply)
                    ++num;
            }
            return num;
        }
    }

    /// <summary>
    /// 好友数目。
    /// </summary>
    public int friendsCount
    {
        // Includes the uid 0 entry when present; GetFriendByIndex and TencentQuite use it as their
        // bound.
        get { return _friendsDict.Count; }
    }

    /// <summary>
    /// 收到的邀请数目。
    /// </summary>
    public int relationsCount
    {
        get { return _relationsList.Count; }
    }

    #endregion

    #region 协议 - Unity回调

    // Use this for initialization
    void Awake()
    {
        // Nested classes and other components reach the manager only through this static, so a
        // later Awake on another instance replaces it.
        instance = this;

        //监听游戏开始事件
        EventCenter.AddListener("FriendListChanged", OnFriendListChange);
        // OnDestroy removes both listeners with the same handler references.
        EventCenter.AddListener("GameStart", OnGameStart);
    }

    void Start()
    {
        // LoadSpinsData, OnFriendListChange and DeleteFriend dereference _chatMgr, so those paths
        // need Start to have run and MyChatMgr.instance to be non-null by then.
        _chatMgr = MyChatMgr.instance;
    }

    void OnDestroy()
    {
        //移除监听游戏开始事件
        EventCenter.RemoveListener("FriendListChanged", OnFriendListChange);
        EventCenter.RemoveListener("GameStart", OnGameStart);
    }

    /// <summary>
    /// 监听游戏开始事件。
    /// </summary>
    /// <param name="obj"></param>
    void OnGameStart(object obj)
    {
        // Each GameStart starts a reload; if one is already pending, the guard in LoadSpinsData
        // ignores this call.
        LoadSpinsData();
    }

    #endregion

    #region 协议 - 数据获取

    /// <summary>
    /// 指定的uid是否对应好友。
    /// </summary>
    /// <param name="uid"></param>
    /// <returns></returns>
    public bool HasFriend(int uid)
    {
        return _friendsDict.ContainsKey(uid);
    }
    
    /// <summary>
    /// 获取所有好友（复制）。
    /// </summary>
    /// <returns></returns>
    public List<MyFriendData> GetAllFriends()
    {
        // Returns a new list holding the same friend objects, so callers can iterate it while the
        // dictionary is changed, but edits to the objects are shared.
        return new List<MyFriendData>(_friendsDict.Values);
    }

    /// <summary>
    /// 获取指定的UID对应的好友数据。
    /// </summary>
    /// <param name="uid"></param>
    public MyFriendData GetFriendByUID(int uid)
    {
        // Gives null for an unknown uid; several response handlers dereference the result without
        // checking.
        if (HasFriend(uid))
        {
            return _friendsDict[uid];
        }
        return null;
    }

    /// <summary>
    /// 获取指定索引的好友数据。
    /// </summary>
    /// <param name="index"></param>
    public MyFriendData GetFriendByIndex(int index)
    {
        // The order is whatever Dictionary enumeration yields, so an index is only stable while
        // the dictionary is unchanged.
        if (index < 0 || index >= friendsCount)
            return null;
        var enumerator = _friendsDict.GetEnumerator();
        // Moves index+1 times: for index 0 the test sees 0, moves once and stops at -1, so Current
        // is the first entry; index 2 moves three times.
        while (index-- >= 0)
        {
            enumerator.MoveNext();
        }
        return enumerator.Current.Value;
    }

    /// <summary>
    /// 获取包含指定关键字的昵称对应的好友昵称。
    /// 已经测试可以识别Emoji表情。
    /// </summary>
    public List<MyFriendData> GetFriendsByNick(string keyWord)
    {
        // Both sides are lowered for a case-insensitive match; an empty keyWord matches every
        // friend, since Contains("") is true.
        keyWord = keyWord.ToLower();
        var ret = new List<MyFriendData>();
        foreach (var item in _friendsDict)
        {
            if (item.Value.nick.ToLower().Contains(keyWord))
                ret.Add(item.Value);
        }
        return ret;
    }

    /// <summary>
    /// 获取指定索引的邀请关系。
    /// </summary>
    /// <param name="index"></param>
    public RelationData GetRelationByIndex(int index)
    {
        // Out-of-range indexes give null instead of throwing.
        if (index < 0 || index >= relationsCount)
            return null;
        return _relationsList[index];
    }

    #endregion

    #region 协议 - 加载数据

    /// <summary>
    /// 加载免费旋转赠送数据。
    /// </summary>
    public void LoadSpinsData(Action<bool> callBack = null)
    {
        // A call made while a request is pending returns at once, and its callBack is never
        // invoked.
        if (isRequestingSpins)
            return;

        isRequestingSpins = true;
        // Reset before the request, so spinsClaimed reads 0 while the request is pending and after
        // a failed response.
        spinsClaimed = 0;
        HTTP.Submit("userfriend/list/", null, (json) =>
        {
            isRequestingSpins = false;

            // A missing "ret" reads as int.MinValue and counts as failure; on failure the old
            // dictionary and isSpinsBack stay as they were.
            if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
            {
                if (callBack != null)
                    callBack(false);
                return;
            }

            isSpinsBack = true;
            // The dictionary is rebuilt from scratch, so friends absent from the response
            // disappear; spinsHaveClaimed is not reset here.
            _friendsDict.Clear();

            // "max" falls back to 50 and "cur" to 0 when absent.
            spinsClaimLimit = JsonUtils.GetInt(json, "max", 50);
            spinsClaimed = JsonUtils.GetInt(json, "cur", 0);

            // The uid 0 entry exists only when the key "free" is present, and it can be claimed
            // only when that value is 1: {"free":0} gives an entry that cannot be claimed, and no
            // "free" gives no entry.
            ParseFriendsData(
                JsonUtils.GetArray(json, "list"),
                json.Keys.Contains("free"),
                JsonUtils.GetInt(json, "free", 0) == 1);

            _chatMgr.CleanSomeMsgRecord();
            EventCenter.Invoke("UpdateNoticeNum", null);

            if (callBack != null)
                callBack(true);
        });
    }

    /// <summary>
    /// The uid 0 entry is written first, so a list item with uid 0 or no "uid" lands on key 0 and
    /// replaces it; duplicate uids keep the last item.
    /// </summary>
    void ParseFriendsData(JsonData[] datas, bool hasBoom, bool canClaimBoom = false)
    {
        if (hasBoom)
        {
            _friendsDict[0] = new MyFriendData(canClaimBoom);
        }
        for (int i = 0, len = datas.Length; i < len; i++)
        {
            _friendsDict[JsonUtils.GetInt(datas[i], "uid", 0)] = new MyFriendData(datas[i]);
        }
    }

    /// <summary>
    /// 加载邀请关系列表数据。
    /// </summary>
    public void LoadRelationData()
    {
        // Same re-entrancy guard as LoadSpinsData, but there is no callback to skip.
        if (isRequestingRelation)
            return;

        isRequestingRelation = true;
        HTTP.Submit("relation/get/", null, (json) =>//获取我的邀请
        {
            isRequestingRelation = false;

            // On failure the old invitation list and isRelationBack stay unchanged, and no event
            // fires.
            if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
                return;

            isRelationBack = true;
            _relationsList.Clear();
            foreach (var item in JsonUtils.GetArray(json, "data"))
            {
                _relationsList.Add(new RelationData(item));
            }

            // The chat activity notice is on when any invitation is unanswered or the chat manager
            // reports new chat.
            EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "chat", "notice", relationNotManaged || MyChatMgr.instance.hasNewChat));
            EventCenter.Invoke("MyFriendNumUpdate", null);
        });
    }

    #endregion

    #region 协议 - 操作请求

    /// <summary>
    /// 处理好友列表发生改变的情况。
    /// </summary>
    /// <param name="obj"></param>
    void OnFriendListChange(object obj)
    {
        // The payload must be JsonData or the cast throws. "add" reloads invitations, "agree"
        // reloads the whole friend list, "del" removes locally without a request, and other
        // actions are ignored.
        var json = (JsonData)obj;
        switch (JsonUtils.GetString(json, "action", string.Empty))
        {
            case "add":
                //关系数据列表有变化
                LoadRelationData();
                break;

            case "agree":
                LoadSpinsData();
                break;

            case "del":
                // A missing uid reads as 0, which removes the uid 0 entry when it exists.
                var uid = JsonUtils.GetInt(json, "uid", 0);
                if (HasFriend(uid))
                {
                    _friendsDict.Remove(uid);
                    _chatMgr.CleanSomeMsgRecord();
                }
                break;
        }
    }

    /// <summary>
    /// 加指定uid好友。如果callBack返回1表示已经是好友。
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="type"></param>
    /// <param name="callBack"></param>
    public void Add(int uid, FriendType type, Action<int> callBack)
    {
        #region 特殊情况判断

        // The order of checks decides the code: self gives int.MinValue with no tip, an existing
        // friend gives 1, and uid <= 0 shows a tip and gives int.MinValue. Because of this order,
        // uid 0 gives 1 when the uid 0 entry exists.
        if (uid == Global.userData.uid)
        {
            callBack(int.MinValue);
            return;
        }

        if (instance.HasFriend(uid))
        {
            callBack(1);
            return;
        }

        if (uid <= 0)
        {
            TopTip.Show(Language.GetText("UI.MyFriends.addEmpty"));
            callBack(int.MinValue);
            return;
        }

        #endregion

        var form = new WWWForm();
        form.AddField("fuid", uid);
        // The source is the enum name lowercased, so FriendType.FBandTencent is sent as
        // "fbandtencent".
        form.AddField("src", type.ToString().ToLower());
        HTTP.Submit("relation/add/", form, (json) =>//添加
        {
            // The raw "ret" is passed through: 0 is success as elsewhere in this class, and a
            // missing field gives int.MinValue.
            callBack(JsonUtils.GetInt(json, "ret", int.MinValue));
        });
    }

    /// <summary>
    /// 接受邀请。
    /// </summary>
    /// <param name="uid"></param>
    public void Accept(int uid, Action<bool> callBack)
    {
        var form = new WWWForm();
        form.AddField("fuid", uid);
        HTTP.Submit("relation/agree/", form, (json) =>//接受邀请
        {
            // On failure the invitation list is left as it was.
            if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
            {
                callBack(false);
                return;
            }

            //关系数据列表有变化
            foreach (var item in _relationsList)
            {
                if (item.uid == uid)
                    item.status = RelationData.inviteStatus.pass;
            }

            // The new friend only appears after this reload finishes, which is after
            // callBack(true) has already run.
            LoadSpinsData();
            callBack(true);

            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "addFriend", "record", 1));
        });
    }

    /// <summary>
    /// 忽略全部关系列表中的好友请求。
    /// </summary>
    public void IgnoreAll(Action<bool> callBack)
    {
        // Only unanswered uids are sent, joined with commas: pending 12 and 34 give "12,34". With
        // none, the callback gets false and no request is made.
        var uidList = new List<string>();
        foreach (var item in _relationsList)
        {
            if (item.status == RelationData.inviteStatus.getApply)
                uidList.Add(item.uid.ToString());
        }
        if (uidList.Count <= 0)
        {
            callBack(false);
            return;
        }

        var form = new WWWForm();
        form.AddField("fuid", string.Join(",", uidList.ToArray()));
        HTTP.Submit("relation/reject/", form, (json) =>//拒绝邀请
        {
            if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
            {
                callBack(false);
                return;
            }

            // Walks backward so RemoveAt does not shift entries not yet visited; it removes
            // whatever is still in getApply when the response arrives.
            for (int counter = _relationsList.Count - 1; counter >= 0; counter--)
            {
                if (_relationsList[counter].status == RelationData.inviteStatus.getApply)
                    _relationsList.RemoveAt(counter);
            }

            callBack(true);
        });
    }

    /// <summary>
    /// 删除指定uid的好友。
    /// </summary>
    /// <param name="uid"></param>
    public void DeleteFriend(int uid, Action<bool> callBack)
    {
        // Unknown uids and platform friends (FBandTencent) are refused without a request.
        if (!HasFriend(uid) || _friendsDict[uid].friendType == FriendType.FBandTencent)
        {
            callBack(false);
            return;
        }

        var form = new WWWForm();
        form.AddField("fuid", uid);
        HTTP.Submit("relation/del/", form, (json) =>//删
        {
            if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
            {
                callBack(false);
                return;
            }

            // The friend and its chat record are removed locally before the callback, then
            // UpdateFriend fires.
            _friendsDict.Remove(uid);
            _chatMgr.RemoveChatRecord(uid);
            callBack(true);
            EventCenter.Invoke("UpdateFriend", null);
        });
    }

    /// <summary>
    /// 领取一个免费旋转。
    /// </summary>
    /// <param name="uid"></param>
    public void Claim1Spin(int uid, Action<bool> callBack)
    {
        // The daily limit is checked locally. spinsHaveClaimed is only incremented, here and in
        // OnClaimAllRequestSucc, and LoadSpinsData does not reset it.
        if (instance.spinsHaveClaimed >= instance.spinsClaimLimit)
        {
            TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.GetLimit"), instance.spinsClaimLimit));
            callBack(false);
            return;
        }

        var form = new WWWForm();
        form.AddField("puid", uid);
        HTTP.Submit("userfriend/get/", form, (json) =>
        {
            if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
            {
                callBack(false);
                return;
            }

            spinsHaveClaimed++;
            GetFriendByUID(uid).Claim();
            // The energy value comes from "tili", falling back to the current
            // Global.wheelData.energy when the field is missing.
            EventCenter.Invoke("AddEnergy", Utils.Hash("energy", JsonUtils.GetInt(json, "tili", Global.wheelData.energy)));

            EventCenter.Invoke("MyFriendDataChange", Utils.Hash("uid", uid, "claim", true));
            callBack(true);
        });
    }

    /// <summary>
    /// 发送一个免费旋转。
    /// </summary>
    /// <param name="uid"></param>
    public void Send1Spin(int uid, Action<bool> callBack)
    {
        if (!HasFriend(uid))
        {
            callBack(false);
            return;
        }
        // Stored in fields because the platform path finishes later through OnSendSpins2FB or
        // OnSendSpins2Tencent, which then call RequestSend1Spin with the same uid and callback.
        _send1SpinUID = uid;
        send1SpinCallBack = callBack;
        if (_friendsDict[uid].friendType == FriendType.FBandTencent)
        {
            Send2Platform();
            return;
        }
        RequestSend1Spin();
    }

    /// <summary>
    /// Reads _send1SpinUID both when building the form and in the response, so it relies on the
    /// field being unchanged in between.
    /// </summary>
    void RequestSend1Spin()
    {
        var form = new WWWForm();
        form.AddField("puid", _send1SpinUID);
        HTTP.Submit("userfriend/send/", form, (json) =>
        {
            if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
            {
                send1SpinCallBack(false);
                return;
            }

            GetFriendByUID(_send1SpinUID).Send();
            TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.SendSucc")));
            EventCenter.Invoke("MyFriendDataChange", Utils.Hash("uid", _send1SpinUID, "send", true));
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "friend_gift", "record", 1));
            send1SpinCallBack(true);
        });
    }

    void Send2Platform()
    {
        // A friend with no platform ID fails at once without a request.
        var id = _friendsDict[_send1SpinUID].platformID;
        if (string.IsNullOrEmpty(id))
        {
            send1SpinCallBack(false);
            return;
        }
        if (Global.platform == Platform.Tencent)
        {
            var openIdList = new List<string>();
            openIdList.Add(id);
            // On Tencent the server request is made right after the send-heart UI is opened,
            // without waiting for the user's choice.
            OnSendSpins2Tencent(true);
            UIQuietMessage.ShowSendHeart(null, openIdList, null);
        }
        else
        {
            // On Facebook the server request waits for the request dialog's result.
            FacebookDelegate.AppRequest(FBRequestType.SendSpins, new[] { id }, OnSendSpins2FB);
        }
    }

    void OnQuietMessageCallBack(bool isSure)
    {
        var id = _friendsDict[_send1SpinUID].platformID;
        if (isSure)
        {
            FriendsController.GetInstance().TencentFriend.SendHeartToFriend(id, null);
        }
    }

    void OnSendSpins2Tencent(bool isSucc)
    {
        if (isSucc)
            RequestSend1Spin();
        else
            send1SpinCallBack(false);
    }

    void OnSendSpins2FB(string result, IEnumerable<string> to, string requestId)
    {
        // Any non-empty result counts as success; the recipients and the request id are ignored.
        if (!string.IsNullOrEmpty(result))
            RequestSend1Spin();
        else
            send1SpinCallBack(false);
    }

    #endregion

    #region 协议 - 领取都和赠送

    /// <summary>
    /// 一次性赠送全部免费旋转、一次性领取所有可领免费旋转，FB赠送要两次调起窗口，一次确认发送，一次选定好友发送。
    /// </summary>
    /// <param name="statusChanged">回调。有没有好友列表数据发送了变化</param>
    public void HandleAll(Action<bool> statusChanged)
    {
        // One handler instance is reused, so each call resets its state, and overlapping calls
        // share it.
        allSpinsHandler.HandleAll(statusChanged);
    }

    /// <summary>
    /// 一次性赠送、领取全部免费旋转的处理类。
    /// </summary>
    private class AllSpinsHandler
    {
        /// <summary>
        /// 好友数据有没有发生变化。
        /// </summary>
        private bool _hasChanged;

        /// <summary>
        /// 全部处理完成后的回调。
        /// </summary>
        private Action<bool> onSpinsChanged;

        /// <summary>
        /// 平台好友：平台ID -> uid。
        /// </summary>
        private Dictionary<string, string> _platform = new Dictionary<string, string>();

        /// <summary>
        /// 要向服务器提交的好友uid。
        /// </summary>
        private List<string> _uidList = new List<string>();

        /// <summary>
        /// 等待确认发送的平台ID。
        /// </summary>
        private List<string> idsTempList = new List<string>();

        /// <summary>
        /// Resets the shared state, then either goes straight to claiming (nothing to send) or
        /// sends first. The limit and full-energy tips run only after sending has finished, and
        /// each branch reports _hasChanged through callBack.
        /// </summary>
        public void HandleAll(Action<bool> callBack)
        {
            _hasChanged = false;
            onSpinsChanged = callBack;
            _platform.Clear();
            _uidList.Clear();

            if (!MyFriendsMgr.instance.spinCanSend)
            {
                ClaimAll();
                return;
            }

            SendAll(() =>
            {
                var mgr = MyFriendsMgr.instance;
                if (mgr.spinsHaveClaimed >= mgr.spinsClaimLimit)
                {
                    TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.GetLimit"), mgr.spinsClaimLimit));
                    callBack(_hasChanged);
                }
                else if (Global.wheelData.energyFull)
                {
                    TopTip.Show(Language.GetText("UI.FreeSpins.Max"));
                    callBack(_hasChanged);
                }
                else
                {
                    ClaimAll();
                }
            });
        }

        /// <summary>
        /// 向所有可赠送的好友赠送免费旋转。
        /// </summary>
        private void SendAll(Action callBack)
        {
            // Platform friends are keyed by platformID, so duplicate IDs keep the last uid; other
            // friends go straight into the server list.
            foreach (var friend in MyFriendsMgr.instance.GetAllFriends())
            {
                if (!friend.canSend)
                    continue;

                if (friend.friendType == FriendType.FBandTencent)
                    _platform[friend.platformID] = friend.uid.ToString();
                else
                    _uidList.Add(friend.uid.ToString());
            }

            if (_platform.Count <= 0 && _uidList.Count <= 0)
            {
                TopTip.Show(Language.GetText("UI.FreeSpins.CanNotSend"));
                callBack();
                return;
            }

            // The batching runs as a coroutine on the manager, because this nested class is not a
            // MonoBehaviour; the server submit follows it.
            if (_platform.Count > 0)
            {
                MyFriendsMgr.instance.StartCoroutine(SendPlatform(new List<string>(_platform.Keys), () => RequestSendSpins(callBack)));
                return;
            }

            RequestSendSpins(callBack);
        }

        /// <summary>
        /// 分批（每批最多50个）通过平台发送。
        /// </summary>
        private IEnumerator SendPlatform(List<string> platformIDsList, Action callBack)
        {
            // Batches of at most 50: 120 IDs go out as 50, 50 and 20. Tencent batches go out back
            // to back, while each Facebook batch waits in WaitWhile until SendFB's callback clears
            // wait.
            bool wait = false;
            while (platformIDsList.Count > 0)
            {
                int count = Mathf.Min(50, platformIDsList.Count);
                if (Global.platform == Platform.Tencent)
                {
                    SendTencent(platformIDsList.GetRange(0, count));
                    platformIDsList.RemoveRange(0, count);
                }
                else
                {
                    wait = true;
                    SendFB(platformIDsList.GetRange(0, count), () => wait = false);
                    yield return new WaitWhile(() => wait);
                    platformIDsList.RemoveRange(0, count);
                }
            }

            // On Tencent every platform uid is submitted to the server whatever the user did; on
            // Facebook only the uids added in SendFB are.
            if (Global.platform == Platform.Tencent)
                _uidList.AddRange(_platform.Values);

            callBack();
        }

        private void SendTencent(List<string> ids)
        {
            // The loop does not wait between Tencent batches, so idsTempList ends up holding the
            // last batch.
            idsTempList = ids;
            UIQuietMessage.ShowSendHeart(null, ids, null);
            _hasChanged = true;
        }

        private void OnQuietMessageCallBack1(bool isSure)
        {
            if (isSure)
            {
                FriendsController.GetInstance().TencentFriend.SendHeartToFriendList(idsTempList, null);
            }
        }

        private void SendFB(List<string> ids, Action callBack)
        {
            FacebookDelegate.AppRequest(FBRequestType.SendSpins, ids, (result, to, requestId) =>
            {
                // A cancelled or failed dialog adds no uids, but the batch is still removed and
                // the loop moves on.
                if (string.IsNullOrEmpty(result) || to == null)
                {
                    callBack();
                    return;
                }

                var toList = new List<string>(to);
                // Recipients not found in _platform are only logged.
                foreach (var id in toList)
                {
                    string uid;
                    if (!_platform.TryGetValue(id, out uid))
                    {
                        string msg = "Unkown platformId:" + id;
                        msg += "  platform Keys:" + string.Join(",", new List<string>(_platform.Keys).ToArray());
                        msg += "  ids: " + string.Join(",", ids.ToArray());
                        msg += "  to: " + string.Join(",", toList.ToArray());
                        msg += "  result: " + result;
                        Debug.LogError(msg);
                    }
                }

                // Uids are added for the whole requested batch, not just the recipients in "to".
                foreach (var id in ids)
                {
                    string uid;
                    if (_platform.TryGetValue(id, out uid))
                        _uidList.Add(uid);
                }

                callBack();
            });
        }

        /// <summary>
        /// 向服务器提交赠送。
        /// </summary>
        private void RequestSendSpins(Action callBack)
        {
            // With nothing to submit, for example when every Facebook dialog was cancelled, the
            // callback runs without a request.
            if (_uidList.Count <= 0)
            {
                callBack();
                return;
            }

            var form = new WWWForm();
            form.AddField("puid", string.Join(",", _uidList.ToArray()));
            HTTP.Submit("userfriend/send/", form, (json) =>
            {
                if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
                {
                    TopTip.Show(Language.GetText("UI.FreeSpins.SendFail"));
                    callBack();
                    return;
                }

                // Parsing cannot fail here because the strings came from int.ToString; friends
                // gone since the list was read are skipped.
                foreach (var uid in _uidList)
                {
                    var friend = MyFriendsMgr.instance.GetFriendByUID(int.Parse(uid));
                    if (friend != null)
                    {
                        friend.Send();
                        _hasChanged = true;
                    }
                }

                TopTip.Show(Language.GetText("UI.FreeSpins.SendSucc"));
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "friend_gift", "record", int.MaxValue));
                callBack();
            });
        }

        /// <summary>
        /// 领取所有可领的免费旋转。
        /// </summary>
        private void ClaimAll()
        {
            // When reached from HandleAll's send branch, this repeats the full-energy check made
            // there.
            if (Global.wheelData.energyFull)
            {
                TopTip.Show(Language.GetText("UI.FreeSpins.Max"));
                onSpinsChanged(_hasChanged);
                return;
            }

            var friends = MyFriendsMgr.instance.GetAllFriends();
            // _uidList is shared with the send step, so it is cleared before it is refilled with
            // claimable uids.
            _uidList.Clear();
            foreach (var friend in friends)
            {
                if (friend.canClaim)
                    _uidList.Add(friend.uid.ToString());
            }

            if (_uidList.Count <= 0)
            {
                onSpinsChanged(_hasChanged);
                TopTip.Show(Language.GetText("UI.FreeSpins.NoClaim"));
                return;
            }

            var form = new WWWForm();
            form.AddField("puid", string.Join(",", _uidList.ToArray()));
            HTTP.Submit("userfriend/get/", form, (json) =>
            {
                if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
                {
                    // On failure the network tip is shown and the result so far is reported.
                    NetUtils.BadNetwork();
                    onSpinsChanged(_hasChanged);
                    return;
                }

                OnClaimAllRequestSucc(json);
            });
        }

        private void OnClaimAllRequestSucc(JsonData json)
        {
            // "succ" is a comma list of the uids that were granted; when it is empty, only the
            // current change flag is reported.
            string succ = JsonUtils.GetString(json, "succ", string.Empty);
            if (string.IsNullOrEmpty(succ))
            {
                onSpinsChanged(_hasChanged);
                return;
            }

            string[] uids = succ.Split(',');
            int claimed = 0;
            foreach (var uid in uids)
            {
                // Each entry is parsed and claimed on its own, so a bad entry or an unknown uid is
                // logged and not counted: "12,x" gives claimed 1, while the tip still shows
                // uids.Length, which is 2.
                try
                {
                    MyFriendsMgr.instance.GetFriendByUID(int.Parse(uid)).Claim();
                    claimed++;
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }

            // Assigning the private setter works because a nested class can reach its enclosing
            // type's private members.
            MyFriendsMgr.instance.spinsHaveClaimed += claimed;
            _hasChanged = _hasChanged || claimed > 0;
            TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.ClaimSucc"), uids.Length));
            // Here a missing "tili" gives 0, unlike Claim1Spin, which falls back to the current
            // energy.
            EventCenter.Invoke("AddEnergy", Utils.Hash("energy", JsonUtils.GetInt(json, "tili", 0)));
            onSpinsChanged(_hasChanged);
        }
    }

    #endregion

    #region 无区别消息赠送处理

    /// <summary>
    /// 向腾讯平台所有好友发送消息。
    /// </summary>
    public void WantedSendQuietMessage()
    {
        if (isSpinsBack)
        {
            var qt = new TencentQuite("WantedSend", "wanted");
            qt.SendAllQuiteMsg();
        }
        else
        {
            // got sends only on a successful load; if a load is already pending, the guard returns
            // and got never runs.
            LoadSpinsData(got);
        }
    }

    class TencentQuite
    {
        private String _msgScene;
        private String _msgType;
        public TencentQuite(string msgScene, string msgType)
        {
            _msgScene = msgScene;
            _msgType = msgType;
        }

        private Dictionary<string, int> _platform = new Dictionary<string, int>();

        public void SendAllQuiteMsg()
        {
            // Does nothing off the Tencent platform.
            if (Global.platform != Platform.Tencent)
                return;
            List<MyFriendData> allmyfriend = MyFriendsMgr.instance.GetAllFriends();
            // Both the list and the count come from the same dictionary one after the other, so
            // the bound matches the list length.
            for (int i = 0, len = MyFriendsMgr.instance.friendsCount; i < len; i++)
            {
                if (allmyfriend[i].friendType == FriendType.FBandTencent)
                {
                    // Keyed by platformID, so duplicate IDs collapse to one message.
                    _platform[allmyfriend[i].platformID] = allmyfriend[i].uid;
                }
            }
            SendQuiteMsg(new List<string>(_platform.Keys));
        }

        List<string> opendIdList;
        private void SendQuiteMsg(List<string> ids)
        {
            // No platform friends means nothing is sent.
            if (ids == null || ids.Count <= 0)
            {
                return;
            }
            opendIdList = ids;
            FriendsController.GetInstance().TencentFriend.SendQuietMessage(_msgScene, opendIdList, _msgType, null);
        }
    }
    static void got(bool succ)
    {
        if (succ)
        {
            var qt = new TencentQuite("WantedSend", "wanted");
            qt.SendAllQuiteMsg();
        }
    }

    #endregion
}
