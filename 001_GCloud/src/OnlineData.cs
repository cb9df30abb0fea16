/*
 * Keeps one lazily created instance holding the online-time activity's reward list and the
 * player's counters, and exposes them through static properties that fall back to defaults (null,
 * 0, -1 or true) while no instance exists. Init or RefreshData creates the instance and runs the
 * init coroutine, which posts id "olTime" to "action/detail/" and, on a zero result, passes the
 * "data" node to Parse. Parse rebuilds the rewards, reads the user counters and raises
 * "ActivitiesUpdate". CleanData drops the instance, while ClearRewardData drops only the list so
 * isDataBack turns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class OnlineData
{
    private static OnlineData s_onlineData;
    private ActivityData _actData;

    private List<OnlineReward> _datas;
    private int _count;
    private int _tili;
    private bool _mEndGain = true;
    private int _mMaxPlayCount;
    private string _time;
    private int _worthReward;
    private int _timeRemain;
    private int _rewardIndex = -1;

    public static List<OnlineReward> Data
    {
        get { return (s_onlineData == null) ? null : s_onlineData._datas; }
    }

    public static int leftCount
    {
        get { return (s_onlineData == null) ? 0 : s_onlineData._count; }
        set
        {
            if (s_onlineData == null)
            {
                return;
            }

            s_onlineData._count = value;
        }
    }

    public static int needTili
    {
        get { return (s_onlineData == null) ? 0 : s_onlineData._tili; }
        set
        {
            if (s_onlineData == null)
            {
                return;
            }

            // Negative values clamp to 0, e.g. -3 becomes 0, and reaching 0 starts a fresh Init
            // request.
            s_onlineData._tili = Mathf.Max(value, 0);

            if (s_onlineData._tili == 0)
            {
                Init();
            }
        }
    }

    public static bool endGain
    {
        // With no instance this reports true.
        get { return (s_onlineData == null) || s_onlineData._mEndGain; }
        set
        {
            if (s_onlineData == null)
            {
                return;
            }

            s_onlineData._mEndGain = value;
        }
    }

    public static int MaxPlayCount
    {
        get { return (s_onlineData == null) ? 0 : s_onlineData._mMaxPlayCount; }
    }

    public static string onlineTime
    {
        get { return (s_onlineData == null) ? null : s_onlineData._time; }
    }

    public static int bestWorthReward
    {
        get { return (s_onlineData == null) ? -1 : s_onlineData._worthReward; }
    }

    public static string timeRemain
    {
        get
        {
            // Null means the activity data says not to show a countdown; with no activity data, -1
            // is passed on instead.
            if (s_onlineData == null || (s_onlineData._actData != null && !s_onlineData._actData.needShowRemain))
            {
                return null;
            }

            s_onlineData._timeRemain = s_onlineData._actData != null ? s_onlineData._actData.remainSecond : -1;
            return Utils.SecondToHMS(s_onlineData._timeRemain);
        }
    }

    public static OnlineReward reward
    {
        // _rewardIndex is zero-based, set by SetReward.
        get { return (s_onlineData == null || s_onlineData._rewardIndex < 0 || Data == null) ? null : Data[s_onlineData._rewardIndex]; }
    }

    public static bool isDataBack
    {
        get { return s_onlineData != null && !ReferenceEquals(s_onlineData._datas, null); }
    }

    public static JsonData rewardPHP;

    public static void SetReward(int index, JsonData json)
    {
        if (s_onlineData == null)
        {
            return;
        }

        // Callers pass a one-based index, so SetReward(1, json) selects Data[0].
        s_onlineData._rewardIndex = index - 1;
        rewardPHP = json;
    }

    public static void Init()
    {
        if (s_onlineData == null)
        {
            s_onlineData = new OnlineData();
        }

        CoroutineProxy.Start(s_onlineData.init());
    }

    IEnumerator init()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", "olTime");

        HTTPOperation httpRequest = HTTP.Submit ("action/detail/", form);
        yield return httpRequest;
        JsonData json = httpRequest.GetJsonData ();

        // On a nonzero result _datas is left as it was, so isDataBack keeps its previous value.
        if (JsonUtils.GetRequestRet(json) != 0)
        {
            yield break;
        }

        // The list is replaced before parsing, so rewards from an earlier request are discarded.
        _datas = new List<OnlineReward>();
        json = JsonUtils.GetJson(json, "data");
        _actData = ActivityModule.instance.GetActivityData("olTime");
        Parse(json);
    }

    public static IEnumerator RefreshData()
    {
        if (s_onlineData == null)
        {
            s_onlineData = new OnlineData();
        }

        yield return s_onlineData.init();
    }

    void Parse(JsonData json)
    {
        JsonData rewardArrJson = JsonUtils.GetJson(json, "rewardArr");
        JsonData picJson = JsonUtils.GetJson(json, "pic");

        if (rewardArrJson == null || picJson == null)
        {
            // A missing "rewardArr" or "pic" with no parsed rewards leaves _datas null, so
            // isDataBack stays false.
            if (_datas.Count <= 0)
            {
                _datas = null;
            }

            return;
        }

        foreach (string key in rewardArrJson.Keys)
        {
            OnlineReward temp = new OnlineReward();
            temp.index = Convert.ToInt32(key);

            string picText = JsonUtils.GetString(picJson, key, string.Empty);
            temp.img = picText;

            string rewardText = JsonUtils.GetString(rewardArrJson, key, string.Empty);
            string[] words = rewardText.Split(',');

            // A three-part entry such as "a,b,5" uses its second and third parts (type "b", num
            // 5); otherwise "gold,100" gives type "gold", num 100.
            if (words.Length == 3)
            {
                temp.type = words[1];
                temp.num = Convert.ToInt32(words[2]);
            }
            else
            {
                temp.type = words[0];
                temp.num = Convert.ToInt32(words[1]);
            }

            _datas.Add(temp);
        }

        // Turns the one-based "worth" into a zero-based index; a missing value gives -1, the same
        // as bestWorthReward's default.
        _worthReward = JsonUtils.GetInt(json, "worth", 0) - 1;
        
        json = JsonUtils.GetJson(json, "userData");
        leftCount = JsonUtils.GetInt(json, "leftCount", 0);
        // Written to the field directly, since the needTili setter would restart Init whenever the
        // value is 0.
        _tili = JsonUtils.GetInt(json, "needTili", 0);
        _mEndGain = JsonUtils.GetInt(json, "todayEnd", 0) == 1;
        _mMaxPlayCount = JsonUtils.GetInt(json, "maxPlayCount", 0);

        // "notice" is set while plays remain; "done" only when none remain and today's gains have
        // ended.
        EventCenter.Invoke("ActivitiesUpdate",
                           Utils.Hash(
                                      "id","olTime",
                                      "notice",leftCount > 0,
                                      "done",leftCount <= 0 && endGain
                                      )
                           );
    }

    public static IEnumerator SetContent(JsonData json)
    {
        // Waits one frame at a time until Init or RefreshData has created the instance.
        while (s_onlineData == null)
        {
            yield return 0;
        }

        s_onlineData._time = string.Format("{0}-{1}", JsonUtils.GetString(json, "actStart", string.Empty), JsonUtils.GetString(json, "actEnd", string.Empty));
    }

    public static void ClearRewardData()
    {
        if (s_onlineData != null)
        {
            if (!ReferenceEquals(s_onlineData._datas, null))
            {
                s_onlineData._datas = null;
            }
        }
    }

    public static void CleanData()
    {
        s_onlineData = null;
    }
}
