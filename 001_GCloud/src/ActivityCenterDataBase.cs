/*
 * Holds the fields the activity entries share, read from JSON: id, red-dot notice, an optional
 * countdown and an optional discount label. Subclasses run this constructor first.
 */
using LitJson;
using System;
using UnityEngine.UI;

public class ActivityCenterDataBase
{
    public string id;
    public bool notice;
    public bool needShowRemain;
    public DateTime backTime;
    public int remain;//活动剩余时间
    public string content;//加青100%

    public ActivityCenterDataBase(JsonData json)
    {
        id = JsonUtils.GetString(json, "id");
        notice = JsonUtils.GetInt(json, "redStatus") == 1;
        needShowRemain = json.Keys.Contains("remainTime");
        if(needShowRemain)
        {
            // The arrival time is stored so remainSecond can subtract the seconds elapsed since
            // then.
            backTime = DateTime.Now;
            remain = JsonUtils.GetInt(json, "remainTime");
        }
        if(json.Keys.Contains("dis"))
        {
            // Example: dis "20" gives content "+20%".
            content = string.Format("+{0}%", JsonUtils.GetString(json, "dis"));
        }
    }    

    public int remainSecond
    {
        get
        {
            // Example: remain 300 read 120.6 seconds ago gives 300 - 120 = 180. The result keeps
            // dropping below zero after the time runs out.
            int seconds = (int)((DateTime.Now - backTime).TotalSeconds);
            return (remain - seconds);
        }
    }   
}
