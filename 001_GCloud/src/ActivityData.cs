/*
 * Holds one activity entry built from a server JSON object: its id, position, sort order, red-dot
 * flag, countdown and island gates. The JSON constructor also passes the "olTime" and "box"
 * entries to their own data holders, and keeps the box's visibility for isShow. isShow combines
 * the done and stay flags, rules for particular ids and the current island. CompareTo lets lists
 * of entries be sorted by order.
 */
using System;
using UnityEngine;
using LitJson;

public class ActivityData : IComparable {
    public string id;
    public bool notice;
    public int order;
    public bool needShowRemain;
    public FucUnlockData fucUnlockData;
    public ActivityType position;
    public DateTime backTime;
    public int remain;
    public DungeonInviteData dungeonInviteData = new DungeonInviteData();
    public string content;
    public bool permanent;
    public bool isDone;
    private bool _priorShow;
    public int openIslandID;
    public int showIslandID;
    public string start;
    public string end;
    public int flick;
    public JsonData original;
    public string minVersion;

    /// <summary>
    /// Only this constructor creates a FucUnlockData; the id/type/order constructor leaves
    /// fucUnlockData null.
    /// </summary>
    public ActivityData() {
        fucUnlockData = new FucUnlockData();
    }

    public ActivityData(string actId, ActivityType actType, int actOrder) {
        id = actId;
        position = actType;
        order = actOrder;
    }

    public ActivityData(JsonData json) {
        original = json;
        id = JsonUtils.GetString(json, "id", string.Empty);
        notice = JsonUtils.GetInt(json, "redStatus", 0) == 1;
        fucUnlockData = MonoSingleton<FucUnlockMgr>.Instance.GetUnlockDataById(id);
        // The countdown is stored as the server's remaining seconds plus the local time they
        // arrived, so remainSecond can subtract the time elapsed since.
        needShowRemain = json.Keys.Contains("remainTime");
        if (needShowRemain) {
            backTime = DateTime.Now;
            remain = JsonUtils.GetInt(json, "remainTime", 0);
        }
        position = (ActivityType) JsonUtils.GetInt(json, "position", 0);
        order = JsonUtils.GetInt(json, "order", 0);
        permanent = JsonUtils.GetInt(json, "stay", 0) == 1;
        isDone = JsonUtils.GetInt(json, "done", 0) != 0;

        if (id.Equals("olTime")) {
            CoroutineProxy.Start(OnlineData.SetContent(json));
        }
        if (id.Equals("box")) {
            OnlineBoxData.Instance.SetData(json);
            _priorShow = OnlineBoxData.Instance.IsShow;
        }

        flick = JsonUtils.GetInt(json, "flick", 0);
        minVersion = JsonUtils.GetString(json, "minVersion", string.Empty);
        if (json.Keys.Contains("dis")) {
            // For example, a "dis" value of 15 yields the content "+15%".
            content = string.Format("+{0}%", JsonUtils.GetString(json, "dis", string.Empty));
        }
        openIslandID = JsonUtils.GetInt(json, "open", 0);
        showIslandID = JsonUtils.GetInt(json, "show", 0);
        start = JsonUtils.GetString(json, "start", string.Empty);
        end = JsonUtils.GetString(json, "end", string.Empty);
    }

    public int remainSecond {
        get {
            // For example, a remain of 100 read 30 seconds ago gives 70; the result keeps falling
            // below zero once the time has run out.
            return this.remain - (int) (DateTime.Now - this.backTime).TotalSeconds;
        }
    }

    public bool isShow {
        get {
            // A finished entry stays visible only when its "stay" flag was 1.
            if (isDone && !permanent) {
                return false;
            }

            switch (id)
            {
                case "box":
                case "firstPay":
                case "callBack":
                    // These ids use the flag taken from the box data or set through SetShowStatus,
                    // not the island check.
                    return _priorShow;
                case "dungeon":
                case "family":
                case "slingshot":
                case "pet":
                    return MonoSingleton<FucUnlockMgr>.Instance.IsActOpen(id, false);
                case "task":
                    return true;
                case "unlock":
                    return MonoSingleton<FucUnlockMgr>.Instance.curUnlockData != null;
            }
            // Other ids appear once the player's island id reaches the "show" value; a missing
            // "show" reads as 0.
            return showIslandID <= Global.islandData.islandId;
        }
    }

    public void SetShowStatus(bool isShow) {
        _priorShow = isShow;
    }

    public int CompareTo(object obj) {
        ActivityData other = obj as ActivityData;
        if (other != null) {
            // Sorts ascending by order; an object that is not an ActivityData goes to
            // int.CompareTo, which accepts only a boxed int or null.
            return order.CompareTo(other.order);
        }
        return order.CompareTo(obj);
    }

}
