/*
 * Holds the player's union state in a singleton that is built on first use. It owns helper objects
 * for data, logs, tasks, red dots, system messages and island visits, and it reacts to EventCenter
 * events and server pushes. Loading runs as a chain of requests: SetUnionAllInfo asks for union
 * info, UpdateUnionInfoData stores it and asks for members, and UpdataUnionInfoMemberData sets the
 * player's own role, fires the stored callback and, with edit rights, fetches the message list.
 * Quitting clears the union state, and logout drops the instance so the next Instance read builds
 * a fresh one with new listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XLua;

public class UnionManager
{

    /// <summary>
    /// Created on the first read of Instance and set back to null by OnLogout, so each login
    /// session gets a new manager with its own helper objects.
    /// </summary>
    private static UnionManager _instance;
    /// <summary>
    /// 公会数据类
    /// </summary>
    public UnionData UnionData;

    /// <summary>
    /// 公会操作日志
    /// </summary>
    public UnionLog UnionLog;

    /// <summary>
    /// 公会请求错误
    /// </summary>
    public UnionRequestError UnionRequestError;

    /// <summary>
    /// 公会任务
    /// </summary>
    public UnionTaskData UnionTaskData;

    /// <summary>
    /// 公会红点
    /// </summary>
    public UnionRedController RedController;

    /// <summary>
    /// 公会系统信息
    /// </summary>
    public UnionSystemMessage SystemMessage;

    /// <summary>
    /// 公会工具
    /// </summary>
    public UnionUtils Utils;

    /// <summary>
    /// 去岛上
    /// </summary>
    public UnionLookIsland LookIsland;

    /// <summary>
    /// 公会操作多选管理
    /// </summary>
    public UnionHandleController HandleController;

    /// <summary>
    /// 昨日领取的加餐数
    /// </summary>
    public int YesterDayMaxDinner = 0;

    /// <summary>
    /// Raw union id used while UnionData holds no union of its own. The UnionId getter prefers the
    /// id inside the loaded union data when there is one.
    /// </summary>
    private int _unionId;

    /// <summary>
    /// 领取昨天奖励
    /// </summary>
    public int _GetBackRewardNum=0;

    //加餐奖励
    public int RewardDnLevel = 0;
    /// <summary>
    /// Both levels are taken from each yesterday-reward reply. While RewardLevel is below
    /// RewardDnLevel, CanGetDinnerReward is true and RewardcallBack sends another claim.
    /// </summary>
    public int RewardLevel = 0;

    //答题活动通知时间
    public int RecordTime;

    public static UnionManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new UnionManager();
            return _instance;
        }
    }

    private UnionManager()
    {
        // InitData must run before AddListener because handlers such as OnNewMsg, OnQuitUnion and
        // OnNewDaysUpdateData use RedController and UnionData. WeekOfYear is computed only here,
        // so it keeps the week in which this instance was built.
        ApplyUnionApproveType = UnionApproveType.NeedApprove;
        InitData();
        AddListener();
        WeekOfYear = GetWeekOfYear();
    }

    /// <summary>
    /// Stored by SetUnionAllInfo and called with true once member data has arrived. It is not
    /// cleared after the call, and the next SetUnionAllInfo replaces it.
    /// </summary>
    private UnityAction<Boolean> _setInfoCallBack;

    /// <summary>
    /// 是否有公会
    /// </summary>
    public bool IsHaveUnion
    {
        get
        {
            // Zero means no union. SetUnionQuitData sets _unionId to 0 and clears the loaded union
            // data, so UnionId then reads 0.
            return UnionId != 0;
        }
    }

    /// <summary>
    /// 是否可以领取昨日加餐
    /// </summary>
    public bool CanGetDinnerReward
    {
        get {
            // With RewardDnLevel 3 and RewardLevel 1 this is true; it becomes false once a reply
            // reports a level of 3 or more.
            return RewardLevel < RewardDnLevel;
        }
    }

    public bool ShowHandleTips
    {
        get
        {
            return UnionData.GetMemberType() == UnionMemberType.Deputy || UnionData.GetMemberType() == UnionMemberType.Elder;
        }
    }

    public bool busy
    {
        get
        {
            // True while any global block is active: the global lock, a focusing camera, a playing
            // wheel or an active bet guide.
            return Global.locked || (Global.camera != null && Global.camera.focusing) || Wheel.playing || BetGuide.inGuide;
        }
    }

    /**
		 * 公会功能是否解锁
		 * */

    public bool IsUnLock { get { return MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("family", false); } }

    /**
		 * 是否加入了公会
		 * */

    public bool IsJoinUnion { get { return IsHaveUnion && IsUnLock; } }

    /**
		 * 是否可以查看群留言(申请留言)
		 * */

    public bool IsCanCheckUnionMessage
    {
        get
        {
            // Every role other than Member may read applicants' messages.
            return (UnionData.GetMemberType() != UnionMemberType.Member);
        }
    }

    /**
		 * 是否可以退出公会
		 * */

    public bool IsCanQuitUnion { get { return IsHaveUnion; } }

    /**
		 * 是否可以管理公会
		 * */

    public bool IsCanSettingUnion { get { return (UnionData.GetMemberType() == UnionMemberType.Chief || UnionData.GetMemberType() == UnionMemberType.Deputy) && IsHaveUnion; } }

    /**
		 * 公会面板是否已经打开
		 * */

    public bool IsUnionPanel { get { return UnionUIManager.GetInstance().IsExist(UnionUIName.NonUnionPanel) || UnionUIManager.GetInstance().IsExist(UnionUIName.UnionPanel); } }

    /// <summary>
    /// 公会ID
    /// </summary>
    public int UnionId
    {
        set
        {
            _unionId = value;
        }
        get
        {
            // With no loaded union, for example right after OnJoinUnion and before the info reply
            // arrives, this returns the raw _unionId.
            return UnionData.GetMyUnionData() == null ? _unionId : UnionData.GetMyUnionData().UnionId;
        }
    }

    public bool _IsHistoryChat;

    private bool backReward;
    private void SetYesterDayMaxDinner(int maxDinner, ref bool canReward)
    {
        // The utility receives one more than the given count, and its result comes back through
        // canReward.
        UnionSelectRewardUtils.GetInstance().SetCanReward(maxDinner + 1, ref canReward);
    }

    public UnionApproveType ApplyUnionApproveType;

    private bool isGetRewardFlag;
    private bool _canReward;

    public bool CanGetBackReward
    {
        get
        {
            // UserPrefs is read only on the first access. After that, the cached backReward is
            // returned until the setter changes it or a new instance is built.
            if (!isGetRewardFlag)
            {
                String time = UserPrefs.GetString("UnionBackReward", string.Empty);
                // The stored value is a yyyy-MM-dd string. If it equals today's date, the reward
                // was already marked as taken today.
                if (time.Equals(DateTime.Now.ToString("yyyy-MM-dd")))
                {
                    backReward = false;
                }
                else
                {
                    backReward = true;
                }
                isGetRewardFlag = true;
            }
            return backReward;
        }
        set
        {
            // Setting false writes today's date, so a later instance also reads false for the rest
            // of the day. Setting true changes only the cached value and leaves the stored date in
            // place.
            backReward = value;
            if (!backReward)
            {
                UserPrefs.SetString("UnionBackReward", DateTime.Now.ToString("yyyy-MM-dd"));
            }
        }
    }


    public bool CanReward { get { return _canReward; } }
    public void SetCanReward(bool isCan,bool isSend=true)
    {
        _canReward = isCan;
        // The task-reward red dot always follows the flag. The "UnionCanReward" event is fired
        // only when isSend is true, and SetDinnerData passes false.
        Instance.RedController.AddRed(UnionRedType.TaskReward, _canReward);
        if (isSend)
        {
            EventCenter.Invoke("UnionCanReward", _canReward);
        }
    }

    private string khe;
    public string WeekOfYear
    {
        get { return khe; }
        private set { khe = value; }
    }

    /// <summary>
    /// DayOfWeek counts Sunday as 0, so if the year starts on a Wednesday (3), firstWeekEndDay is
    /// 4. Day 10 gives ceil(6/7.0)+1 = 2, and days 1 to 4 give week 1. A year that starts on a
    /// Sunday has a full first week of 7 days. The result is formatted as "year/week".
    /// </summary>
    private string GetWeekOfYear()
    {
        //计算今年第一周多于1天部分的天数（去除不足一周的天数，除去过年后还剩下的天数）
        int firstWeekEndDay = 7 - Convert.ToInt32(DateTime.Parse(DateTime.Today.Year + "-1-1").DayOfWeek);

        //今天是今年的第几天
        int weekOfYear = DateTime.Today.DayOfYear;

        //完整周数
        var weekSpan = Convert.ToInt32(Math.Ceiling((weekOfYear - firstWeekEndDay) / 7.0)) + 1;
        return string.Format("{0}/{1}", DateTime.Today.Year, weekSpan);
    }

    /// <summary>
    /// 设置第一次请求Panel信息
    /// </summary>
    private void UpdataUnionInfoMemberData(JsonData json)
    {
        // The role lookup needs GetMyUnionData() to be set. UpdateUnionInfoData does this before
        // it requests member info.
        UpdateUnionData(json);

        if (_setInfoCallBack != null)
            _setInfoCallBack(true);

        //有留言权限
        if (UnionData.IsCanModify())
            UnionRequest.UnionMessageRequest(UnionId, UnionMessageCallBack);
    }

    public void UpdateUnionData(JsonData json)
    {
        // Scans the stored member list for the logged-in uid and copies that member's role. If the
        // uid is not found, the previous role stays.
        List<UnionMemberData> list = UnionData.GetMyUnionData().GetMemberData();
        for (int i = 0; i < list.Count; i++)
        {
            UnionMemberData memberData = list[i];
            if (Global.userData.uid == memberData.Uid)
            {
                UnionData.SetMemberType(memberData.GetMemberType());
                break;
            }
        }
    }

    private void UnionMessageCallBack(object obj)
    {
        // isFirst is true because this request is part of the initial panel load.
        Instance.GetUnionMessage((JsonData)obj, true);
    }

    private void UpdateUnionInfoData(JsonData json)
    {
        JsonData data = JsonUtils.GetJson(json, "data");
        Instance.SetMyUninInfoData(data);
        // Member info is requested only after the union info has been stored, because
        // UpdateUnionData reads the member list from that stored data.
        UnionRequest.GetUnionMemberInfoRequest(UnionId, UpdataUnionInfoMemberData);
    }

    private void AddListener()
    {
        // Each handler added here is removed with the same method in RemoveListener. The two lists
        // must stay in step, or a dropped instance keeps receiving events after logout.
        EventCenter.AddListener("Logout", OnLogout);
        EventCenter.AddListener("MyFriendNewMsg", OnNewMsg);
        EventCenter.AddListener("UnionShowGetFoodReward", OnShowGetFoodReward);
        EventCenter.AddListener("FriendIslandDataBack", FindIsland);
        EventCenter.AddListener("NewDays", OnNewDaysUpdateData);

        EventCenter.AddListener("UnionQuit", OnQuitUnion);
        EventCenter.AddListener("UnionJoin", OnJoinUnion);
        EventCenter.AddListener("JoinRoomSucce", OnJoinUnionChatSucce);
        EventCenter.AddListener("PositionChangeSelf", OnMyPositionChange);

        EventCenter.AddListener("UnionMemberJoin", OnMemberCountChangeAdd);
        EventCenter.AddListener("UnionMemberExit", OnMemberCountChangeDel);
    }

    private void RemoveListener()
    {
        EventCenter.RemoveListener("Logout", OnLogout);
        EventCenter.RemoveListener("MyFriendNewMsg", OnNewMsg);
        EventCenter.RemoveListener("UnionShowGetFoodReward", OnShowGetFoodReward);
        EventCenter.RemoveListener("FriendIslandDataBack", FindIsland);
        EventCenter.RemoveListener("NewDays", OnNewDaysUpdateData);

        EventCenter.RemoveListener("UnionQuit", OnQuitUnion);
        EventCenter.RemoveListener("UnionJoin", OnJoinUnion);
        EventCenter.RemoveListener("JoinRoomSucce", OnJoinUnionChatSucce);
        EventCenter.RemoveListener("PositionChangeSelf", OnMyPositionChange);

        EventCenter.RemoveListener("UnionMemberJoin", OnMemberCountChangeAdd);
        EventCenter.RemoveListener("UnionMemberExit", OnMemberCountChangeDel);
    }

    private void OnNewDaysUpdateData(object obj)
    {
        if (RedController != null)
            RedController.NewDays();
        // Reopens the union feature on a new day once the countdown set by SetUnionOpenData has
        // run out.
        if (!UnionDefine.IsUnionOpen && UnionDefine.StartTime.RemainTime <= 0)
            UnionDefine.IsUnionOpen = true;
    }

    private void FindIsland(object obj)
    {
        if (RedController != null)
            RedController.FindIsland();
    }

    private void OnShowGetFoodReward(object obj)
    {
        SystemMessage.TaskFoodMessage();
    }

    private void OnNewMsg(object obj)
    {
        Hashtable message = (Hashtable)obj;
        // A union chat red dot is added only when the union room id matches the current union, the
        // message is flagged as union, and the player is not already in union chat.
        if (MyChatMgr.instance.GetRoomId(MyChatMgr.RoomType.union).Equals(UnionId.ToString()) && message.ContainsKey("union") && (bool)message["union"] && !MyChatMgr.instance.isUnionChating)
        {
            RedController.AddRed(UnionRedType.UnionChat, true);
        }
    }

    private void OnLogout(object obj)
    {
        // Listeners are removed before the instance is dropped, so this object stops reacting to
        // events.
        RemoveListener();
        _instance = null;
    }

    private void InitData()
    {
        UnionData = new UnionData();
        UnionLog = new UnionLog();
        Utils = new UnionUtils();
        LookIsland = new UnionLookIsland();
        UnionTaskData = new UnionTaskData();

        SystemMessage = new UnionSystemMessage();
        RedController = new UnionRedController();
        UnionRequestError = new UnionRequestError();
        HandleController = new UnionHandleController();
    }
    /// <summary>
    /// 设置公会开放信息
    /// </summary>
    public void SetUnionOpenData(JsonData json)
    {
        JsonData data = JsonUtils.GetJson(json, "family");
        if (data == null) { return; }
        int startTime = JsonUtils.GetInt(data, "startTime", 0);
        // A startTime of 0 or less, or a missing "family" block, leaves the current open state as
        // it is.
        if (startTime > 0)
        {
            UnionDefine.IsUnionOpen = false;
            UnionDefine.StartTime = new DataCDTime() { RemainTime = startTime };
        }
    }

    public void SetDiamaond(int diamond)
    {
        Global.userData.Diamond.Value = diamond;
    }
    public void SetMyUninInfoData(JsonData json)
    {
        UnionData.SetMyUnionDataByJson(json);
    }
    public List<UnionInfoData> GetNonUnionList(JsonData json)
    {
        return UnionData.GetNonUnionList(json);
    }

    public List<UnionMemberData> GetUnionMessage(JsonData json, bool isFirst = false)
    {
        return UnionData.GetUnionMessage(json, isFirst);
    }

    private void OnJoinUnion(object obj)
    {
        // The event payload must be a boxed int union id. The chat join and data load both use it.
        _unionId = (int)obj;
        JoinUnionChatRoom();
        SetUnionAllInfo(_unionId, null);
    }

    private void ClearUnionChat()
    {
        MyChatMgr.instance.ClearRoomChatMessage(MyChatMgr.RoomType.union);
    }
    public void JoinUnionChatRoom()
    {
        // The chat room id is the union id as a decimal string. OnJoinUnionChatSucce compares
        // against this same form.
        if (_unionId > 0)
        {
            MyChatMgr.instance.JoinRoom(MyChatMgr.RoomType.union, _unionId+"");
        }
    }
    /// <summary>
    /// 获取数据
    /// </summary>
    public void SetUnionAllInfo(int unionid, UnityAction<bool> _infoCallBack = null)
    {
        _unionId = unionid;
        // With id 0 the method returns before storing the callback, so that callback is never
        // invoked.
        if (unionid == 0) { return; }
        _setInfoCallBack = _infoCallBack;
        UnionRequest.GetUnionInfoRequest(UnionId, UpdateUnionInfoData);
        GetUnionDefaultConfig();
    }
    public void GetUnionDefaultConfig()
    {
        UnionRequest.UnionDefaultConfigRequest(UpdateUnionDefaultConfig);
    }
    private void UpdateUnionDefaultConfig(JsonData json)
    {
        JsonData data = JsonUtils.GetJson(json, "data");
        UnionDefine.UnionCreateCost = JsonUtils.GetInt(data, "createCost", 0);
        UnionDefine.UnionMaxMemberNum = JsonUtils.GetInt(data, "maxMembers", 0);
        UnionDefine.UnionDeputiseLimit = JsonUtils.GetInt(data, "deputiseLimit", 0);
        int approveType = JsonUtils.GetInt(data, "defaultJoin", 0);
        // A defaultJoin of 0 maps to NeedApprove. Any other value is cast straight to
        // UnionApproveType.
        UnionDefine.UnionDefaultApprove = approveType == 0 ? UnionApproveType.NeedApprove : (UnionApproveType)approveType;
        UnionDefine.UnionDefaultNeedStar = JsonUtils.GetInt(data, "defaultNeedStar", 0);
        // When these keys are missing, the fire limits keep their current values instead of
        // dropping to 0.
        UnionDefine.DeptyFireNum = JsonUtils.GetInt(data, "deptyFireNum", UnionDefine.DeptyFireNum);
        UnionDefine.ElderFireNum = JsonUtils.GetInt(data, "elderFireNum", UnionDefine.ElderFireNum);
    }

    /**
     * 加入公会聊天 房间成功
     * */

    private void OnJoinUnionChatSucce(object obj)
    {
        UnionLog.Message(UnionLogType.UnionChat, "OnJoinUnionChatSucce obj:" + (string)obj);
        if (obj == null) { return; }
        UnionLog.Message(UnionLogType.UnionChat, "OnJoinUnionChatSucce _unionId:" + _unionId);
        if (_unionId == 0) { return; }
        UnionLog.Message(UnionLogType.UnionChat, "OnJoinUnionChatSucce roomId:" + (string)obj);
        // History is fetched only for the room of the current union, so joins to other rooms are
        // ignored.
        if (((string)obj) != _unionId.ToString()) { return; }
        UnionLog.Message(UnionLogType.UnionChat, "OnJoinUnionChatSucce GetUnionHistoryChat:");
        MyChatMgr.instance.GetUnionHistoryChat();
    }

    private void OnPromote(object obj)
    {

    }

    /// <summary>
    /// 退出公会
    /// </summary>
    private void OnQuitUnion(object obj)
    {
        // Union state is cleared for every quit event. Only a true payload also closes the union
        // UI, and null just clears.
        SetUnionQuitData();
        if (obj == null) { return; }
        if ((bool)obj)
            UnionUIManager.GetInstance().QuitUnion(null);
    }

    public void SetUnionQuitData()
    {
        //删除公会聊天数据
        MyChatMgr.instance.ClearRoomChatMessage(MyChatMgr.RoomType.union);
        // The rank list is removed while _unionId still holds the old id, so this call must come
        // before the id is reset.
        UnionData.RemoveRankList(_unionId);
        _unionId = 0;
        _IsHistoryChat = false;
        RedController.ResetData();
        // With the union data cleared and _unionId at 0, UnionId reads 0 and IsHaveUnion becomes
        // false.
        UnionData.SetMyUnionInfoData(null);
    }

    /**
		 * 新人加入公会
		 * */

    private void OnMemberCountChangeAdd(object obj)
    {
        if (UnionData == null) return;
        if (UnionData.GetMyUnionData() == null) { return; }
        // Counts change only when a union is loaded. Listeners of "UnionMemberCountchange" are
        // then told to refresh.
        UnionData.GetMyUnionData().AddCurrentMeberNum();
        EventCenter.Invoke("UnionMemberCountchange", null);
    }

    /**
		 * 退出公会
		 * */

    private void OnMemberCountChangeDel(object obj)
    {
        if (UnionData == null) return;
        if (UnionData.GetMyUnionData() == null) { return; }
        UnionData.GetMyUnionData().DelCurrentMeberNum();
        EventCenter.Invoke("UnionMemberCountchange", null);
    }

    /**
		 * 成员职位修改
		 * */

    private void OnMyPositionChange(object obj)
    {
        // The payload must be a boxed int holding the new role value.
        UnionMemberType type = (UnionMemberType)(int)obj;
        UnionData.SetMemberType(type);
    }

    public void OnLoadFinish()
    {
        // Releases the global lock that busy checks and hides the camera cloud, so Global.camera
        // must exist here.
        Global.locked = false;
        Global.camera.cloud.Hide();

    }

    public void WebSocketMessage(JsonData json)
    {
        String type = JsonUtils.GetString(json, "type", String.Empty);
        // "BegJoin" turns the applicant red dot on and "JoinEmpty" turns it off, but only for
        // roles other than Member.
        if (type.Equals("BegJoin"))
        {
            if (Instance.UnionData.GetMemberType() != UnionMemberType.Member)
                Instance.RedController.AddRed(UnionRedType.ApplyMessage, true);
        }
        else if (type.Equals("JoinEmpty"))
        {
            if (Instance.UnionData.GetMemberType() != UnionMemberType.Member)
                Instance.RedController.AddRed(UnionRedType.ApplyMessage, false);
        }
        else
        {
            // Every other type, including a missing one (empty string), is handled as a position
            // message.
            SystemMessage.PositionMessage(json);
        }
    }

    /// <summary>
    /// 加年糕 和 空投
    /// </summary>
    public void UnionFoodOnMessage(JsonData json)
    {
        // Pushes are ignored while the feature is closed, and the reward flag is not touched then.
        if (!UnionDefine.IsUnionOpen) { return; }
        //任务是否完成
        SetCanReward(JsonUtils.GetBool(json, "canReward", false));
        JsonData data = JsonUtils.GetJson(json, "reward");
        if (data == null) { return; }
        // The coroutine is started only when a "reward" block exists, and it receives the whole
        // message rather than just that block.
        CoroutineProxy.Start(ShowTaskFoodReward(json));
    }

    private IEnumerator ShowTaskFoodReward(JsonData json)
    {
        SystemMessage.AddFoodMessage(json);
        // The food message is added at once, and the coroutine then ends at the end of the frame.
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// 昨日加餐过后
    /// </summary>
    public void SetDinnerData()
    {
        // Recomputes the task flag from the cake progress without firing "UnionCanReward", though
        // the red dot still updates.
        Instance.SetCanReward(UnionData.IsFinishDanGao(), false);
    }

    public void GetBackReward()
    {
        UnionRequest.UnionGetYesterDayRewardRequest(Instance.UnionId, OnRewardCallBack);
    }

    private void OnRewardCallBack(JsonData json)
    {
        // The back-reward panel is closed before the reward display starts.
        if (UnionUIManager.GetInstance().IsExist(UnionUIName.UnionBackReward))
            UnionUIManager.GetInstance().Hide(UnionUIName.UnionBackReward, true);
        CoroutineProxy.Start(RewardcallBack(json));
    }
    private IEnumerator RewardcallBack(JsonData json)
    {
        // Counts the replies handled in this session, including the follow-up claims sent below.
        _GetBackRewardNum++;
        JsonData data = JsonUtils.GetJson(json, "data");
        // The levels are read from the top level of the reply, not from its "data" block, and
        // default to 0 when missing.
        RewardDnLevel = JsonUtils.GetInt(json, "dnLevel", 0);
        RewardLevel = JsonUtils.GetInt(json, "level", 0);
        if (data != null)
        { 
            yield return MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(data).Display().WaitForComplete();
        }

        JsonData must = JsonUtils.GetJson(json, "must");
        JsonData props = JsonUtils.GetJson(json, "props");

        if (props != null)
        {
            // Optional rewards are offered only when "props" is present, with "must" shown as the
            // fixed part. Choices go back through UnionSelectRewardRequest.
            yield return MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForIncrement(must).SetOptionalReward(props, UnionRequest.UnionSelectRewardRequest, true)
            .Display().WaitForComplete();
        }
        else
        {
            yield return null ;
        }

        //获取自己加餐信息
        if (CanGetDinnerReward)
        {
            // Claims again after both displays finish. The loop ends once a reply reports a level
            // at or above dnLevel.
            GetBackReward();
        }
       
       
    }

    /// <summary>
    /// 去公会(群)引导
    /// </summary>
    public void ActiveUnionGuide()
    {
        // Starts the union task guide through the shared guide manager.
        GuideMgr.Instance.ActiveGuide(GuideID.UnionTask);
    }
}
