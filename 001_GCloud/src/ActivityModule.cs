/*
 * Keeps the client's activity list, fetched from the server by LoadDatas and held in a lazily
 * created singleton. ParseData builds an ActivityData for each entry of "lists", stores it in
 * allDatas by id, and DispatchAct files it into one per-position dictionary. PreProcessAct then
 * runs per-id setup, which may change notice, isDone or show status. Later, OnNumUpdate applies
 * partial updates by id, the Get*DataList methods return order-sorted snapshots, and ClearData
 * empties the maps and drops the singleton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using XLua;


public class ActivityModule
{
    /// <summary>
    /// Created on first access to instance and reset to null by ClearData.
    /// </summary>
    private static ActivityModule _instance;
    /// <summary>
    /// Holds every parsed activity by id regardless of position; the category maps below hold the
    /// same objects, so updates through allDatas show up in them too.
    /// </summary>
    private Dictionary<string, ActivityData> allDatas = new Dictionary<string, ActivityData>();
    private Dictionary<string, ActivityData> actDatas = new Dictionary<string, ActivityData>();
    private Dictionary<string, ActivityData> extDatas = new Dictionary<string, ActivityData>();
    private Dictionary<string, ActivityData> payServerDatas = new Dictionary<string, ActivityData>();
    private Dictionary<string, ActivityData> actServerDatas = new Dictionary<string, ActivityData>();
    private Dictionary<string, ActivityData> taskDatas = new Dictionary<string, ActivityData>();
    private Dictionary<string, ActivityData> hideDatas = new Dictionary<string, ActivityData>();
    private JsonData _openDatas;

    public static ActivityModule instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ActivityModule();
            }
            return _instance;
        }
    }

    public JsonData openDatas
    {
        get { return _openDatas; }
        set { _openDatas = value; }
    }

    /// <summary>
    /// Stores the open configuration and forwards the same JSON to UnionManager.
    /// </summary>
    public void SetOpenDatas(JsonData json)
    {
        openDatas = json;
        UnionManager.Instance.SetUnionOpenData(json);
    }

    /// <summary>
    /// After this, the next access to instance builds a new empty module; anyone still holding the
    /// old object keeps the cleared one.
    /// </summary>
    public void ClearData()
    {
        allDatas.Clear();
        actDatas.Clear();
        extDatas.Clear();
        taskDatas.Clear();
        hideDatas.Clear();
        payServerDatas.Clear();
        _instance = null;
    }

    public static bool isDataBack
    {
        get
        {
            if (instance.actDatas == null && instance.extDatas == null)
            {
                return false;
            }
            return true;
        }
    }

    public ActivityData GetActivityData(string activityName)
    {
        ActivityData data = null;
        if (allDatas.TryGetValue(activityName, out data))
        {
            return data;
        }
        return null;
    }

    /// <summary>
    /// Falls back in three steps: the loaded activity's openIslandID, then the "open" field of that
    /// activity's entry in openDatas (default 1), then 1 when neither exists.
    /// </summary>
    public int GetActivityOpenIslandId(string activityName)
    {
        ActivityData data = GetActivityData(activityName);
        if (data != null)
        {
            return data.openIslandID;
        }
        if (openDatas != null)
        {
            JsonData openJson = JsonUtils.GetJson(openDatas, activityName);
            if (openJson != null)
            {
                return JsonUtils.GetInt(openJson, "open", 1);
            }
        }
        return 1;
    }

    public List<ActivityData> GetActDataList()
    {
        return MakeList(actDatas);
    }

    public List<ActivityData> GetExtDataList()
    {
        return MakeList(extDatas);
    }

    public List<ActivityData> GetPayServerDataList()
    {
        return MakeList(payServerDatas);
    }

    public List<ActivityData> GetActServerDataList()
    {
        return MakeList(actServerDatas);
    }

    public List<ActivityData> GetTaskDataList()
    {
        return MakeList(taskDatas);
    }

    public List<ActivityData> GetHideDataList()
    {
        return MakeList(hideDatas);
    }

    /// <summary>
    /// Returns a new list on each call, sorted by ascending order; the items are the shared
    /// ActivityData objects. List.Sort is unstable, so entries with equal order may come back in
    /// any order.
    /// </summary>
    private List<ActivityData> MakeList(Dictionary<string, ActivityData> dic)
    {
        List<ActivityData> list = new List<ActivityData>();
        foreach (ActivityData data in dic.Values)
        {
            list.Add(data);
        }
        list.Sort((x, y) => x.order.CompareTo(y.order));
        return list;
    }

    /// <summary>
    /// Only looks in the ActList category; a "callBack" entry filed under another position returns
    /// false.
    /// </summary>
    public bool IsRecallCanGetReward()
    {
        return actDatas.ContainsKey("callBack") && actDatas["callBack"].notice;
    }

    /// <summary>
    /// Retries with a growing delay: waits of 1, 2, 3, 4 and 5 seconds follow failed attempts one
    /// to five. After the fifth wait retry becomes 6 and the coroutine ends without parsing. A
    /// reply counts as success only if it parses and its request ret is 0.
    /// </summary>
    public static IEnumerator LoadDatas()
    {
        int retry = 1;
        while (true)
        {
            HTTPOperation operation = HTTP.Submit("action/get/");
            yield return operation;
            JsonData json = operation.GetJsonData();
            if (json != null && JsonUtils.GetRequestRet(json) == 0)
            {
                instance.ParseData(json);
                yield break;
            }
            yield return new WaitForSeconds(retry++);
            if (retry > 5)
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// Entries with the same id overwrite earlier ones in allDatas and in their category map. A
    /// missing or empty "lists" leaves existing data untouched.
    /// </summary>
    private void ParseData(JsonData json)
    {
        JsonData[] lists = JsonUtils.GetArray(json, "lists");
        if (lists == null || lists.Length == 0)
        {
            return;
        }
        for (int i = 0; i < lists.Length; i++)
        {
            ActivityData data = new ActivityData(lists[i]);
            // The raw JSON entry, not the parsed ActivityData, goes to the wheel-share and
            // BeyondFri controllers.
            if (data.position == ActivityType.HideList && data.id == "wheelShare")
            {
                FriendsController.GetInstance().WheelShareController.InitMinGoldShareInfo(lists[i]);
            }
            allDatas[data.id] = data;
            DispatchAct(data);
            if (data.id == "BeyondFri")
            {
                BeyondFriendController.Instance.SetBeyondFriendData(lists[i]);
            }
        }
    }

    /// <summary>
    /// Re-files a single activity through the same path as ParseData, so its per-id setup in
    /// PreProcessAct runs again.
    /// </summary>
    public void RefreshUnlockData(ActivityData data)
    {
        allDatas[data.id] = data;
        DispatchAct(data);
    }

    private void DispatchAct(ActivityData data)
    {
        if (data == null)
        {
            return;
        }
        switch (data.position)
        {
            // HideList entries go into no category map; they are reachable only through allDatas.
            case ActivityType.HideList:
                break;
            case ActivityType.ActServerList:
                actServerDatas[data.id] = data;
                break;
            case ActivityType.ExtList:
                extDatas[data.id] = data;
                break;
            case ActivityType.ActList:
                actDatas[data.id] = data;
                break;
            case ActivityType.PayServerList:
                payServerDatas[data.id] = data;
                break;
            case ActivityType.TaskList:
                taskDatas[data.id] = data;
                break;
        }
        // Runs for every non-null activity, whatever its position.
        PreProcessAct(data);
    }

    public bool HaveActivity(string id)
    {
        if (!isDataBack)
        {
            return false;
        }
        // Reads the singleton's allDatas, not this object's.
        if (instance.allDatas != null && instance.allDatas.ContainsKey(id))
        {
            return true;
        }
        return false;
    }

    private void PreProcessAct(ActivityData data)
    {
        switch (data.id)
        {
            case "dungeon":
                EventCenter.AddListener("DungeonBeInvite", new UnityAction<object>(ActivityCenter.mInstance.ShowInvite));
                break;
            case "pic":
                UIPuzzle.mPuzzleData = new PuzzleData();
                break;
            case "slingshot":
                // Keeps the server's notice only on the day's first login.
                data.notice = data.notice && Global.userData.dailyFirstIn;
                break;
            case "olTime":
                OnlineData.Init();
                break;
            case "vip":
                VIPMgr.LoadData();
                // Non-VIP users get the activity marked done. The "show" update in UpdateActData
                // sets it back to not done.
                if (Global.userData.Vip.Status == VIPStatus.notVIP)
                {
                    data.isDone = true;
                }
                break;
            case "starUp":
                // The star data is set from the raw JSON first, so CanGetReard reflects this
                // entry.
                SevenDaysStarData.Instance.SetData(data.original);
                data.notice = SevenDaysStarData.Instance.CanGetReard;
                break;
            case "dailyTask":
                DailyTaskModule.LoadDatas();
                NoticeDailyFirstLogin(data);
                break;
            case "invite":
                NoticeDailyFirstLogin(data);
                break;
            case "callBack":
                data.SetShowStatus(HardCode.Editor_RecallOnUnity(!Global.isGuest));
                break;
            case "pet":
                if (Pet.IsShowActPetRedPoint())
                {
                    data.notice = true;
                }
                break;
            case "family":
                // Registers this activity's notice as the union task-reward flag, then turns the
                // notice on if any union red flag is set.
                UnionManager.Instance.RedController.Add(UnionRedType.TaskReward, data.notice);
                if (data.notice || UnionManager.Instance.RedController.IsRed)
                {
                    data.notice = true;
                }
                break;
            case "firstPay":
                FirstPayModel.canShow = true;
                data.SetShowStatus(UIFirstPay.model.needShow);
                if (UIFirstPay.model.needShow)
                {
                    if (UIFirstPay.model.ShowRedPoint())
                    {
                        data.notice = true;
                    }
                    data.backTime = DateTime.Now;
                    data.needShowRemain = true;
                    // Seconds left, with backTime set to the moment remain was measured. For
                    // example, timeOver 1000 and a local stamp of 400 give 600.
                    data.remain = (int)(FirstPayModel.timeOver - NewDays.LocalTimeStamp);
                }
                break;
        }
    }

    private void NoticeDailyFirstLogin(ActivityData data)
    {
        if (Global.userData.dailyFirstIn)
        {
            data.notice = true;
        }
    }

    /// <summary>
    /// Expects a Hashtable with a string "id". The refresh event fires for that id even when no
    /// activity with it is loaded.
    /// </summary>
    public void OnNumUpdate(object obj)
    {
        if (obj == null)
        {
            return;
        }
        Hashtable ht = (Hashtable)obj;
        if (!ht.ContainsKey("id"))
        {
            return;
        }
        string id = (string)ht["id"];
        if (allDatas != null && allDatas.ContainsKey(id))
        {
            UpdateActData(allDatas[id], ht);
        }
        EventCenter.Invoke("RefreshTaskCenterRedPoint", id);
    }

    private void UpdateActData(ActivityData data, Hashtable ht)
    {
        if (ht.ContainsKey("done"))
        {
            data.isDone = (bool)ht["done"];
        }
        if (ht.ContainsKey("notice"))
        {
            data.notice = (bool)ht["notice"];
        }
        // Dungeon invite info is appended only when both keys are present, and the refresh flag is
        // raised.
        if (ht.ContainsKey("curPic") && ht.ContainsKey("fbPic"))
        {
            data.dungeonInviteData.needRefresh = true;
            data.dungeonInviteData.curPic.Add((int)ht["curPic"]);
            data.dungeonInviteData.fbPic.Add((string)ht["fbPic"]);
        }
        // Only the presence of "show" matters; its value is never read, and the id decides the
        // effect.
        if (!ht.ContainsKey("show"))
        {
            return;
        }
        switch ((string)ht["id"])
        {
            case "firstPay":
                data.SetShowStatus(true);
                data.needShowRemain = true;
                data.remain = (int)(FirstPayModel.timeOver - NewDays.LocalTimeStamp);
                data.backTime = DateTime.Now;
                break;
            case "box":
                data.SetShowStatus(false);
                data.needShowRemain = true;
                break;
            case "vip":
                data.isDone = false;
                break;
        }
    }

    public void ResetActStatus()
    {
        OnlineData.ClearRewardData();
    }
}
