/*
 * Keeps the cumulative daily sign-in reward state in a lazily created singleton that fetches the
 * reward list from the server and reports it to the activity list. Instance builds the model, and
 * the model subscribes to logout and new-day events. A new day triggers ReqeustData, whose
 * response fills datas, DayIndex and Rewarded and then calls UpdateNotice. GetReward marks the day
 * as claimed when the server succeeds. Logout drops the singleton, so the next Instance access
 * starts over.
 */
using UnityEngine;
using LitJson;
using System;
using UnityEngine.Events;

/// <summary>
/// One reward entry parsed from a server JSON object; a fresh instance holds null strings and zero
/// numbers, and the model hands such instances out for missing entries.
/// </summary>
public class SignRewardData
{
    public string Reward { get; private set; }
    public int Num { get; private set; }
    public string Img { get; private set; }
    public int PetId { get; private set; }
    /// <summary>
    /// Walks every key of the object: a petId key fills PetId from its num field, and any other key
    /// is taken as the reward name with its num and img; if there are several non-petId keys, the
    /// last one enumerated wins.
    /// </summary>
    public void SetReward(JsonData json)// reward data, judge if have a pet
    {
        foreach (string key in json.Keys)
        {
            if (key.Equals("petId"))
            {
                PetId = JsonUtils.GetInt(json[key], "num");
            }
            else
            {
                Reward = key;
                Num = JsonUtils.GetInt(json[key], "num");
                Img = JsonUtils.GetString(json[key], "img");
            }
        }                      
    }
}
public class DailySignModel {
    static DailySignModel s_model;
    SignRewardData[] datas;
    public int DayIndex { get; private set; }
    public bool Rewarded { get; private set; }
    public bool Requesting { get; private set; }
    /// <summary>
    /// Set true only after a successful response; lastData returns an empty entry until then.
    /// </summary>
    public bool IsDataBack { get; private set; }
    
    DailySignModel()
    {
        datas = new SignRewardData[0];
        IsDataBack = false;
        Requesting = false;
        // Both listeners are removed again in OnLogout, so each instance subscribes once for its
        // lifetime.
        EventCenter.AddListener("Logout", OnLogout);
        EventCenter.AddListener("NewDays", OnNewDay);
    }
    public static DailySignModel Instance
    {
        get
        {
            if(s_model == null)
            {
                s_model = new DailySignModel();                
            }
            return s_model;
        }
    }
    public SignRewardData CurData
    {
        get
        {
            // An out-of-range DayIndex yields an empty entry instead of throwing; this includes
            // the time before any data arrives, when datas is empty.
            if(DayIndex < 0 || DayIndex >=datas.Length)
            {
                return new SignRewardData();
            }
            if (datas[DayIndex] == null)
            {
                return new SignRewardData();
            }
            return datas[DayIndex];
        }
    }
    public SignRewardData lastData
    {
        get
        {
            if (!IsDataBack || datas.Length <= 0)
            {
                return new SignRewardData();
            }
            return datas[datas.Length - 1];
        }
    }
    void OnLogout(object obj)
    {
        datas = new SignRewardData[0];
        // Clearing the static reference makes the next Instance call build a new model with fresh
        // listeners and no data.
        s_model = null;
        EventCenter.RemoveListener("Logout", OnLogout);
        EventCenter.RemoveListener("NewDays", OnNewDay);
    }
     
    void OnNewDay(object args)
    {
        ReqeustData();
    }
    public SignRewardData GetData(int index)
    {
        if(index < 0 || index >= datas.Length)
        {
            return new SignRewardData();
        }
        if (datas[index] == null)
        {
            return new SignRewardData();
        }
        return datas[index];
    }
   
    public void ReqeustData()
    {
        // Prevents overlapping requests; the flag is reset in both the failure and the success
        // path of the callback.
        if (Requesting)
        {
            return;
        }
        Requesting = true;
        WWWForm form = new WWWForm();
        form.AddField("id", "CumuReward");
        HTTP.Submit("action/detail/", form, json => {
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                Requesting = false;
                return;
            }
            json = JsonUtils.GetJson(json, "data");
            DayIndex = JsonUtils.GetInt(json, "count");
            Rewarded = JsonUtils.GetInt(json, "isReward") > 0;
            var rewardList = JsonUtils.GetArray(json, "rewardList");
            // The array is rebuilt to the length of the server list; entries that are JSON arrays
            // stay null, and GetData and CurData turn them into empty entries.
            datas = new SignRewardData[rewardList.Length];
            for (int i = 0; i < datas.Length; i++)
            {
                //json对象
                if (rewardList[i].IsArray == false)
                {
                    datas[i] = new SignRewardData();
                    datas[i].SetReward(rewardList[i]);
                }
            }
            IsDataBack = true;
            Requesting = false;
            UpdateNotice();
        });
    }
    public void UpdateNotice()
    {
        if (ActivityCenter.mInstance == null || datas == null)
        {
            return;
        }

        // Done is reported when no claim is pending and the current day is the last one; for
        // example, seven rewards with DayIndex 6 and Rewarded true give done true and notice
        // false.
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "CumuReward",
            "done", !canReward && DayIndex == datas.Length - 1, "notice", canReward));
    }
    public bool canReward
    {
        get
        {
            // datas is assigned a non-null array in the constructor and in every reset shown here,
            // so this in effect means today has not been claimed yet.
            return datas != null && !Rewarded;
        }
    }
    public void GetReward(Action<JsonData> callBack)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", "CumuReward");
        HTTP.Submit("action/reward/", form, json=> {
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                // Only a zero result code records daily-task progress and marks today as claimed;
                // the callback receives the raw JSON either way.
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "daiyBouns"));
                Rewarded = true;
            }
            callBack(json);
        });
    }
}
