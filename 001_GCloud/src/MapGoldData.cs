/*
 * Holds the client-side state of the gold mine (level, cap, output, upgrade cost and uncollected
 * money), filled from server JSON by Parse. RequestData fetches the list endpoint; on success it
 * sets isDataBack, parses, and starts PearlController.Init and UIMapGold.TimeCount. RequestLevelup
 * buys the next level, and Claim sends the accumulated money to be collected. RequestData and
 * RequestLevelup share the onRequesting flag, so only one of them runs at a time. Setting curMoney
 * or levelNow pushes the change into PearlController when its instance exists.
 */
using UnityEngine;
using LitJson;
using System.Collections;

public class MapGoldData 
{

    /// <summary>
    /// Static, so it is shared by all instances. It stays false until a list request succeeds, and
    /// Request uses it to avoid fetching again.
    /// </summary>
    public static bool isDataBack { private set; get; }

    private bool onRequesting;
    private float mOutPut;
    public float output
    {
        get
        {
            return mOutPut;
        }
        set
        {
            mOutPut = value;
        }
    }
    public long maxGold;
    public long nextMaxGold;
    public long levelupCost;
    public int levelMax;
    public long outputAdd;
    private float mCurMoney;
    public float curMoney
    {
        get { return mCurMoney; }
        set
        {
            mCurMoney = value;

            if (PearlController.Instance != null)
            {
                PearlController.Instance.SetMinersStatus();
                // Fill ratio of the mine, for example 300 out of a maxGold of 1200 gives 0.25.
                PearlController.Instance.woodGoldHight = mCurMoney / maxGold;
            }
        }
    }

    private int mLevelNow;

    /// <summary>
    /// 当前购买的等级
    /// </summary>
    public int levelNow
    {
        get
        {
            return mLevelNow;
        }
        set
        {
            mLevelNow = value;

            if (PearlController.Instance != null)
            {
                PearlController.Instance.SetMinersStatus();
            }
        }
    }

    public bool isCanUpgrade
    {
        get
        {
            // For example, with money at 500 and levelupCost at 600 this returns false, and it
            // also returns false at the top level whatever the money.
            if (Global.userData.Money.Value >= this.levelupCost && levelNow != levelMax)
            {
                return true;
            }
            return false;
        }
    }

    public bool MoneyIsFull
    {
        get
        {
            return curMoney >= maxGold;
        }
    }

    public MapGoldData()
    {
        isDataBack = false;

        // A "RequestSuccess" event only causes a fetch while no data has arrived yet and no
        // request is in flight.
        EventCenter.AddListener("RequestSuccess", Request);
        EventCenter.AddListener("NewIsland", OnNewIsland);
    }

    ~MapGoldData()
    {
        EventCenter.RemoveListener("RequestSuccess", Request);
        EventCenter.RemoveListener("NewIsland", OnNewIsland);
    }

    public void Parse(JsonData json)
    {

        levelNow = JsonUtils.GetInt(json, "nowGrade", 0);
        levelMax = JsonUtils.GetInt(json, "maxGrade", 0);
        output = JsonUtils.GetFloat(json, "sumProduct", 0);
        maxGold = JsonUtils.GetLong(json, "maxProduct", 0L);
        nextMaxGold = JsonUtils.GetLong(json, "nextMaxProduct", 0L);
        outputAdd = JsonUtils.GetLong(json, "nextProduct", 0L);
        levelupCost = JsonUtils.GetLong(json, "nextUpMoney", 0L);
        // When a key is missing, curMoney, stars and total money keep their current values, while
        // the fields above fall back to 0.
        curMoney = JsonUtils.GetFloat(json, "getMoney", curMoney);
        Global.userData.__stars = JsonUtils.GetInt(json, "star", Global.userData.stars);
        Global.userData.Money.Value = JsonUtils.GetLong(json, "totalMoney", Global.userData.Money.Value);
        EventCenter.Invoke("UpdateNoticeNum", null);
    }

    void OnNewIsland(object obj)
    {
        // Clearing isDataBack first lets later Request calls fetch again if this fetch fails.
        if (levelNow == 0 && MapGoldGuide.mapGoldGuide == null)
        {
            isDataBack = false;
            CoroutineProxy.Start(RequestData());
        }
        else if (levelMax == levelNow)
            CoroutineProxy.Start(RequestData());
    }

    public void Request(object obj = null)
    {
        if (isDataBack == false && onRequesting == false)
        {
            CoroutineProxy.Start(RequestData());
        }
    }

    public IEnumerator RequestData()
    {
        // This returns early when RequestLevelup is in flight too, because both use the same flag.
        if (onRequesting)
        {
            yield break;
        }
        onRequesting = true;
        HTTPOperation opert = HTTP.Submit("mineShell/list/");
           yield return opert;
        // The flag is cleared before the result is checked, so a failed response still allows
        // another request.
        onRequesting = false;
        JsonData json = opert.GetJsonData();
        int ret = JsonUtils.GetRequestRet(json);
        if (ret == 0)
        {
            isDataBack = true;
            Parse(json);
            CoroutineProxy.Start(PearlController.Init());
            CoroutineProxy.Start(UIMapGold.TimeCount());
        }
    }

    public IEnumerator RequestLevelup()
    {
        if (onRequesting)
        {
            yield break;
        }
        onRequesting = true;
        HTTPOperation opert = HTTP.Submit("mineShell/buy/");
        yield return opert;
        onRequesting = false;
        JsonData json = opert.GetJsonData();
        int ret = JsonUtils.GetRequestRet(json);
        if (ret != 0)
        {
            if (ret == -1500)
            {
                //金钱不足则修正金钱
                TopTip.Show(Language.GetText("UI.upgrade.moneynotenough"), 2, null);
                Global.userData.Money.Value = JsonUtils.GetLong(json, "money", Global.userData.Money.Value);
            }
            // Every nonzero result ends here, including -1500 after the local money has been
            // corrected.
            NetUtils.BadNetwork();
        }
        else
        {
            // The cost is added before Parse, because Parse replaces levelupCost with the next
            // level's cost.
            Global.userData.MoneyHaveCost += levelupCost;
            Parse(json);
            EventCenter.Invoke("StarChanged", null);
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "buyShell"));
            if (json.Keys.Contains("friendRank"))
            {
                 // The panel and the rank task are triggered only when the friendRank array is
                 // non-empty.
                 if (JsonUtils.ToArray(JsonUtils.GetJson(json, "friendRank")).Length > 0)
                 {
                     EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "rankBeyondFri"));
                     BeyondFriendController.Instance.ShowBeyondFriendPanel(json);
                 }
            }
            EventCenter.Invoke("UnionShowGetFoodReward", null);
            DailyTaskModule.RecordMainMission("buyMiner", 1, string.Empty);
        }
    }


    public IEnumerator Claim()
    {
        WWWForm form = new WWWForm();
        // The amount is rounded up, so a curMoney of 12.3 sends 13.
        form.AddField("money", Mathf.CeilToInt(curMoney));
        var opert = HTTP.Submit("mineShell/money/", form);
        yield return opert;

        JsonData json = opert.GetJsonData();
        int ret = JsonUtils.GetRequestRet(json);
        if (ret == 0)
        {
            // Only realValue is taken from the server, so the gap between it and Value is the
            // collected amount recorded below. For example, 1150 against 1000 records 150.
            Global.userData.Money.realValue = JsonUtils.GetLong(json, "totalMoney", Global.userData.Money.Value);
            long retain = JsonUtils.GetLong(json, "retain", 0L);

            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "collectMine", "record", (int)(Global.userData.Money.realValue - Global.userData.Money.Value)));
            UIMapGold.uiMapGold.ClaimAni(retain);
        }
        else
        {
            NetUtils.BadNetwork();
        }
    }
}
