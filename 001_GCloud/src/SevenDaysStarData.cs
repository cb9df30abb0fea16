/*
 * Holds the state of a star-unlock reward activity in a lazily created singleton. SetData parses
 * the server JSON into one StarBoxData per box, and later star-change and claim calls update those
 * boxes in place. Status 0 is treated as locked, 1 as claimable and 2 as claimed; any locked box
 * whose star requirement the player's stars meet is promoted to 1 locally and announced through
 * StarUpGetBoxReward with its 1-based number. Recounts publish ActivitiesUpdate, and when exactly
 * three boxes are claimed the activity is marked done and the StarChanged listener is removed.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;
using DG.Tweening.Core;


public class StarBoxData
{
    public int star;
    public int status;
    /// <summary>
    /// Each key of rewardJson mapped to its value read as a long; rewardJson keeps the raw object
    /// alongside it.
    /// </summary>
    public Dictionary<string, long> rewards;
    public JsonData rewardJson;
}

public class SevenDaysStarData
{
    private static SevenDaysStarData mInstance;
    public List<StarBoxData> starBoxData;
    private int _remainDay;
    private int _remainTime;

    private DataCDTime _mDataCDtime;

	private int _canGetRewardNum=0;
    public SevenDaysStarData()
    {
        starBoxData = new List<StarBoxData>();
    }

    public static SevenDaysStarData Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new SevenDaysStarData();
            }
            return mInstance;
        }
    }

    public bool CanGetReard
    {
        get { return _canGetRewardNum>0; }
    }

    public int RemainDay
    {
        get { return _remainDay; }
    }

    public DataCDTime MDataCDtime
    {
        get { return _mDataCDtime; }
    }
    /// <summary>
    /// Replaces every box and the timer with the server data; a missing remainDay or remainTime
    /// reads as 0.
    /// </summary>
    public void SetData(JsonData json)
    {
        EventCenter.AddListener("StarChanged", OnStarChange);

        starBoxData.Clear();
        JsonData[] arr = JsonUtils.ToArray(JsonUtils.GetJson(json, "detail"));
        
        _remainDay = JsonUtils.GetInt(json, "remainDay", 0);
        _remainTime = JsonUtils.GetInt(json, "remainTime", 0);
        _mDataCDtime = new DataCDTime() { RemainTime = _remainTime };


        int canGetRewardNum = 0;
	    int getRewardNum = 0;
        List<int> unlockedBoxes = new List<int>();
        for (int k = 0; k < arr.Length; k++)
        {
            JsonData obj = arr[k];
            StarBoxData data = new StarBoxData();
            data.star = JsonUtils.GetInt(obj, "star", 0);
            data.status = JsonUtils.GetInt(obj, "status", 0);

		    //更新本地服务器上的星星等级
		    if (Global.userData.stars >= data.star && data.status==0)
		    {
		    	data.status = 1;
			    unlockedBoxes.Add(k + 1);
		    }

            if (data.status == 1)
            {
                canGetRewardNum++;
            }
            if (data.status == 2)
            {
                getRewardNum++;
            }

            JsonData rewardJson = JsonUtils.GetJson(obj, "reward");
            data.rewards = new Dictionary<string, long>();
            data.rewardJson = rewardJson;
            // A box with no reward object keeps an empty reward list.
            if (rewardJson != null)
            foreach (string key in rewardJson.Keys)
            {
                data.rewards[key] = JsonUtils.GetLong(rewardJson, key, 0);
            }
            starBoxData.Add(data);
        }
        // SetData posts no ActivitiesUpdate; that happens only on later recounts from star changes
        // or claims.
        _canGetRewardNum = canGetRewardNum;
        SetIsShow(getRewardNum);
        foreach (int boxNum in unlockedBoxes)
        {
            EventCenter.Invoke("StarUpGetBoxReward", boxNum);
        }
    }

    private void SetIsShow(int getNum)
    {
        
    }

    /// <summary>
    /// Rebuilds the claimable count from scratch each time, so it never drifts from the box
    /// statuses.
    /// </summary>
    private void SetGetREwardNum()
    {
        _canGetRewardNum = 0;
        int getNum = 0;
        for (int k = 0; k < starBoxData.Count; k++)
        {
            if (starBoxData[k].status == 1)
            {
                _canGetRewardNum++;
            }
            if (starBoxData[k].status == 2)
            {
                getNum++;
            }
        }
        SetIsShow(getNum);

		//七天活动
        if (getNum == 3)
        {
            EventCenter.Invoke("ActivitiesUpdate", Utils.Hash(new object[] { "id", "starUp", "show", false ,"done",true}));
            EventCenter.RemoveListener("StarChanged", OnStarChange);
        }
        else
        {
            EventCenter.Invoke("ActivitiesUpdate", Utils.Hash(new object[] { "id", "starUp", "notice", _canGetRewardNum > 0 }));
        }
    }

    /// <summary>
    /// Promotes any newly reachable locked boxes and announces each one before recounting.
    /// </summary>
    private void OnStarChange(object obj)
    {
	    for (int k = 0; k < starBoxData.Count; k++)
	    {
		    //更新本地服务器上的星星等级
		    if (Global.userData.stars >= starBoxData[k].star && starBoxData[k].status==0)
		    {
                starBoxData[k].status = 1;
			    EventCenter.Invoke("StarUpGetBoxReward",(k+1));
		    }
	    }
        SetGetREwardNum();
    }

    /// <summary>
    /// The index is 1-based, matching the numbers sent with StarUpGetBoxReward; the box is marked
    /// claimed, recounted, then announced again.
    /// </summary>
    public void UpdateBoxData(int index)
    {
        starBoxData[index - 1].status = 2;
        SetGetREwardNum();
        EventCenter.Invoke("StarUpGetBoxReward", index);
    }
}
