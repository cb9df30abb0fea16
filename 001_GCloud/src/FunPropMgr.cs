/*
 * Keeps the client-side state of three fun props (Mercy, Police and the Protect umbrella) in step
 * with the server's funWay endpoints, and runs their use flows. On the "GameStart" event it
 * fetches every prop's details, with retries, into _funPropDict. It then reads the open flags and,
 * if Protect is open, loads the protect friend list in the background. Each request for using,
 * checking or asking for protection sends its response through SetupOpenStatus before acting on
 * it, so a prop the server has closed is reported as closed rather than as an error. Shared state
 * is the prop dictionary, protectFriendList, canAskForProtectToday and a timestamp that throttles
 * friend list refetches. Methods that index the dictionary directly need RequestData to have
 * succeeded first.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Collections;

public class FunPropMgr : MonoSingleton<FunPropMgr>
{
    /// <summary>
    /// JSON keys that pick each prop's section out of the detail response; the Mercy and Police
    /// keys are also sent as the "type" field when using those props.
    /// </summary>
    private readonly string PropKey_Mercy = "mercy";
    private readonly string PropKey_Police = "police";
    private readonly string PropKey_Protect = "umbrella";
    /// <summary>
    /// Entries exist only after a successful detail request; ClearDataAndStatus empties the
    /// dictionary again, and SetupOpenStatus only updates keys already present.
    /// </summary>
    private Dictionary<FunPropType, FunPropData> _funPropDict = new Dictionary<FunPropType, FunPropData>();

    /// <summary>
    /// Replaced as a whole on each successful umbrellaMsg fetch, and updated in place entry by
    /// entry through RefreshFriendProtectStatus.
    /// </summary>
    public List<ProtectPropFriendData> protectFriendList = new List<ProtectPropFriendData>();

    /// <summary>
    /// True when the server's "sosLimit" is 0; set from both the umbrellaMsg and sendSos responses.
    /// </summary>
    public bool canAskForProtectToday = false;
    /// <summary>
    /// Cache window for the friend list, in units of NewDays.LocalTimeStamp. With the last success
    /// at 1000, opening the list at 1200 (gap 200) reuses the cached list, while opening it at 1400
    /// (gap 400) refetches. A stored value of 0 always forces a refetch.
    /// </summary>
    private readonly int RequestProtectFriendListTimeGap = 300;
    private long _lastRequestProtectFriendListTimestamp;

    #region 开放状态
    /// <summary>
    /// Returns false when no prop data has been loaded, because the loop then has nothing to check.
    /// </summary>
    public bool IsAnyFunPropOpen
    {
        get
        {
            foreach (var item in _funPropDict.Values)
            {
                if (item.isOpen)
                {
                    return true;
                }
            }
            return false;
        }
    }
    #endregion

    /// <summary>
    /// Indexes the dictionary directly, so the type must already have been loaded by RequestData.
    /// </summary>
    public FunPropData GetFunPropData(FunPropType type)
    {
        return _funPropDict[type];
    }

    /// <summary>
    /// Clears state before subscribing, so a fresh instance starts with no props, an empty friend
    /// list and an expired friend list cache.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        ClearDataAndStatus();

        EventCenter.AddListener("GameStart", OnGameStart);
        EventCenter.AddListener("OnRefreshFriendList", OnRefreshFriendList);
    }

    private readonly int MaxRetryRequestDataTimes = 5;
    /// <summary>
    /// Makes up to MaxRetryRequestDataTimes attempts, waiting i+1 seconds after each failure, which
    /// gives waits of 1, 2, 3, 4 and 5 seconds (15 in all). If every attempt fails, the dictionary
    /// stays empty. On success, all three entries are rebuilt from their JSON sections before
    /// anything else reads them.
    /// </summary>
    private IEnumerator RequestData()
    {
        for (int i = 0; i < MaxRetryRequestDataTimes; i++)
        {
            var ws = HTTP.Submit("funWay/detail/", new WWWForm());
            yield return ws;

            var json = ws.GetJsonData();
            if (json != null && JsonUtils.GetRequestRet(json) == 0)
            {
                _funPropDict[FunPropType.Mercy] = new FunPropData_Mercy(JsonUtils.GetJson(json, PropKey_Mercy));
                _funPropDict[FunPropType.Police] = new FunPropData_Police(JsonUtils.GetJson(json, PropKey_Police));
                _funPropDict[FunPropType.Protect] = new FunPropData_Protect(JsonUtils.GetJson(json, PropKey_Protect));
                // Must follow the three assignments, because SetupOpenStatus walks the existing
                // dictionary entries and would apply no flags to an empty dictionary.
                SetupOpenStatus(json);
                if(IsFunPropOpen(FunPropType.Protect))
                {
                    // Passing false runs the fetch silently: no throttle check, no loading
                    // overlay, no error tips and no window.
                    StartCoroutine(RequestProtectPropFriendList(false));
                }
                break;
            }
            else
            {
                yield return new WaitForSeconds(i + 1);
            }
        }
    }

    public override void ClearDataAndStatus()
    {
        base.ClearDataAndStatus();

        _funPropDict.Clear();

        protectFriendList.Clear();

        canAskForProtectToday = false;
        // Setting the timestamp to zero makes the next list open refetch from the server.
        ResetRequestProtectFriendListTimestamp();
    }

    #region 事件监听
    private void OnGameStart(object args)
    {
        StartCoroutine(RequestData());
    }

    void OnRefreshFriendList(object args)
    {
        // Expires the friend list cache so the next opening of the protect list fetches fresh
        // data.
        ResetRequestProtectFriendListTimestamp();
    }

    private void ResetRequestProtectFriendListTimestamp()
    {
        _lastRequestProtectFriendListTimestamp = 0;
    }
    #endregion

    #region 开放

    /// <summary>
    /// 从字段fwActive解析各道具开放状态
    /// </summary>
    /// <param name="json"> fwActive是一个0、1组成的字符串，以'|'分割，字段eg:"1|1|0"，对应：没收道具 警察道具 雨伞，1表示开放，0表示未开放 </param>
    private void SetupOpenStatus(JsonData json)
    {
        if (json == null)
        {
            return;
        }
        if (!json.Keys.Contains("fwActive"))
        {
            return;
        }

        var isChanged = false;
        // Each prop reads its flag at the index given by its FunPropType value cast to int, so the
        // enum values have to match the order of the string. For example, "1|0|1" opens Mercy and
        // Protect and closes Police. "FunPropOpenChange" fires only when at least one flag
        // actually changed.
        var openFlags = JsonUtils.GetString(json, "fwActive", string.Empty).Split('|');
        foreach (var item in _funPropDict)
        {
            var isOpen = 1 == int.Parse(openFlags[(int)item.Key]);
            if (isOpen != item.Value.isOpen)
            {
                item.Value.isOpen = isOpen;
                isChanged = true;
            }
        }
        if (isChanged)
        {
            EventCenter.Invoke("FunPropOpenChange", null);
        }
    }

    /// <summary>
    /// 是否开放
    /// </summary>
    public bool IsFunPropOpen(FunPropType type, bool showTips = false)
    {
        // A type with no loaded entry counts as closed. The tip is shown only when the prop is
        // closed and the caller asked for it.
        var result = _funPropDict.ContainsKey(type) && _funPropDict[type].isOpen;
        if (!result)
        {
            if (showTips)
            {
                ShowFunPropNotOpenTips(type);
            }
        }
        return result;
    }

    public void ShowFunPropNotOpenTips(FunPropType type)
    {
        TopTip.Show(string.Format(Language.GetText("FunProp.Tips.ActivityClosed"), GetFunPropName(type)));
    }

    /// <summary>
    /// Returns an empty string for any type outside the three named cases.
    /// </summary>
    public string GetFunPropName(FunPropType type)
    {
        switch (type)
        {
            case FunPropType.Mercy:
                return Language.GetText("FunProp.Name.Mercy");
            case FunPropType.Police:
                return Language.GetText("FunProp.Name.Police");
            case FunPropType.Protect:
                return Language.GetText("FunProp.Name.Protect");
        }
        return string.Empty;
    }
    #endregion

    #region 使用道具

    /// <summary>
    /// For Protect, useParam must be a ProtectPropUseParam. The "as" cast turns anything else into
    /// null, and UseProtectProp then ends without a request or tip.
    /// </summary>
    public void UseProp(FunPropType type, FunPropUseParam useParam = null)
    {
        if (type == FunPropType.Protect)
        {
            StartCoroutine(UseProtectProp(useParam as ProtectPropUseParam));
        }
        else
        {
            //没收、警察，使用时动作属于自己
            StartCoroutine(UsePropToSelf(type));
        }
    }

    /// <summary>
    /// Wraps the request in the global loading overlay. On success it closes the use window with
    /// its close flag set to true and records the daily task that matches the prop.
    /// </summary>
    private IEnumerator UsePropToSelf(FunPropType type)
    {
        Global.loadingActive = true;
        var key = string.Empty;
        switch (type)
        {
            case FunPropType.Mercy:
                key = PropKey_Mercy;
                break;
            case FunPropType.Police:
                key = PropKey_Police;
                break;
        }
        var form = new WWWForm();
        form.AddField("type", key);
        var ws = HTTP.Submit("funWay/use/", form);
        yield return ws;

        Global.loadingActive = false;

        var json = ws.GetJsonData();
        // The callback runs only after OnUsePropResult has passed all its checks and stored the
        // new data.
        OnUsePropResult(type, json
        , () =>
        {
            UIManager.Instance.CloseWin(WinID.UIFunPropUse, true);

            //日常任务事件
            switch (type)
            {
                case FunPropType.Mercy:
                    EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "useMercy"));
                    break;
                case FunPropType.Police:
                    EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "usePolice"));
                    break;
            }
        });
    }

    /// <summary>
    /// Repeats the client-side checks before sending, and CheckCanProtectTarget shows the tip when
    /// one fails. On success, "time" (seconds left) marks this player's prop as ProtectingFriend
    /// and marks the friend as ProtectedByMe with a matching timeout.
    /// </summary>
    private IEnumerator UseProtectProp(ProtectPropUseParam useParam)
    {
        if (useParam == null)
        {
            yield break;
        }
        if (!CheckCanProtectTarget(useParam.friendUid, useParam.friendStatus, useParam.isTargetIslandEmpty, useParam.reachTimesLimit))
        {
            yield break;
        }

        Global.loadingActive = true;
        var form = new WWWForm();
        form.AddField("fuid", useParam.friendUid);
        var ws = HTTP.Submit("funWay/useUmbrella/", form);
        yield return ws;

        Global.loadingActive = false;

        var json = ws.GetJsonData();
        OnUsePropResult(FunPropType.Protect, json
            , () =>
            {
                // OnUsePropResult has already passed "data" to SetupData before this callback
                // runs, so the status refresh here is applied after that update.
                var time = JsonUtils.GetInt(JsonUtils.GetJson(json, "data"), "time");
                (_funPropDict[FunPropType.Protect] as FunPropData_Protect).RefreshTypeForStatus(FunPropData_Protect.StatusType.ProtectingFriend, time);
                RefreshFriendProtectStatus(useParam.friendUid, FriendProtectPropStatus.ProtectedByMe, time);

                UIManager.Instance.CloseWin(WinID.UIFunPropUse, true);
                UIManager.Instance.CloseWin(WinID.UIProtectFriendList);

                TopTip.Show(Language.GetText("FunProp.Protect.Tips.UseSuccess"));

                EventCenter.Invoke("ProtectPropUseSuccess", null);

                //日常任务事件
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "useUmbrella"));
            });
    }

    /// <summary>
    /// 处理道具使用操作结果
    /// </summary>
    private void OnUsePropResult(FunPropType type, JsonData json, System.Action callback = null)
    {
        // A null response is treated as a network failure before anything else. Open flags are
        // applied next, even if the request itself failed, so a prop that was just closed shows
        // the closed tip instead of an error. Only after both checks is the return code handled.
        if (json == null)
        {
            NetUtils.BadNetwork();
            return;
        }

        SetupOpenStatus(json);

        if (!IsFunPropOpen(type))
        {
            ShowFunPropNotOpenTips(type);
            return;
        }

        var ret = JsonUtils.GetRequestRet(json);
        if (ret != 0)
        {
            // Protect errors are turned into specific tips with the "cannot use" suffix, while the
            // other props show only the generic network message.
            if (type == FunPropType.Protect)
            {
                //雨伞
                CheckProtectPropHandleResult(json, Language.GetText("FunProp.Protect.Tips.CannotUseProtect"));
            }
            else
            {
                NetUtils.BadNetwork();
            }
            return;
        }

        // Only a successful result reaches this point, and the prop's data is updated before the
        // callback, which can rely on it.
        _funPropDict[type].SetupData(JsonUtils.GetJson(json, "data"));

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Returns true only for code 0. Codes -22006, -22010 and -22011 show their own reason followed
    /// by handleTips. For example, -22011 during AskForProtect shows the friend-island-empty text
    /// and then the cannot-ask text. Code -22009 shows its tip with no suffix, and any other
    /// nonzero code shows the generic network message.
    /// </summary>
    private bool CheckProtectPropHandleResult(JsonData json, string handleTips)
    {
        var retCode = JsonUtils.GetRequestRet(json);
        if (retCode == 0)
        {
            return true;
        }

        var tipsKey = string.Empty;
        switch (retCode)
        {
            case -22006:
                tipsKey = "FunProp.Protect.Tips.FriendBeProtectedByOther";
                break;
            case -22009:
                TopTip.Show(Language.GetText("FunProp.Protect.Tips.NoAskProtectTimes"));
                return false;

            case -22010:
                tipsKey = "FunProp.Protect.Tips.SelfIslandEmpty";
                break;
            case -22011:
                tipsKey = "FunProp.Protect.Tips.FriendIslandEmpty";
                break;

            default:
                tipsKey = string.Empty;
                break;
        }
        if (!string.IsNullOrEmpty(tipsKey))
        {
            TopTip.Show(string.Format("{0}{1}", Language.GetText(tipsKey), handleTips));
            return false;
        }

        NetUtils.BadNetwork();
        return false;
    }
    #endregion

    #region 保护道具

    /// <summary>
    /// Runs in two modes. In the foreground (true) it uses the cache window, shows the loading
    /// overlay, reports errors and opens the list window. In the background (false) it only
    /// refreshes the data. It retries like RequestData.
    /// </summary>
    public IEnumerator RequestProtectPropFriendList(bool openFriendList = true)
    {
        // A cache hit opens the window with the existing list and makes no request.
        if (openFriendList && NewDays.LocalTimeStamp - _lastRequestProtectFriendListTimestamp < RequestProtectFriendListTimeGap)
        {
            StartCoroutine(UIManager.Instance.OpenWin(WinID.UIProtectFriendList));
            yield break;
        }

        var isSuccess = false;
        for (int i = 0; i < MaxRetryRequestDataTimes; i++)
        {
            if (openFriendList)
            {
                Global.loadingActive = true;
            }

            var ws = HTTP.Submit("funWay/umbrellaMsg/", new WWWForm());
            yield return ws;

            if (openFriendList)
            {
                Global.loadingActive = false;
            }

            var json = ws.GetJsonData();
            isSuccess = 0 == JsonUtils.GetRequestRet(json);
            if (json != null && isSuccess)
            {
                SetupOpenStatus(json);
                // If the server reports Protect as closed, the list and cache are left unchanged
                // and no window opens. The tip appears only in foreground mode.
                if (!IsFunPropOpen(FunPropType.Protect))
                {
                    if (openFriendList)
                    {
                        ShowFunPropNotOpenTips(FunPropType.Protect);
                    }
                    yield break;
                }

                canAskForProtectToday = 0 == JsonUtils.GetInt(json, "sosLimit");
                protectFriendList = ProtectPropFriendData.ParseFriendList(JsonUtils.GetJson(json, "list"));
                // The timestamp is stored only after a successful parse, so a failed fetch leaves
                // the cache expired.
                _lastRequestProtectFriendListTimestamp = NewDays.LocalTimeStamp;
                break;
            }
            else
            {
                yield return new WaitForSeconds(i + 1);
            }
        }

        // After all retries fail, only foreground mode reports it, and the background mode ends
        // silently.
        if (!isSuccess && openFriendList)
        {
            NetUtils.BadNetwork();
            yield break;
        }

        if (openFriendList)
        {
            StartCoroutine(UIManager.Instance.OpenWin(WinID.UIProtectFriendList));
        }
    }

    /// <summary>
    /// 打开雨伞道具详情
    /// </summary>
    public IEnumerator ShowProtectDetail(int friendUid)
    {
        // Sends type 0 when this player's own Protect prop is in the BeUsed state, and 1
        // otherwise. The detail window is built from a new FunPropData_Protect that parses the
        // whole response.
        Global.loadingActive = true;
        var form = new WWWForm();
        form.AddField("fuid", friendUid);
        form.AddField("type", _funPropDict[FunPropType.Protect].Status == FunPropStatus.BeUsed ? 0 : 1);
        var ws = HTTP.Submit("funWay/getUserDetail/", form);
        yield return ws;

        Global.loadingActive = false;

        var json = ws.GetJsonData();
        if (json == null)
        {
            NetUtils.BadNetwork();
            yield break;
        }

        SetupOpenStatus(json);
        if (!IsFunPropOpen(FunPropType.Protect))
        {
            ShowFunPropNotOpenTips(FunPropType.Protect);
            yield break;
        }

        var ret = JsonUtils.GetRequestRet(json);
        if (ret != 0)
        {
            NetUtils.BadNetwork();
            yield break;
        }

        var propData = new FunPropData_Protect(json);
        // The use parameters come from an empty JsonData, not from this response, so no friend
        // state from this request is taken into them.
        var useParam = GetProtectPropUseParam(friendUid, new JsonData());
        UIFunPropDetail.Show(propData, useParam);
    }

    /// <summary>
    /// 打开确认使用雨伞道具界面
    /// </summary>
    public IEnumerator OpenConfirmUseProtectProp(int friendUid, FriendProtectPropStatus friendStatus, bool isTargetIslandEmpty = false, bool reachTimesLimit = false)
    {
        // Runs the local checks first, then asks the server through useUmCheck. The "fstate" in
        // the response carries the friend's current state.
        if (!CheckCanProtectTarget(friendUid, friendStatus, isTargetIslandEmpty, reachTimesLimit))
        {
            yield break;
        }

        Global.loadingActive = true;
        var form = new WWWForm();
        form.AddField("fuid", friendUid);
        var ws = HTTP.Submit("funWay/useUmCheck/", form);
        yield return ws;

        Global.loadingActive = false;

        var json = ws.GetJsonData();
        if (json == null)
        {
            NetUtils.BadNetwork();
            yield break;
        }

        SetupOpenStatus(json);
        if (!IsFunPropOpen(FunPropType.Protect))
        {
            ShowFunPropNotOpenTips(FunPropType.Protect);
            yield break;
        }

        var ret = JsonUtils.GetRequestRet(json);
        if (ret != 0)
        {
            NetUtils.BadNetwork();
            yield break;
        }

        var useParam = GetProtectPropUseParam(friendUid, json);
        // Updates the cached friend entry before the confirm window opens, which also expires the
        // list cache and fires the refresh event.
        RefreshFriendProtectStatus(friendUid, useParam.friendStatus);
        UIFunPropDetail.Show(new FunPropData_Protect(), useParam);
    }

    private ProtectPropUseParam GetProtectPropUseParam(int friendUid, JsonData json)
    {
        var status = JsonUtils.GetInt(json, "fstate");
        // Only codes 0 to 4 map to FriendProtectPropStatus. Code 5 means the friend's island is
        // empty and 6 means the use limit is reached, and both count as status Normal. For example,
        // fstate 6 gives Normal with reachTimesLimit true.
        var propStatus = status > 4 ? FriendProtectPropStatus.Normal : (FriendProtectPropStatus)status;
        var isFriendIslandEmpty = 5 == status;
        var reachTimesLimit = 6 == status;

        return new ProtectPropUseParam(friendUid, propStatus, isFriendIslandEmpty, reachTimesLimit);
    }

    /// <summary>
    /// Updates only the first entry with a matching uid. The timeout changes only when leftSecond
    /// is positive, and the default of -1 leaves it as it was. For example, 3600 seconds at local
    /// time 5000 gives a timeout of 8600. The cache reset and the event happen even when the uid is
    /// not in the list.
    /// </summary>
    public void RefreshFriendProtectStatus(int friendUid, FriendProtectPropStatus newStatus, int leftSecond = -1)
    {
        for (int i = 0; i < protectFriendList.Count; i++)
        {
            if (friendUid == protectFriendList[i].uid)
            {
                protectFriendList[i].Status = newStatus;
                if (leftSecond > 0)
                {
                    protectFriendList[i].timeoutTimestamp = NewDays.LocalTimeStamp + leftSecond;
                }
                break;
            }
        }

        ResetRequestProtectFriendListTimestamp();

        EventCenter.Invoke("FunPropRefreshProtectStatus", friendUid);
    }

    /// <summary>
    /// 是否是自己保护这个好友
    /// </summary>
    public bool IsFriendProtectByMe(int friendUid)
    {
        // A closed Protect prop counts as not protecting anyone, whatever the list holds.
        if (!IsFunPropOpen(FunPropType.Protect))
        {
            return false;
        }

        for (int i = 0; i < protectFriendList.Count; i++)
        {
            if (protectFriendList[i].uid == friendUid)
            {
                return protectFriendList[i].IsUnderMyProtect;
            }
        }
        // A friend who is not in the cached list is reported as not under this player's
        // protection.
        return false;
    }

    /// <summary>
    /// Tests the reasons in a fixed order, and the first that applies sets the tip: not a friend
    /// (through HasFriendButUnion), use limit reached, friend not in the Normal state, this
    /// player's own prop in BeUsed, friend's island empty, and finally this player's own island
    /// empty. The tip adds the "cannot use" suffix to the reason, and the method then returns
    /// false.
    /// </summary>
    public bool CheckCanProtectTarget(int friendUid, FriendProtectPropStatus friendStatus, bool isTargetIslandEmpty = false, bool reachTimesLimit = false)
    {
        var tipsKey = string.Empty;

        if (!MonoSingleton<FriendMgr>.Instance.HasFriendButUnion(friendUid))
        {
            tipsKey = "FunProp.Protect.Tips.NotFriend";
        }
        else if (reachTimesLimit)
        {
            tipsKey = "FunProp.Protect.Tips.ReachUseTimesLimit";
        }
        else if (friendStatus != FriendProtectPropStatus.Normal)
        {
            switch (friendStatus)
            {
                case FriendProtectPropStatus.ProtectingMe:
                    tipsKey = "FunProp.Protect.Tips.FriendProtectingMe";
                    break;

                case FriendProtectPropStatus.ProtectingOther:
                    tipsKey = "FunProp.Protect.Tips.FriendProtectingOther";
                    break;

                case FriendProtectPropStatus.ProtectedByMe:
                    tipsKey = "FunProp.Protect.Tips.FriendBeProtectedByMe";
                    break;

                case FriendProtectPropStatus.ProtectedByOther:
                    tipsKey = "FunProp.Protect.Tips.FriendBeProtectedByOther";
                    break;
            }
        }
        else if (_funPropDict[FunPropType.Protect].Status == FunPropStatus.BeUsed)
        {
            tipsKey = "FunProp.Protect.Tips.SelfBeProtected";
        }
        else if (isTargetIslandEmpty)
        {
            tipsKey = "FunProp.Protect.Tips.FriendIslandEmpty";
        }
        else if (Global.islandData.IsEmpty)
        {
            tipsKey = "FunProp.Protect.Tips.SelfIslandEmpty";
        }

        if (!string.IsNullOrEmpty(tipsKey))
        {
            TopTip.Show(string.Format("{0}{1}", Language.GetText(tipsKey), Language.GetText("FunProp.Protect.Tips.CannotUseProtect")));
            return false;
        }

        return true;
    }

    /// <summary>
    /// After the null and open checks, "sosLimit" is read before the return code is checked, so
    /// canAskForProtectToday is updated even when the request fails.
    /// </summary>
    public IEnumerator AskForProtect(int targetUid)
    {
        Global.loadingActive = true;
        var form = new WWWForm();
        form.AddField("fuid", targetUid);
        var ws = HTTP.Submit("funWay/sendSos/", form);
        yield return ws;

        Global.loadingActive = false;

        var json = ws.GetJsonData();
        if (json == null)
        {
            NetUtils.BadNetwork();
            yield break;
        }

        SetupOpenStatus(json);
        if (!IsFunPropOpen(FunPropType.Protect))
        {
            ShowFunPropNotOpenTips(FunPropType.Protect);
            yield break;
        }

        canAskForProtectToday = 0 == JsonUtils.GetInt(json, "sosLimit");
        // On success it shows a tip, fires the SOS status event with the target uid and records
        // the daily task. Failures show the matching tip with the "cannot ask" suffix.
        if (CheckProtectPropHandleResult(json, Language.GetText("FunProp.Protect.Tips.CannotAskProtect")))
        {
            TopTip.Show(Language.GetText("FunProp.Protect.Tips.AskProtectSuccess"));

            EventCenter.Invoke("FunPropProtectSosStatusChange", targetUid);

            //日常任务事件
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "sendUmbrella"));
        }
    }
    #endregion
}
