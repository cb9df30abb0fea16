/*
 * Caches the client's friend data: a uid-keyed friend table rebuilt from the login-data response,
 * the incoming friend applications, up to three pages of recommended players, and the uids this
 * session has applied to add. Game events and pushed relation events start reloads, and the
 * request callbacks replace the cached lists when a response succeeds. A flag on each kind of
 * request stops a second request from starting while one is in flight, and ClearDataAndStatus
 * returns every cache and flag to its start state. Results are announced through EventCenter
 * events such as OnRefreshFriendList, and lookups such as HasFriendButUnion or GetFriendByUid
 * answer from the caches at once, so UI code should read them again after those events fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// All state below lives on the single MonoSingleton instance, and ClearDataAndStatus resets it.
/// </summary>
public class FriendMgr : MonoSingleton<FriendMgr>
{
    /// <summary>
    /// Holds every known uid, each tagged with a FriendType: the fate entry, the all-user list,
    /// special NPCs, real friends and union members. Union-typed entries are family members rather
    /// than friends, which is why most checks go through HasFriendButUnion.
    /// </summary>
    private Dictionary<int, FriendData> _friendDict = new Dictionary<int, FriendData>();

    /// <summary>
    /// Holds the incoming applications from the last successful relation/get/ response. Each
    /// success replaces the whole list, and single entries are dropped when an application is
    /// accepted or ignored.
    /// </summary>
    private List<RelationData> _applyList = new List<RelationData>();

    //第一项表示第N页，最多缓存至多3页
    private Dictionary<int, List<RelationData>> _recommendList =
                new Dictionary<int, List<RelationData>>();

    /// <summary>
    /// Holds uids that this session applied to add with a server result of 0 or -5. Only
    /// ApplyAddFriend fills it, and only ClearDataAndStatus empties it.
    /// </summary>
    private HashSet<int> _applyAddUidSet = new HashSet<int>();

    /// <summary>
    /// Set once a reload has parsed a successful login-data response, and stays true until
    /// ClearDataAndStatus.
    /// </summary>
    public bool
        IsFriendDataBack { get; private set; }
    public bool
        IsRequestingApplyList { get; private set; }
    /// <summary>
    /// Becomes true after the first successful apply-list response, and a later failed response
    /// does not reset it.
    /// </summary>
    public bool
        IsRequestApplyListBack { get; private set; }
    public bool
        IsRequestingRecommendList { get; private set; }
    /// <summary>
    /// The page-0 refresh sets this to true on success and to false on failure.
    /// </summary>
    public bool
        IsRequestRecommendListBack { get; private set; }
    /// <summary>
    /// This is the friend cap that ApplyAddFriend compares with GetAddedFriendsNum. It stays 0
    /// until a response supplies friendLimit, either from the union info (default 20) or from the
    /// apply-list response.
    /// </summary>
    public int
        MaxFriendCount { get; private set; }

    /// <summary>
    /// Guards RequestFriendBaseData: while it is true, other runs of that coroutine spend their
    /// attempts without sending a second login-data request.
    /// </summary>
    private bool _isRequestingFriendList = false;
    private bool _requestBadNet = false;
    /// <summary>
    /// Stamp of the last reload started by RefreshDataOnInconsistency. Clearing sets it to the
    /// current stamp, so the throttle window starts again from that moment.
    /// </summary>
    private long _getDataFailTimestamp = 0L;

    /// <summary>
    /// Time of the last successful page-0 recommendation request. MinValue makes the cache count as
    /// stale.
    /// </summary>
    private DateTime _recommendBack = DateTime.MinValue;

    //推荐缓存, 多少秒没刷新请求一次
    private int _refreshRecommendGap;
    private int _recommendTotle = int.MaxValue;//总共推荐多少个好友
    /// <summary>
    /// True when more than _refreshRecommendGap seconds have passed since _recommendBack. After
    /// ClearDataAndStatus both values are at their minimum, so it is true. With a server refresh of
    /// 300, calls made within 300 seconds of the last success see false.
    /// </summary>
    private bool NeedRefreshRecommend
    {
        get { return (DateTime.Now - _recommendBack).TotalSeconds > _refreshRecommendGap; }
    }
    private readonly int MaxRetryRequestTimes = 2;

    #region 初始化与结束
    /// <summary>
    /// Listens for game start, pushed friend events and the four union membership events. The union
    /// events only trigger a full friend reload, because the union owner and members are stored in
    /// the same table.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        ClearDataAndStatus();
        EventCenter.AddListener("GameStart", OnGameStart); 
        EventCenter.AddListener("OnPushFriendEvent", OnFriendListChange); 
        EventCenter.AddListener("UnionJoin", OnFamilyFriendChange);//加入家族刷新好友列表
        EventCenter.AddListener("UnionQuit", OnFamilyFriendChange);//退出家族刷新好友列表
        EventCenter.AddListener("UnionMemberJoin", OnFamilyFriendChange);//家族有新人加入刷新好友列表
        EventCenter.AddListener("UnionMemberExit", OnFamilyFriendChange);//家族有新人退出刷新好友列表
    }

    /// <summary>
    /// Resets every cache and flag. _refreshRecommendGap goes to int.MinValue so the next page-0
    /// recommendation request is not throttled, and _recommendTotle goes to int.MaxValue so
    /// HasMoreRecommend does not stop on a count.
    /// </summary>
    public override void ClearDataAndStatus()
    {
        base.ClearDataAndStatus();
        _friendDict.Clear();
        _applyList.Clear();
        _applyAddUidSet.Clear();
        _recommendList.Clear();
        _requestBadNet = false;
        _isRequestingFriendList = false;
        _getDataFailTimestamp = NewDays.LocalTimeStamp;
        IsFriendDataBack = false;
        IsRequestingApplyList = false;
        IsRequestApplyListBack = false;
        IsRequestingRecommendList = false;
        IsRequestRecommendListBack = false;
        MaxFriendCount = 0;

        _recommendBack = DateTime.MinValue;
        _refreshRecommendGap = int.MinValue;
        _recommendTotle = int.MaxValue;
    }

    /// <summary>
    /// Starts the friend-table reload and the apply-list request separately, so they may complete
    /// in either order.
    /// </summary>
    private void OnGameStart(object obj)
    {
        StartCoroutine(RequestFriendBaseData());
        RequestFriendApplyData();
    }

    private void OnFamilyFriendChange(object obj)
    {
        StartCoroutine(RequestFriendBaseData());
    }

    /// <summary>
    /// Coroutine that rebuilds _friendDict from userdata/login/. It makes at most two attempts,
    /// each after waiting delay seconds; an attempt is skipped while another run holds the request
    /// and is retried when the server returns a non-zero result. The first successful parse ends
    /// the coroutine. If both attempts fail or are skipped, IsFriendDataBack and the refresh event
    /// are left untouched.
    /// </summary>
    private IEnumerator RequestFriendBaseData(float delay = 0f)
    {
        ///因为网络不稳定，很多时候会发现请求到了，但请求返回的时候捉到了异常。
        ///如果该协程是等待一定时间后再请求，而请求期间又被触发了，该协程又请求，这会形成一个死循环
        ///这种请求一定是请求不到数据的，所以从起来还是等一会，到达上限则不再请求了
        const int MaxRetryRequestTimes = 2;
        for (int i = 0; i < MaxRetryRequestTimes; i++)
        {
            yield return new WaitForSeconds(delay);
            // Another run holds the request, so this attempt is used up without sending anything;
            // two overlapping starts can leave the later run with no request at all.
            if (_isRequestingFriendList)
            {
                continue;
            }
            _isRequestingFriendList = true;

            HTTPOperation op;
            JsonData json;
            op = HTTP.Submit("userdata/login/", null);
            yield return op;
            json = op.GetJsonData();
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                // Releases the flag before retrying so that the next attempt, or another run, can
                // submit again.
                _isRequestingFriendList = false;
                continue;
            }
            // The table is cleared only after a successful response, so a failed reload keeps the
            // previous data.
            _friendDict.Clear();
            HashSet<int> uidHash = new HashSet<int>();

            //命运师
            if (JsonUtils.IsIncludeKey(json, "fate") && JsonUtils.IsIncludeKey(json["fate"], "fuid"))
            {
                // FormatNpcData stores the new entry in the table straight away, and the fields
                // set below update that stored entry.
                FriendData fateFriend = FormatNpcData(JsonUtils.GetInt(json["fate"], "fuid", 2));
                fateFriend.friendType = FriendType.Fate;
                fateFriend.name = JsonUtils.GetString(json["fate"], "nick", "sys");
                fateFriend.headUrl = JsonUtils.GetString(json["fate"], "fheadurl",
                    "http://img.example/head/7.png");
                fateFriend.star = JsonUtils.GetInt(json["fate"], "star");
                fateFriend.isVip = JsonUtils.GetInt(json["fate"], "vip") > 0;
                fateFriend.sex = JsonUtils.GetAttr(json["fate"], "lv") > 15 ? SexClassify.Sex.male : SexClassify.Sex.female;
                uidHash.Add(fateFriend.uid);
            }
            //全服所有好友
            if (JsonUtils.IsIncludeKey(json, "allUsers"))
            {
                // Entries from allUsers are stored the same way and overwrite any earlier entry
                // with the same uid, including the fate entry.
                foreach (JsonData item in json["allUsers"])
                {
                    FriendData friend = FormatNpcData(JsonUtils.GetInt(item, "uid"));
                    friend.friendType = FriendType.Relation;
                    friend.name = JsonUtils.GetString(item, "nick", "sys");
                    friend.headUrl = JsonUtils.GetString(item, "headurl", "http://img.example/head/7.png");
                    friend.star = JsonUtils.GetInt(item, "star");
                    friend.isVip = JsonUtils.GetInt(item, "vip") > 0;
                    friend.sex = JsonUtils.GetInt(item, "sex") == 1 ? SexClassify.Sex.male : SexClassify.Sex.female;
                    if (!uidHash.Contains(friend.uid))
                        uidHash.Add(friend.uid);
                }
            }
            //鲜花榜前三、连胜榜前三、排位赛第一(npc不保证在线)
            if (JsonUtils.IsIncludeKey(json, "npcList"))
            {
                // Each key present under npcList becomes a Special entry. Unlike the FormatNpcData
                // paths, a uid already in the table is skipped rather than overwritten.
                string[] npcKeys = { "npcWinSele", "npcContViet", "npcFlower", "npcTopAlone",
                    "npcTopGroup", "npcStrGod", "nbcTopPet", "npcTopFlower", "npcWinStr", "npcAchiBefore",
                    "npcAchiDeposit", "acniOpenChest", "achiPlayAudio", "achiAddSelf", "achinChangeSkin",
                    "achiDoodleCardLib", "achSelectionCast", "achiPrayers" };
                foreach (string key in npcKeys)
                {
                    if (JsonUtils.IsIncludeKey(json["npcList"], key))
                    {
                        FriendData friend = new FriendData(json["npcList"][key]);
                        if (_friendDict.ContainsKey(friend.uid))
                        {
                            continue;
                        }
                        friend.friendType = FriendType.Special;
                        if (!uidHash.Contains(friend.uid))
                            uidHash.Add(friend.uid);

                        _friendDict.Add(friend.uid, friend);
                    }
                }
                //特殊儿童
                if (JsonUtils.IsIncludeKey(json, "npcLily"))
                {
                    // This entry is read from the response's top level, yet it is reached only
                    // when npcList exists. FormatNpcData replaces any entry already stored at this
                    // uid, and the next two blocks work the same way.
                    FriendData lucyFriend = FormatNpcData(JsonUtils.GetInt(json["npcLily"], "uid", 7));
                    lucyFriend.friendType = FriendType.Special;
                    lucyFriend.name = JsonUtils.GetString(json["npcLily"], "nick", "sys");
                    lucyFriend.headUrl = JsonUtils.GetString(json["npcLily"], "headurl", "http://img.example/head/7.png");
                    lucyFriend.star = JsonUtils.GetInt(json["npcLily"], "star");
                    lucyFriend.isVip = JsonUtils.GetInt(json["npcLily"], "vip") > 0;
                    uidHash.Add(lucyFriend.uid);
                }
                //特殊儿童
                if (JsonUtils.IsIncludeKey(json, "npcKoko"))
                {
                    FriendData kokoFriend = FormatNpcData(JsonUtils.GetInt(json["npcKoko"], "uid", 8));
                    kokoFriend.friendType = FriendType.Special;
                    kokoFriend.name = JsonUtils.GetString(json["npcKoko"], "nick", "sys");
                    kokoFriend.headUrl = JsonUtils.GetString(json["npcKoko"], "headurl", "http://img.example/head/7.png");
                    kokoFriend.star = JsonUtils.GetInt(json["npcKoko"], "star");
                    kokoFriend.isVip = JsonUtils.GetInt(json["npcKoko"], "vip") > 0;
                    uidHash.Add(kokoFriend.uid);
                }
                //特殊儿童
                if (JsonUtils.IsIncludeKey(json, "npcFang"))
                {
                    FriendData fangFriend = FormatNpcData(JsonUtils.GetInt(json["npcFang"], "uid", 9));
                    fangFriend.friendType = FriendType.Special;
                    fangFriend.name = JsonUtils.GetString(json["npcFang"], "nick", "sys");
                    fangFriend.headUrl = JsonUtils.GetString(json["npcFang"], "headurl", "http://img.example/head/7.png");
                    fangFriend.star = JsonUtils.GetInt(json["npcFang"], "star");
                    fangFriend.isVip = JsonUtils.GetInt(json["npcFang"], "vip") > 0;
                    uidHash.Add(fangFriend.uid);
                }
            }

            if (JsonUtils.IsIncludeKey(json, "arenaInfo"))
            {
                // Arena data comes in the same response and is passed to NewsMgr as it is.
                NewsMgr.Instance.FormatArenaInfo(json["arenaInfo"]);
            }

            //好友
            if (JsonUtils.IsIncludeKey(json, "friends"))
            {
                // Real friends are written with the indexer, so they replace any earlier entry at
                // the same uid and end up typed Relation.
                foreach (JsonData item in json["friends"])
                {
                    FriendData friend = new FriendData(item);
                    friend.friendType = FriendType.Relation;
                    _friendDict[friend.uid] = friend;
                    if (!uidHash.Contains(friend.uid))
                        uidHash.Add(friend.uid);
                }
            }

            // Union data is applied only when the player is in a union (UnionId > 0) and the
            // response has union.info. Otherwise this reload does not change MaxFriendCount.
            if (UnionManager.Instance.UnionId > 0 && JsonUtils.IsIncludeKey(json, "union") && JsonUtils.IsIncludeKey(json["union"], "info"))
            {
                JsonData familyInfo = json["union"]["info"];
                MaxFriendCount = JsonUtils.GetInt(familyInfo, "friendLimit", 20);
                int ownerUid = JsonUtils.GetInt(familyInfo, "fuid");
                string ownerName = JsonUtils.GetString(familyInfo, "nick");
                // The FriendType values are compared as integers below. A stored owner entry whose
                // type value is larger than this one is lowered to Self or union.
                int bossFriendType = ownerUid == Global.userData.uid ? (int)FriendType.Self : (int)FriendType.union;

                if (!_friendDict.ContainsKey(ownerUid))
                {
                    // A newly created owner entry is typed union even when the owner is the local
                    // player; Self is applied only to an owner who is already in the table.
                    FriendData bossFriend = FormatNpcData(ownerUid);
                    bossFriend.name = ownerName;
                    bossFriend.friendType = FriendType.union;
                    bossFriend.headUrl = JsonUtils.GetString(familyInfo, "headurl",
                        "http://img.example/head/7.png");
                    bossFriend.star = JsonUtils.GetInt(familyInfo, "star", 0);
                    bossFriend.isVip = JsonUtils.GetInt(familyInfo, "vip", 0) > 0;
                    bossFriend.sex = JsonUtils.GetInt(familyInfo, "sex", 1) == 1 ? SexClassify.Sex.male : SexClassify.Sex.female;
                }
                else if ((int)_friendDict[ownerUid].friendType > bossFriendType)
                {
                    _friendDict[ownerUid].friendType = (FriendType)bossFriendType;
                }
                uidHash.Add(ownerUid);

                // Members arrive as a uid array and each uid is parsed from its string form. Uids
                // already stored keep their entry, so only new uids become blank union entries
                // with no name.
                if (JsonUtils.IsArray(familyInfo, "members"))
                {
                    foreach (JsonData uidKey in familyInfo["members"])
                    {
                        int uid = int.Parse(uidKey.ToString());
                        if (_friendDict.ContainsKey(uid))
                        {
                            continue;
                        }
                        FriendData uionFriend = FormatNpcData(uid);
                        uionFriend.friendType = FriendType.union;
                        if (!uidHash.Contains(uionFriend.uid))
                            uidHash.Add(uionFriend.uid);
                    }
                }
                // Both branches finish the same way: they mark the data as back, release the
                // request flag and announce the refreshed list.
                IsFriendDataBack = true;
                _isRequestingFriendList = false;
                EventCenter.Invoke("OnRefreshFriendList", null);
            }
            else
            {
                IsFriendDataBack = true;
                _isRequestingFriendList = false;
                EventCenter.Invoke("OnRefreshFriendList", null);
            }
            // Ending here stops a successful attempt from being followed by a second request.
            yield break;
        }
    }

    /// <summary>
    /// Creates a blank FriendData with the uid and stores it in _friendDict at that uid. Callers
    /// fill in the other fields afterwards.
    /// </summary>
    private FriendData FormatNpcData(int uid)
    {
        // Assigning with the indexer replaces any entry already at this uid, so fields set earlier
        // for that uid are lost.
        FriendData friend = new FriendData();
        friend.uid = uid;
        _friendDict[uid] = friend;
        return friend;
    }

    /// <summary>
    /// Unregisters itself first so it runs once per registration, then reloads after a random delay
    /// of 0 to 1 second.
    /// </summary>
    private void OnReconnectionSuccess(object obj)
    {
        EventCenter.RemoveListener("RequestSuccess", OnReconnectionSuccess);
        _requestBadNet = false;
        StartCoroutine(RequestFriendBaseData(UnityEngine.Random.Range(0f, 1f)));
    }

    /// <summary>
    /// Requests the friend apply data.
    /// </summary>
    public void RequestFriendApplyData()
    {
        // A call made while a request is outstanding is dropped, not queued.
        if (IsRequestingApplyList)
        {
            return;
        }

        IsRequestingApplyList = true;
        HTTP.Submit("relation/get/", null,
            (json) =>
            {
                // The flag is cleared before the result check, so a failed response also lets the
                // next call through. On failure the previous list is kept.
                IsRequestingApplyList = false;
                if (JsonUtils.GetRequestRet(json) != 0)
                {
                    return;
                }
                IsRequestApplyListBack = true;
                _applyList.Clear();
                // friendLimit sets the cap when it is present. Otherwise the current cap stays, or
                // becomes 20 if none has been set yet; for example, a cap of 0 and no field gives
                // 20.
                MaxFriendCount = JsonUtils.GetInt(json, "friendLimit", MaxFriendCount <= 0 ? 20 : MaxFriendCount);
                foreach (JsonData item in JsonUtils.GetArray(json, "data"))
                {
                    _applyList.Add(new RelationData(item));
                }

                EventCenter.Invoke("OnRefreshFriendApplyList", null);
                // The notice count update is sent only when applications remain.
                if (ApplyListCount > 0)
                {
                    EventCenter.Invoke("UpdateNoticeNum", null);
                }
            });
    }

    /// <summary>
    /// Requests the friend recommend data
    /// </summary>
    public void RequestFriendRecommendData()
    {
        // Refreshes only page 0, and only when no recommendation request is running and the cache
        // is older than the server's refresh gap. Success stamps the time and leaves pages 1 and 2
        // as they were. Failure drops every cached page, so later paging starts again from page 0.
        if (IsRequestingRecommendList || !NeedRefreshRecommend)
        {
            return;
        }

        RequestFriendRecommendData(0, (succ) =>
        {
            if (succ)
            {
                _recommendBack = DateTime.Now;
                IsRequestRecommendListBack = true;
            }
            else
            {
                IsRequestRecommendListBack = false;
                _recommendList.Clear();
            }
        });
    }

    /// <summary>
    /// Returns false while a request is running, once the cached total reaches the server's count,
    /// or once page 2 (the third and last page) holds entries. Example: with count 25 and pages of
    /// 10 and 10 loaded, 20 &lt; 25 and page 2 is absent, so it returns true.
    /// </summary>
    public bool HasMoreRecommend()
    {
        if (IsRequestingRecommendList || RecommendListCount >= _recommendTotle ||
            (_recommendList.ContainsKey(2) 
            && _recommendList[2] != null 
            && _recommendList[2].Count > 0))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Requests the lowest page from 0 to 2 that is missing or empty, and returns true when that
    /// request was sent. Example: with pages 0 and 1 filled and page 2 absent, it requests page 2,
    /// and callBack receives the outcome later.
    /// </summary>
    public bool TryGetMoreRecommendData(Action<bool> callBack)
    {
        if (!HasMoreRecommend())
        {
            return false;
        }

        for (int i = 0; i < 3; i++)
        {
            if (_recommendList.ContainsKey(i) && _recommendList[i] != null && _recommendList[i].Count > 0)
            {
                continue;
            }
            RequestFriendRecommendData(i, callBack);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fetches one page from relation/recommend/ and replaces that page's list. Each success
    /// updates _recommendTotle and _refreshRecommendGap from the count and refresh fields, which
    /// default to int.MaxValue and 0 when missing. Every item gets recommend status, and
    /// ApplyAddFriend later switches the items it applied to over to recommendApply.
    /// </summary>
    void RequestFriendRecommendData(int page, Action<bool> callBack)
    {
        if (IsRequestingRecommendList)
        {
            return;
        }

        IsRequestingRecommendList = true;
        WWWForm form = new WWWForm();
        form.AddField("page", page);
        HTTP.Submit("relation/recommend/", form,
                   (json) =>
                   {
                       // Clearing the flag first lets both success and failure free the next
                       // request. A failed page leaves its cached list as it was.
                       IsRequestingRecommendList = false;
                       if (JsonUtils.GetRequestRet(json) != 0)
                       {
                           if (callBack != null)
                           {
                               callBack(false);
                           }
                           return;
                       }
                       _recommendTotle = JsonUtils.GetInt(json, "count", int.MaxValue);
                       _refreshRecommendGap = JsonUtils.GetInt(json, "refresh", 0);
                       // A fresh list replaces the page, so items on it that were marked
                       // recommendApply go back to recommend.
                       _recommendList[page] = new List<RelationData>();
                       foreach (JsonData item in JsonUtils.GetArray(json, "list"))
                       {
                           _recommendList[page].Add(new RelationData(item));
                       }
                       for (int i = 0; i < _recommendList[page].Count; i++)
                       {
                           _recommendList[page][i].status = RelationData.inviteStatus.recommend;
                       }
                       if (callBack != null)
                       {
                           callBack(true);
                       }
                   });
    }

    /// <summary>
    /// Handles pushed relation changes, and obj must be the pushed JsonData. "add" shows a top tip
    /// and fetches only the apply list again; "agree" runs a full reload and records the daily
    /// task; "del" removes the entry locally without a server round trip. Unknown actions are
    /// ignored.
    /// </summary>
    private void OnFriendListChange(object obj)
    {
        JsonData jd = (JsonData)obj;
        string action = JsonUtils.GetString(jd, "action", string.Empty);
        int uid;
        switch (action)
        {
            case "add":
                TopTipContext.Instance.NewFriendToptip(jd);
                RequestFriendApplyData();
                break;
            case "agree":
                StartCoroutine(RequestFriendBaseData());
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "addFriend"));
                break;
            case "del":
                uid = JsonUtils.GetInt(jd, "uid");
                // Only non-union entries are removed, so a union member entry with this uid stays.
                if (HasFriendButUnion(uid))
                {
                    _friendDict.Remove(uid);
                    MyChatMgr.instance.CleanSomeMsgRecord();
                    EventCenter.Invoke("OnRefreshFriendList", null);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Limits reloads caused by cache misses to one per 60 units of NewDays.LocalTimeStamp.
    /// Example: if the last stamp is 1000, a miss at 1030 is ignored and a miss at 1061 starts a
    /// reload and becomes the new stamp.
    /// </summary>
    void RefreshDataOnInconsistency()
    {
        if (NewDays.LocalTimeStamp - _getDataFailTimestamp <= 60L)
        {
            return;
        }
        _getDataFailTimestamp = NewDays.LocalTimeStamp;
        StartCoroutine(RequestFriendBaseData());
    }
    #endregion

    #region 获取用户信息
    /// <summary>
    /// Answers from local data for the player's own uid and for non-union entries, while union
    /// members and strangers go to userinfo/get. On success the result's uid is forced to the
    /// requested one and its status is set to recommend. On failure a tip is shown and the callback
    /// receives null.
    /// </summary>
    public void GetUserInfo(int uid, Action<RelationData> callBack)
    {
        if (uid == Global.userData.uid)
        {
            if (callBack != null)
            {
                callBack(MakeSelfRelationData());
            }
            return;
        }
        if (HasFriendButUnion(uid))
        {
            if (callBack != null)
            {
                callBack(MakeFriendRelationData(uid));
            }
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("fuid", uid);
        HTTP.Submit("userinfo/get", form,
            json =>
            {
                int reqRet = JsonUtils.GetRequestRet(json);
                if (reqRet != 0)
                {
                    UIMyFriends.ShowAddFriendToptip(reqRet);
                    callBack(null);
                    return;
                }
                if (callBack != null)
                {
                    RelationData ret = new RelationData(json);
                    ret.uid = uid;
                    ret.status = RelationData.inviteStatus.recommend;
                    callBack(ret);
                }
            });
    }

    private RelationData MakeSelfRelationData()
    {
        RelationData friend = new RelationData(null);
        friend.uid = Global.userData.uid;
        friend.nick = Global.userData.nick;
        friend.isVIP = Global.userData.Vip.Status == VIPStatus.vip;
        friend.star = Global.userData.stars;
        // A positive head index gives a relative path, so head 3 gives "head/3"; zero or less uses
        // the stored URL.
        friend.headUrl = Global.userData.head <= 0 ? Global.userData.headUrl : "head/" + Global.userData.head;
        friend.status = RelationData.inviteStatus.pass;
        friend.sex = MyChatMgr.instance.Sex;
        return friend;
    }

    private RelationData MakeFriendRelationData(int uid)
    {
        // An unknown uid gives an empty RelationData rather than null. Known uids, union members
        // included, are copied field by field with status pass.
        if (!HasFriendIncludingUnion(uid))
        {
            return new RelationData(null);
        }
        FriendData friendData = GetFriendByUid(uid);
        RelationData friend = new RelationData(null);
        friend.uid = friendData.uid;
        friend.nick = friendData.name;
        friend.friendType = friendData.friendType;
        friend.isVIP = friendData.isVip;
        friend.star = friendData.star;
        friend.headUrl = friendData.headUrl;
        friend.status = RelationData.inviteStatus.pass;
        friend.sex = friendData.sex;
        return friend;
    }
    #endregion

    #region 添加、删除好友
    /// <summary>
    /// Checks run in this order: own uid, already a non-union friend (tip code 1), cap reached,
    /// then uid &lt;= 0. Each failed check calls resultHandler(false) without sending a request. A
    /// server result of 0 or -5 counts as success: matching recommendation items become
    /// recommendApply and the uid is recorded for HasApplyAddFriend. Other results only show a tip.
    /// </summary>
    public void ApplyAddFriend(int uid, FriendType type, bool isRecommend, Action<bool> resultHandler, bool isFromRoomChat = false)
    {

        if (Global.userData.uid == uid)
        {
            resultHandler(false);
            return;
        }
        if (HasFriendButUnion(uid))
        {
            UIMyFriends.ShowAddFriendToptip(1);
            resultHandler(false);
            return;
        }
        // While MaxFriendCount is still 0, the test 0 >= 0 holds and every request stops here.
        if (GetAddedFriendsNum() >= MaxFriendCount)
        {
            TopTip.Show(Language.GetText("UI.MyFriends.fullOfAdded"), 2f, null);
            resultHandler(false);
            return;
        }
        if (uid <= 0)
        {
            TopTip.Show(Language.GetText("UI.MyFriends.addEmpty"), 2f, null);
            resultHandler(false);
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("fuid", uid);
        // src carries the lower-case enum name, so FriendType.Search sends "search". rcd and tag
        // are 0/1 flags taken from isRecommend and isFromRoomChat.
        form.AddField("src", type.ToString().ToLower());
        form.AddField("rcd", isRecommend ? 1 : 0);
        form.AddField("tag", isFromRoomChat ? 1 : 0);
        HTTP.Submit("relation/add/", form,
            (json) =>
            {
                int toptip = JsonUtils.GetRequestRet(json);
                UIMyFriends.ShowAddFriendToptip(toptip);

                if (toptip == 0 || toptip == -5)
                {
                    // Walks the pages by key from 0 up to the number of cached pages, and updates
                    // only the first matching item on each page.
                    for (int i = 0; i < _recommendList.Count; i++)
                    {
                        if (_recommendList[i] == null)
                        {
                            continue;
                        }
                        for (int j = 0, max = _recommendList[i].Count; j < max; j++)
                        {
                            if (_recommendList[i][j].uid == uid)
                            {
                                _recommendList[i][j].status = RelationData.inviteStatus.recommendApply;
                                break;
                            }
                        }
                    }
                    if (!_applyAddUidSet.Contains(uid))
                    {
                        _applyAddUidSet.Add(uid);
                    }
                }

                resultHandler(toptip == 0 || toptip == -5);
            });
    }

    /// <summary>
    /// Counts only Nearby and Search entries; Relation, union, Special and all other types are left
    /// out.
    /// </summary>
    int GetAddedFriendsNum()
    {
        int count = 0;
        foreach (KeyValuePair<int, FriendData> friend in _friendDict)
        {
            if (friend.Value.friendType == FriendType.Nearby ||
                friend.Value.friendType == FriendType.Search)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Runs as a coroutine. Result code 1, the same code ApplyAddFriend shows for a uid already in
    /// the friend list, is reported as success and removes the application; other non-zero codes
    /// report failure and keep it. On 0 it removes the application, runs a full reload, then waits
    /// for FriendSendEnergyMgr to finish its spins request before reporting success.
    /// </summary>
    public IEnumerator AcceptFriendApply(int uid, Action<bool> resultHandler)
    {
        WWWForm form = new WWWForm();
        form.AddField("fuid", uid);

        HTTPOperation op; JsonData json;
        op = HTTP.Submit("relation/agree/", form);
        yield return op;
        json = op.GetJsonData();
        var ret = JsonUtils.GetRequestRet(json);
        if (ret != 0)
        {
            UIMyFriends.ShowAddFriendToptip(ret);
            resultHandler(ret == 1);
            if (ret == 1)
            {
                RemoveInApplyList(uid);
            }
            yield break;
        }
        TopTip.Show(Language.GetText("UI.MyFriends.acceptSucc"), 2f, null);
        RemoveInApplyList(uid);
        // Yielding the nested coroutine waits for the reload to end before the energy wait begins.
        yield return RequestFriendBaseData();

        while (FriendSendEnergyMgr.Instance.isRequestingSpins)
        {
            yield return null;
        }
        resultHandler(true);
        EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "addFriend"));
    }

    /// <summary>
    /// Removes only the first application with this uid.
    /// </summary>
    void RemoveInApplyList(int uid)
    {
        for (int i = 0; i < _applyList.Count; i++)
        {
            if (_applyList[i].uid == uid)
            {
                _applyList.RemoveAt(i);
                break;
            }
        }
    }

    public void IgnoreFriendApply(int uid, Action<bool> resultHandler)
    {
        WWWForm form = new WWWForm();
        form.AddField("fuid", uid);
        // On failure it calls NetUtils.BadNetwork and leaves the list untouched. On success it
        // scans from the end and removes the last application with this uid.
        HTTP.Submit("relation/reject/", form,
            (json) =>
            {
                if (JsonUtils.GetRequestRet(json) != 0)
                {
                    NetUtils.BadNetwork();
                    resultHandler(false);
                    return;
                }
                for (int i = _applyList.Count - 1; i >= 0; i--)
                {
                    if (_applyList[i].uid == uid)
                    {
                        _applyList.RemoveAt(i);
                        break;
                    }
                }
                resultHandler(true);
            });
    }

    public void DeleteFriend(int uid, Action<bool> resultHandler)
    {
        // Refuses locally for uids not held as non-union entries and for FBandTencent entries.
        if (!HasFriendButUnion(uid) || _friendDict[uid].friendType == FriendType.FBandTencent)
        {
            resultHandler(false);
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("fuid", uid);
        HTTP.Submit("relation/del/", form,
            (json) =>
            {
                if (JsonUtils.GetRequestRet(json) == 0)
                {
                    TopTip.Show(Language.GetText("UI.MyFriends.deleteSucc"), 2f, null);

                    // Nearby, Search and Relation entries (the server's friends) are removed locally.
                    // Other types stay in the dictionary until the next full reload.
                    if (_friendDict[uid].friendType == FriendType.Nearby ||
                        _friendDict[uid].friendType == FriendType.Search ||
                        _friendDict[uid].friendType == FriendType.Relation)
                    {
                        _friendDict.Remove(uid);
                    }
                    // Takes the broken value from the response and keeps the current value when
                    // the field is absent. OnRefreshFriendList fires even when the entry stays in
                    // the table.
                    Global.userData.Broken.Value = JsonUtils.GetInt(json, "broken", Global.userData.Broken.ValueInt);

                    resultHandler(true);
                    EventCenter.Invoke("OnRefreshFriendList", null);

                }
                else
                {
                    resultHandler(false);
                }
            });
    }
    #endregion

    #region 好友资料
    public bool HasFriendButUnion(int uid)
    {
        // True only for stored entries not typed union, so Fate, Special, Relation and other
        // non-union types all count as friends here.
        return _friendDict.ContainsKey(uid) && _friendDict[uid].friendType != FriendType.union;
    }

    public bool HasFriendIncludingUnion(int uid)
    {
        // True for any stored uid, union members included.
        return _friendDict.ContainsKey(uid);
    }

    public bool HasAnyoneFriendInUidList(List<int> uidList)
    {
        // Stops at the first uid that passes HasFriendButUnion, and an empty list gives false.
        for (int i = 0; i < uidList.Count; i++)
        {
            if (HasFriendButUnion(uidList[i]))
            {
                return true;
            }
        }
        return false;
    }

    public FriendData GetFriendByUid(int uid)
    {
        if (HasFriendIncludingUnion(uid))
        {
            return _friendDict[uid];
        }
        // A miss asks for a throttled reload and returns a new FriendData(uid) that is not stored,
        // so a later call may find the real entry.
        RefreshDataOnInconsistency();
        return new FriendData(uid);
    }
    /// <summary>
    /// 从uid组合返回是好友的一个uid; 主要用于好友圈，微信等解析要显示的名字
    /// </summary>
    public int GetFriendUidFromList(List<int> uidList)
    {
        // Returns the first uid in list order that is a non-union friend, or 0 when none match or
        // the list is empty.
        for (int i = 0; i < uidList.Count; i++)
        {
            if (HasFriendButUnion(uidList[i]))
            {
                return uidList[i];
            }
        }
        return 0;
    }

    public List<FriendData> GetAllFriendList()
    {
        // Returns a new list of the values, so adding or removing items does not change the table.
        // Union, NPC and fate entries are included.
        return new List<FriendData>(_friendDict.Values);
    }

    public List<FriendData> GetFriendListByName(string keyWord)
    {
        // Matches a substring of name without regard to case, via ToLower on both sides. An empty
        // keyword matches every entry.
        keyWord = keyWord.ToLower();
        List<FriendData> friends = new List<FriendData>();
        foreach (KeyValuePair<int, FriendData> friend in _friendDict)
        {
            if (friend.Value.name.ToLower().Contains(keyWord))
            {
                friends.Add(friend.Value);
            }
        }
        return friends;
    }

    public List<FriendData> GetFriendListByType(FriendType type)
    {
        List<FriendData> friends = new List<FriendData>();
        foreach (KeyValuePair<int, FriendData> friend in _friendDict)
        {
            // Exact type match; for example, FriendType.union returns only the family members.
            if (friend.Value.friendType == type)
            {
                friends.Add(friend.Value);
            }
        }
        return friends;
    }

    /// <summary>
    /// True when any entry's type is in types, and false when no types are passed.
    /// </summary>
    public bool HasAnyFriend(params FriendType[] types)
    {
        if (_friendDict.Count <= 0)
        {
            return false;
        }

        foreach (KeyValuePair<int, FriendData> friend in _friendDict)
        {
            if (Array.IndexOf(types, friend.Value.friendType) >= 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when any entry's type is outside excepts, so with no arguments it is true for any
    /// non-empty table.
    /// </summary>
    public bool HasAnyFriendExcept(params FriendType[] excepts)
    {
        if (_friendDict.Count <= 0)
        {
            return false;
        }

        foreach (KeyValuePair<int, FriendData> friend in _friendDict)
        {
            if (Array.IndexOf(excepts, friend.Value.friendType) < 0)
            {
                return true;
            }
        }
        return false;
    }

    public string GetFriendTypeKey(int uid)
    {
        // The player's own uid is checked before the table. Union entries map to "family" and
        // other stored entries to "friend".
        if (uid == Global.userData.uid)
        {
            return "self";
        }
        if (HasFriendButUnion(uid))
        {
            return "friend";
        }
        if (HasFriendIncludingUnion(uid))
        {
            return "family";
        }
        return "none";
    }

    public bool HasApplyAddFriend(int uid)
    {
        // Answers from the uids recorded by successful ApplyAddFriend calls this session, not from
        // server state.
        return _applyAddUidSet.Contains(uid);
    }
    #endregion

    #region 请求列表
    public int ApplyListCount
    {
        get { return _applyList.Count; }
    }

    public bool HasFriendApplyNotManaged()
    {
        for (int i = 0; i < _applyList.Count; i++)
        {
            // True as soon as one application still has getApply status.
            if (_applyList[i].status == RelationData.inviteStatus.getApply)
            {
                return true;
            }
        }
        return false;
    }

    public int GetFriendApplyNotManagedNum()
    {
        int num = 0;
        for (int i = 0; i < _applyList.Count; i++)
        {
            // Counts the applications that still have getApply status.
            if (_applyList[i].status == RelationData.inviteStatus.getApply)
            {
                ++num;
            }
        }
        return num;
    }

    public RelationData GetApplyDataByIndex(int index)
    {
        // An out-of-range index returns a fresh empty RelationData instead of throwing.
        if (index < 0 || index >= ApplyListCount)
        {
            return new RelationData(new JsonData());
        }
        return _applyList[index];
    }
    #endregion

    #region 推荐列表
    public int RecommendListCount
    {
        get
        {
            // Sums the items over all cached pages and skips null lists.
            int count = 0;
            foreach (List<RelationData> list in _recommendList.Values)
            {
                if (list != null)
                {
                    count += list.Count;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Treats the pages as one list in the dictionary's enumeration order, subtracting each page's
    /// size until the index falls inside a page. Example: with pages of 10 and 10, index 13 skips
    /// the first page (13 - 10 = 3) and returns item 3 of the second. A negative index, or one past
    /// the end, gives an empty RelationData.
    /// </summary>
    public RelationData GetRecommendDataByIndex(int index)
    {
        if (index < 0)
        {
            return new RelationData(new JsonData());
        }

        foreach (List<RelationData> list in _recommendList.Values)
        {
            if (index >= list.Count)
            {
                index -= list.Count;
            }
            else
            {
                return list[index];
            }
        }

        return new RelationData(new JsonData());
    }

    /// <summary>
    /// Returns the cached page-0 list itself, not a copy, so changes made by the caller affect the
    /// cache. When page 0 is absent it returns a new empty list.
    /// </summary>
    public List<RelationData> GetRecommendsIn1stPage()
    {
        if (!_recommendList.ContainsKey(0) || _recommendList[0] == null)
        {
            return new List<RelationData>();
        }

        return _recommendList[0];
    }
    #endregion
}
