/*
 * Keeps a table of friend gift states, keyed by uid and fetched from the server, and drives
 * claiming and sending gifts either one at a time or in bulk. LoadSpinsData fills _friendsDict
 * from "userfriend/list/", and it runs again whenever the "OnRefreshFriendList" event fires; the
 * state properties read that table. Claim1Spin, Send1Spin and the nested AllSpinsHandler post to
 * "userfriend/get/" or "userfriend/send/", then mark entries through Claim() or Send(). A single
 * send to an FBandTencent friend first goes through a platform gift step before the server
 * request. Results return through Action<bool> callbacks and EventCenter events, and the nested
 * classes reach the table through the static Instance set in Awake.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using UnityEngine.Networking;
using System.Collections;
using System.Text;


public class FriendSendEnergyMgr : MonoBehaviour {

    private MyChatMgr _chatMgr;
    /// <summary>
    /// Keyed by server uid. Key 0 holds the system gift entry that ParseFriendsData adds when the
    /// list response carries "free", so the counts and scans below include that entry.
    /// </summary>
    private Dictionary<int,FriendSendEnergyData> _friendsDict = new Dictionary<int, FriendSendEnergyData>();
    /// <summary>
    /// A single handler is shared by every HandleAll call, so a new bulk run clears the lists and
    /// replaces the callback of any run still pending.
    /// </summary>
    private AllSpinsHandler allSpinsHandler = new AllSpinsHandler();
    /// <summary>
    /// Hold the target uid and callback of the single send in progress across its asynchronous
    /// platform and HTTP steps; a second Send1Spin before the first finishes overwrites both.
    /// </summary>
    private Action<bool> send1SpinCallBack;
    private int _send1SpinUID;

    public static FriendSendEnergyMgr Instance {
        get;
        private set;
    }

    #region state
    /// <summary>
    /// True only from the moment LoadSpinsData submits until its response arrives; while it is set,
    /// further LoadSpinsData calls return at once and their callbacks are not invoked.
    /// </summary>
    public bool isRequestingSpins{
        get;
        private set;
    }
    /// <summary>
    /// Set by a successful list response and cleared by OnRefreshFriendList; WantedSendQuietMessage
    /// reads it to decide whether a reload is needed first.
    /// </summary>
    public bool isSpinsBack {
		get;
		private set;
    }
    /// <summary>
    /// Comes from "max" in the list response, defaulting to 50; Claim1Spin and the bulk handler
    /// compare spinsHaveClaimed against it before claiming.
    /// </summary>
    public int spinsClaimLimit {
        get;
        private set;
    }
    /// <summary>
    /// Reset to 0 when a load starts, replaced by "cur" on success, then raised locally by each
    /// successful claim.
    /// </summary>
    public int spinsHaveClaimed {
        get;
        private set;
    }
    public bool spinStatusChange { 
        get; 
        private set; 
    }
    /// <summary>
    /// Stops at the first claimable entry, which may be the system entry under key 0; an empty
    /// table gives false.
    /// </summary>
    public bool spinCanClaim {
        get {
            var enumerator = _friendsDict.GetEnumerator();
            while(enumerator.MoveNext()) {
                if(enumerator.Current.Value.canClaim) {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Counts every claimable entry, so the system entry plus two claimable friends gives 3.
    /// </summary>
    public int spinCanClaimNum {
        get {
            var num = 0;
            var enumerator = _friendsDict.GetEnumerator();
            while(enumerator.MoveNext()) {
                if(enumerator.Current.Value.canClaim) {
                    ++num;
                }
            }
            return num;
        }
    }
    public bool spinCanSend {
        get {
            var enumerator = _friendsDict.GetEnumerator();
            while(enumerator.MoveNext()) {
                if(enumerator.Current.Value.canSend) {
                    return true;
                }
            }
            return false;
        }
    }
    public int friendsCount {
        get { return _friendsDict.Count; }
    }
    /// <summary>
    /// Checks the key before indexing, so a list response without "free" gives false instead of
    /// throwing.
    /// </summary>
    public bool canClaimFromSystem {
        get {
            return _friendsDict.ContainsKey(0) && _friendsDict[0].canClaim;
        }
    }
    #endregion state

    

    /// <summary>
    /// Instance is set here, and the nested handlers depend on it; OnDestroy removes the same
    /// listener this method adds.
    /// </summary>
    private void Awake() {
        Instance = this;
        EventCenter.AddListener<object>("OnRefreshFriendList", OnRefreshFriendList);
    }

	/// <summary>
	/// The chat manager is captured here, and LoadSpinsData's success path uses it, so a response
	/// must not arrive before Start has run.
	/// </summary>
	void Start () {
        _chatMgr = MyChatMgr.instance;
	}

    void OnDestroy() {
        EventCenter.RemoveListener<object>("OnRefreshFriendList", OnRefreshFriendList);
    }

    /// <summary>
    /// Empties the table at once, so counts read zero until the reload returns. If a request is
    /// already in flight, LoadSpinsData returns early and that earlier response refills the table.
    /// </summary>
    private void OnRefreshFriendList(object obj) {
        _friendsDict.Clear();
        isSpinsBack = false;
        LoadSpinsData();
    }

    /// <summary>
    /// 网络加载免费Spin数据
    /// (从玩家数据上剥离,减少玩家传输数据量）
    /// </summary>
    /// <param name="callBack">bool:是否成功</param>
    public void LoadSpinsData(Action<bool> callBack = null) {
        if (isRequestingSpins)
        {
            return;
        }

        isRequestingSpins = true;
        // The claimed counter drops to 0 as soon as a load starts and stays there if the request
        // fails.
        spinsHaveClaimed = 0;

        HTTP.Submit("userfriend/list/", null, json =>
        {
            // Cleared before the result is checked, so a failed request still allows a later
            // retry.
            isRequestingSpins = false;
            if (JsonUtils.GetRequestRet(json) != 0) {
                if(callBack != null) {
                    callBack(false);
                }
                return;
            } 
            isSpinsBack = true;
            // Cleared again on success so the response replaces the whole table rather than
            // merging with entries added meanwhile.
            _friendsDict.Clear();
            
            spinsClaimLimit = JsonUtils.GetInt(json, "max", 50);
            spinsHaveClaimed = JsonUtils.GetInt(json, "cur", 0);
            // The presence of "free" decides whether the system entry exists, and its value
            // decides whether that entry is claimable; for example "free":0 adds a non-claimable
            // entry under key 0.
            ParseFriendsData(JsonUtils.GetArray(json, "list"),json.Keys.Contains("free"),JsonUtils.GetInt(json,"free",0) == 1);
            _chatMgr.CleanSomeMsgRecord();
            EventCenter.Invoke<object>("UpdateNoticeNum",null);
            if(callBack != null) {
                callBack(true);
            }
        });
    }

    /// <summary>
    /// Entries without "uid" fall back to key 0 and overwrite the system entry; for duplicate uids
    /// the last one parsed wins.
    /// </summary>
    private void ParseFriendsData(JsonData[] datas,bool hasBoom,bool canClaimBoom = false) {
        if (hasBoom)
        {
            _friendsDict[0] = new FriendSendEnergyData(canClaimBoom);
        }
        for (int i = 0, max = datas.Length; i < max; i++)
        {
            _friendsDict[JsonUtils.GetInt(datas[i], "uid", 0)] = new FriendSendEnergyData(datas[i]);
        }
    }

    /// <summary>
    /// ## 是否存在该玩家
    /// -> uid
    /// </summary>
    public bool HasFriend(int uid)
    {
        return _friendsDict.ContainsKey(uid);
    }

    /// <summary>
    /// ## 指向的朋友类型是否有对应领取的能量
    /// </summary>
    public bool HasEnergyCanClaim(FriendType friendType)
    {
        // Skips entries that cannot be claimed. For the union type, an entry matches through the
        // union roster by uid; otherwise it matches through its friendData type, so entries with
        // null friendData can match only through the union check.
        var enumerator = _friendsDict.Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (!enumerator.Current.canClaim)
                continue;
            if(friendType == FriendType.union && UnionManager.Instance.UnionData.IsUnionMemberByUId(enumerator.Current.uid)) {
                return true;
            }
            if (enumerator.Current.friendData != null && friendType == enumerator.Current.friendData.friendType)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ## 获取所有朋友信息
    /// </summary>
    public List<FriendSendEnergyData> GetAllFriendList() {
        // Builds a new list of the current entries, so callers can keep iterating while the
        // dictionary is cleared or refilled; the entry objects themselves are shared.
        return new List<FriendSendEnergyData>(_friendsDict.Values);
    }

    /// <summary>
    /// ## 通过id获取对应朋友
    /// -> uid
    /// </summary>
    public FriendSendEnergyData GetFriendByUid(int uid) {
        if (_friendsDict.ContainsKey(uid)) {
            return _friendsDict[uid];
        }
        return null;
    }

    public List<FriendSendEnergyData> GetFriendListByName(string keyWord)
    {
        // Both sides are lowercased for a case-insensitive substring match; an empty keyword
        // matches every entry that has friendData.
        keyWord = keyWord.ToLower();
        List<FriendSendEnergyData> datas = new List<FriendSendEnergyData>();
        var data = _friendsDict.GetEnumerator();
        while(data.MoveNext())
        {
            // Entries without friendData, such as the system entry, can never match a name search.
            if(data.Current.Value.friendData == null)
                continue;
            if (data.Current.Value.friendData.name.ToLower().Contains(keyWord))
            {
                datas.Add(data.Current.Value);
            }
        }
        return datas;
    }

    /// <summary>
    /// ## 领取1个无偿的旋转
    /// </summary>
    public void Claim1Spin(int uid, Action<bool> callBack) {
        // The limit is checked locally against the last loaded counters; with cur 50 and max 50
        // the limit tip shows and false is reported without a request.
        if (Instance.spinsHaveClaimed >= Instance.spinsClaimLimit) {
            TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.GetLimit"), Instance.spinsClaimLimit), 2f);
            callBack(false);
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("puid", uid);
        HTTP.Submit("userfriend/get/", form, json => {
            if (JsonUtils.GetRequestRet(json) != 0) {
                callBack(false);
                return;
            }
            // The counter and the entry are updated only after the server accepts; listeners are
            // notified and the daily task recorded before the callback.
            spinsHaveClaimed += 1;
            GetFriendByUid(uid).Claim();
            // Falls back to the player's current energy, so a response without "tili" republishes
            // the existing value.
            EventCenter.Invoke<object>("AddEnergy", Utils.Hash("energy", JsonUtils.GetInt(json, "tili", Global.userData.Energy.ValueInt)));
            EventCenter.Invoke<object>("MyFriendDataChange", Utils.Hash("uid", uid, "claim", true));
            EventCenter.Invoke<object>("MyFriendClaimSpinUpdate", null);
            DailyTaskModule.RecordMainMission("recvTili", 1, uid.ToString());
            callBack(true);
            // The free energy task is recorded only for the system entry, and only after the
            // callback has run.
            if (uid == 0) {
                EventCenter.Invoke<object>("DailyTaskRecord", Utils.Hash("id", "freeEnergy"));
            }
        });
    }

    /// <summary>
    /// ## 赠送1个Spin
    /// </summary>
    public void Send1Spin(int uid, Action<bool> callBack) {
        // 校验有效性
        if(!MonoSingleton<FriendMgr>.Instance.HasFriendIncludingUnion(uid)) {
            callBack(false);
            return;
        }
        // Kept in fields because the platform callbacks that finish this send carry no uid of
        // their own.
        _send1SpinUID = uid;
        send1SpinCallBack = callBack;
        // 如果Fb平台互赠
        if (_friendsDict[uid].friendData.friendType == FriendType.FBandTencent) {
            Send2Platform();
        } else {
            RequestSend1Spin();
        }
    }

    /// <summary>
    /// Server step shared by both send paths. On success it marks the entry as sent, shows a tip,
    /// raises MyFriendDataChange with send=true and records the friend_gift task; on failure it
    /// only reports false.
    /// </summary>
    private void RequestSend1Spin() {
        WWWForm form = new WWWForm();
        form.AddField("puid", _send1SpinUID);
        HTTP.Submit("userfriend/send/", form, json =>
        {
            if (JsonUtils.GetRequestRet(json) != 0) {
                send1SpinCallBack(false);
                return;
            }
            GetFriendByUid(_send1SpinUID).Send();
            TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.SendSucc")), 2f);
            EventCenter.Invoke<object>("MyFriendDataChange", Utils.Hash("uid", _send1SpinUID, "send", true));
            EventCenter.Invoke<object>("DailyTaskRecord", Utils.Hash("id", "friend_gift"));
            send1SpinCallBack(true);
        });
    }

    private void Send2Platform() {
        string platformId = _friendsDict[_send1SpinUID].friendData.platformId;
        // A friend without a platform id fails at once, without a server request.
        if (string.IsNullOrEmpty(platformId)) {
            send1SpinCallBack(false);
            return;
        }
        if (Global.platform == Platform.Tencent) {
            List<string> ids = new List<string>();
            ids.Add(platformId);
            // Under Platform.Tencent the server request starts here, before the confirmation
            // dialog below is shown, so it does not wait for that dialog.
            OnSendSpins2Tencent(true);
            // 弹出发送丝带提示
            FriendsController.GetInstance().ShowSureQuietMessage(SureQuietMessageType.SendHeart, null, ids, "SpinSent", null);
        } else {
            // On other platforms the server request waits for SendHeartToFriend to report back
            // through OnSendSpins2FB.
            FriendsController.GetInstance().SendHeartToFriend(platformId, OnSendSpins2FB);
        }
    }

    private void OnSendSpins2Tencent(bool isSucc) {
        if (isSucc) {
            RequestSend1Spin();
        } else {
            send1SpinCallBack(false);
        }
    }

    private void OnSendSpins2FB(FriendShareResult result) {
        // Any non-empty Result string counts as success; a null or empty one reports failure.
        if (!string.IsNullOrEmpty(result.Result)) {
            RequestSend1Spin();
        } else {
            send1SpinCallBack(false);
        }
    }

    /// <summary>
    /// Bulk entry point; statusChanged receives whether any entry was sent or claimed during the
    /// run.
    /// </summary>
    public void HandleAll(Action<bool> statusChanged) {
        allSpinsHandler.HandleAll(statusChanged);
    }

    /// <summary>
    /// Sends first, then claims. _platform maps platform id to uid string, _uidList collects uid
    /// strings for the next server request and is reused by the send stage and then the claim
    /// stage, and _hasChanged accumulates across both.
    /// </summary>
    private class AllSpinsHandler {
        // redirect
        private Action<bool> onSpinsChanged;

        // dirties
        private Dictionary<string,string> _platform = new Dictionary<string, string>();
        private List<string> _uidList = new List<string>();
        private bool _hasChanged;

        /// <summary>
        /// Per-run state is reset first. When something can be sent, the claim stage runs only
        /// after sending finishes and only if the claim limit is not reached and the energy wheel
        /// is not full; otherwise ClaimAll runs directly and makes its own full-energy check.
        /// </summary>
        public void HandleAll(Action<bool> callBack) {
            _hasChanged = false;
            onSpinsChanged = callBack;
            _platform.Clear();
            _uidList.Clear();
            if (Instance.spinCanSend) {
                SendAll(() => {
                    if (FriendSendEnergyMgr.Instance.spinsHaveClaimed >= FriendSendEnergyMgr.Instance.spinsClaimLimit) {
                        TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.GetLimit"), FriendSendEnergyMgr.Instance.spinsClaimLimit), 2f);
                        callBack(_hasChanged);
                    } else if (Global.wheelData.energyFull) {
                        TopTip.Show(Language.GetText("UI.FreeSpins.Max"), 2f);
                        callBack(_hasChanged);
                    } else {
                        ClaimAll();
                    }
                });
                return;
            } else {
                ClaimAll();
            }
        }

        /// <summary>
        /// Splits sendable entries: FBandTencent friends go into _platform by platform id, with
        /// duplicate ids keeping the last uid, and all others go straight into _uidList.
        /// </summary>
        private void SendAll(Action callBack) {
            List<FriendSendEnergyData> _list = Instance.GetAllFriendList();
            for (int i = 0, max = _list.Count; i < max; i++) {
                if (!_list[i].canSend)
                    continue;
                if (_list[i].friendData.friendType == FriendType.FBandTencent) {
                    _platform[_list[i].friendData.platformId] = _list[i].uid.ToString();
                } else {
                    _uidList.Add(_list[i].uid.ToString());
                }
            }
            
            // With nothing to send, a tip is shown but the callback still runs, so the claim stage
            // proceeds.
            if (_platform.Count <= 0 && _uidList.Count <= 0) {
                TopTip.Show(Language.GetText("UI.FreeSpins.CanNotSend"), 2f);
                callBack();
                return;
            }
            // Send Platform， Wait for use uids;
            if (_platform.Count > 0) {
                // The platform batches run as a coroutine hosted on the manager, and the server
                // request for _uidList starts only after they finish.
                FriendSendEnergyMgr.Instance.StartCoroutine(SendPlatform(new List<string>(_platform.Keys), () => 
                {
                    RequestSendSpins(() => {
                        callBack();
                    });
                }));
                return;
            }
            RequestSendSpins(() => { callBack(); });
        }

        /// <summary>
        /// 平台赠送 private
        /// </summary>
        /// <param name="platformIDsList"></param>
        /// <param name="callBack"></param>
        private IEnumerator SendPlatform(List<string> platformIDsList, Action callBack) {
            // Consumes the given list in batches of at most 50, so 120 ids go out as 50, 50 and
            // 20. Under Platform.Tencent the batches go out back to back; elsewhere each batch
            // waits on the wait flag until SendFB's callback clears it.
            bool wait = false;
            
            while (platformIDsList.Count > 0) {
                int count = Mathf.Min(50, platformIDsList.Count);
                if (Global.platform == Platform.Tencent) {
                    SendTencent(platformIDsList.GetRange(0, count));
                    platformIDsList.RemoveRange(0, count);
                } else {
                    wait = true;
                    SendFB(platformIDsList.GetRange(0, count), () => {
                        wait = false;
                    });
                    // wait until send succ then go next
                    yield return new WaitWhile(() => { return wait; });
                    platformIDsList.RemoveRange(0, count);
                }
                
            }
            // reset the id list
            if (Global.platform == Platform.Tencent) {
                // Under Platform.Tencent, _uidList is rebuilt from every sendable entry, platform
                // or not, so the following server request covers all of them.
                ResetUidList4Tencent();
            }

            callBack();
        }

        private void ResetUidList4Tencent() {
            _uidList.Clear();
            List<FriendSendEnergyData> _list = Instance.GetAllFriendList();
            for (int i = 0, max = _list.Count; i < max; i++) {
                if (!_list[i].canSend)
                    continue;
                _uidList.Add(_list[i].uid.ToString());
            }
        }

        private void SendTencent(List<string> ids) {
            FriendsController.GetInstance().ShowSureQuietMessage(SureQuietMessageType.SendHeart, null, ids, null, null);
            // Under Platform.Tencent a run counts as changed as soon as the dialog is requested,
            // whatever happens later.
            _hasChanged = true;
        }

        private void SendFB(List<string> ids, Action callBack) {
            // An empty result or a missing To list adds no uids, but the callback still fires so
            // the batch loop continues. Otherwise, unknown recipients in To are only logged, and
            // the uids added come from the requested ids rather than from To.
            FriendsController.GetInstance().SendHeartToFriendList(ids, result =>
            {
                if (string.IsNullOrEmpty(result.Result) || result.To == null) {
                    callBack();
                    return;
                }
                List<string> to = new List<string>(result.To);
                for (int i = 0, max = to.Count; i < max; i++) {
                    string platformId;
                    if (!_platform.TryGetValue(to[i], out platformId)) {
                        string log = "Unkown platformId:" + to[i];
                        log += "  platform Keys:" + string.Join(",", (new List<string>(_platform.Keys)).ToArray());
                        log += "  ids: " + string.Join(",", ids.ToArray());
                        log += "  to: " + string.Join(",", to.ToArray());
                        log += "  result: " + result;
                        Debug.LogError(log);
                    }
                }
                
                for (int i = 0, max = ids.Count; i < max; i++) {
                    string uid;
                    if (_platform.TryGetValue(ids[i], out uid)) {
                        _uidList.Add(uid);
                    }
                }
                callBack();
            });
        }

        private void RequestSendSpins(Action callBack) {
            // With no uids the request is skipped and the chain continues.
            if (_uidList.Count <= 0) {
                callBack();
                return;
            }
            WWWForm form = new WWWForm();
            // Uids are sent as one comma-joined field, for example "12,34".
            form.AddField("puid", string.Join(",", _uidList.ToArray()));
            HTTP.Submit("userfriend/send/", form, json =>
            {
                // A failed send shows a tip but still calls back, so the claim stage can run.
                if (JsonUtils.GetRequestRet(json) != 0) {
                    TopTip.Show(Language.GetText("UI.FreeSpins.SendFail"), 2f);
                    callBack();
                    return;
                }

                FriendSendEnergyData friendData;
                // Only uids still present in the table are marked as sent, and each one sets
                // _hasChanged.
                for (int i = 0, max = _uidList.Count; i < max; i++) {
                    friendData = FriendSendEnergyMgr.Instance.GetFriendByUid(int.Parse(_uidList[i]));
                    if (friendData != null) {
                        friendData.Send();
                        _hasChanged = true;
                    }
                }
                TopTip.Show(Language.GetText("UI.FreeSpins.SendSucc"), 2f);
                EventCenter.Invoke<object>("DailyTaskRecord", Utils.Hash("id", "friend_gift"));
                callBack();
            });
        }

        /// <summary>
        /// 领取所有，可领取
        /// </summary>
        private void ClaimAll() {
            // A full energy wheel stops the run before any request and reports the flag gathered
            // so far.
            if (Global.wheelData.energyFull) {
                TopTip.Show(Language.GetText("UI.FreeSpins.Max"), 2f);
                onSpinsChanged(_hasChanged);
                return;
            }
            List<FriendSendEnergyData> _list = Instance.GetAllFriendList();
            _uidList.Clear();
            for (int i = 0, max = _list.Count; i < max; i++) {
                if (_list[i].canClaim) {
                    _uidList.Add(_list[i].uid.ToString());
                    // The daily task is recorded for each claimable entry before the request, so
                    // it counts even if the request fails.
                    DailyTaskModule.RecordMainMission("recvTili", 1, _list[i].uid.ToString());
                }
            }

            if (_uidList.Count <= 0) {
                onSpinsChanged(_hasChanged);
                TopTip.Show(Language.GetText("UI.FreeSpins.NoClaim"), 2f);
                return;
            }
            
            string uidStr = string.Join(",", _uidList.ToArray());
            WWWForm form = new WWWForm();
            form.AddField("puid", uidStr);

            HTTP.Submit("userfriend/get/", form, json => {
                // On failure nothing is marked, and the flag gathered so far is reported.
                if (JsonUtils.GetRequestRet(json) != 0) {
                    NetUtils.BadNetwork();
                    onSpinsChanged(_hasChanged);
                    return;
                }
                OnClaimAllRequestSucc(json);
                EventCenter.Invoke<object>("MyFriendClaimSpinUpdate", null);
            });

        }

        /// <summary>
        /// 领取所有spin后处理数据
        /// </summary>
        private void OnClaimAllRequestSucc(JsonData json) {
            // "succ" lists the uids the server actually granted, separated by commas; an empty
            // value reports without touching any counter.
            string succStr = JsonUtils.GetString(json,"succ", string.Empty);
            if (string.IsNullOrEmpty(succStr)) {
                onSpinsChanged(_hasChanged);
                return;
            }
            string[] idsStr = succStr.Split(',');
            int claimNum = 0;
            int strLen = idsStr.Length;
            for (int i = 0; i < strLen; i++) {
                int id;
                // Each id is parsed and marked inside the try, so a bad token or an id missing
                // from the table is logged and skipped. Only successes add to claimNum: "3,x,7"
                // with both ids known gives 2.
                try {
                    id = int.Parse(idsStr[i]);
                    FriendSendEnergyMgr.Instance.GetFriendByUid(id).Claim();
                    if (id == 0) {
                        EventCenter.Invoke<object>("DailyTaskRecord", Utils.Hash("id","freeEnergy"));
                    }
                    ++claimNum;
                } catch (Exception e) {
                    Debug.LogError(e);
                }
            }
            FriendSendEnergyMgr.Instance.spinsHaveClaimed += claimNum;
            _hasChanged = _hasChanged || claimNum > 0;
            // The tip counts every token in "succ" (strLen), not claimNum.
            TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.ClaimSucc"), strLen), 2f);
            // Publishes the energy value from "tili", or 0 when the field is absent.
            EventCenter.Invoke<object>("AddEnergy", Utils.Hash("energy", JsonUtils.GetInt(json, "tili", 0)));
            // notify redirect
            onSpinsChanged(_hasChanged);
        }
    }

    // 赠送丝带表情等消息缓存处理逻辑
    private class TencentQuite
    {
        /// <summary>
        /// Maps platform id to uid for FBandTencent friends; only the keys are passed on, and
        /// duplicate ids collapse into one key.
        /// </summary>
        private Dictionary<string, int> _platform = new Dictionary<string, int>();
        public TencentQuite(string msgScene, string msgType)
        {
            _msgScene = msgScene;
            _msgType = msgType;
        }

        /// <summary>
        /// Does nothing outside Platform.Tencent; otherwise collects FBandTencent platform ids and
        /// sends them one quiet message using the scene and type given to the constructor.
        /// </summary>
        public void SendAllQuiteMsg()
        {
            if (Global.platform != Platform.Tencent)
                return;
            List<FriendSendEnergyData> _list = FriendSendEnergyMgr.Instance.GetAllFriendList();
            for (int i = 0, max = FriendSendEnergyMgr.Instance.friendsCount; i < max; i++)
            {
                if (_list[i].friendData != null && _list[i].friendData.friendType == FriendType.FBandTencent)
                {
                    _platform[_list[i].friendData.platformId] = _list[i].uid;
                }
            }
            SendQuiteMsg(new List<string>(_platform.Keys));
        }

        private string _msgScene;
        private string _msgType;
        private List<string> opendIdList;

        private void SendQuiteMsg(List<string> ids)
        {
            // A null or empty id list makes no platform call.
            if (ids == null || ids.Count <= 0)
            {
                return;
            }
            opendIdList = ids;
            FriendsController.GetInstance().SendQuietMessage(_msgScene, opendIdList, _msgType, null);
        }
    }

    // 给所有一个新的朋友赠送丝带弹出框
    private static Action<bool> WantedSendCallBack;

    /// <summary>
    /// When spin data is already loaded, the "wanted" message goes out at once; otherwise it goes
    /// out only after a successful load. If a load is already running, LoadSpinsData returns
    /// without calling back, so no message is sent.
    /// </summary>
    public void WantedSendQuietMessage()
    {
        if (isSpinsBack)
        {
            (new TencentQuite("WantedSend", "wanted")).SendAllQuiteMsg();
        }
        else
        {
			LoadSpinsData(delegate(bool succ)
			{
				if (succ)
				{                   
					(new TencentQuite("WantedSend", "wanted")).SendAllQuiteMsg();
				}
			});
        }
    }
}
