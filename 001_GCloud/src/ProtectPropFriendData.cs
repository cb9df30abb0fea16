/*
 * Holds one friend's protect-prop state on the client: the cached server status, the ask-protect
 * state and a locally computed expiry. ParseFriendList builds entries from a server object keyed
 * by friend uid, and the FriendData constructor makes a default entry. Status hides the cached
 * status once the expiry passes. The Is... properties derive from askProtectStatus and Status.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class ProtectPropFriendData : FriendsItemData
{
    public ProtectPropFriendData(int friendUid, JsonData json)
        : base(friendUid, json)
    {
        this.uid = friendUid;
        friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);

        _cacheServerStatus = (FriendProtectPropStatus)JsonUtils.GetInt(json, "state");
        askProtectStatus = (FriendAskProtectStatus)JsonUtils.GetInt(json, "askProtect");

        // The server sends only a duration, so the expiry is fixed from local time at parse:
        // LocalTimeStamp 1000 plus time 3600 gives 4600.
        timeoutTimestamp = NewDays.LocalTimeStamp + JsonUtils.GetInt(json, "time");
    }

    public ProtectPropFriendData(FriendData data)
        : base(data)
    {
        uid = data.uid;
        friendData = data;

        _cacheServerStatus = FriendProtectPropStatus.Normal;
        askProtectStatus = FriendAskProtectStatus.None;
        // An expiry of 0 makes Status read Normal for any positive local time, even after the
        // setter stores another status.
        timeoutTimestamp = 0;
    }

    public static List<ProtectPropFriendData> ParseFriendList(JsonData json)
    {
        List<ProtectPropFriendData> list = new List<ProtectPropFriendData>();
        if (json != null && json.Count > 0)
        {
            var keysEnum = json.Keys.GetEnumerator();
            while (keysEnum.MoveNext())
            {
                // int.Parse throws on a non-integer key, and keys that HasFriendButUnion rejects
                // are skipped.
                int key = int.Parse(keysEnum.Current);
                if (!MonoSingleton<FriendMgr>.Instance.HasFriendButUnion(key))
                    continue;
                JsonData subJson = JsonUtils.GetJson(json, keysEnum.Current);
                list.Add(new ProtectPropFriendData(key, subJson));
            }
        }

        return list;
    }

    public FriendAskProtectStatus askProtectStatus;
    public long timeoutTimestamp;   // 失效时间戳：仅为伪倒计时，服务器没有推送过来失效时间戳，只有保护时间（time字段）
    
    private FriendProtectPropStatus _cacheServerStatus; // 缓存服务器端返回来的状态，不考虑客户端时间
    public FriendProtectPropStatus Status
    {
        get
        {
            // With an expiry of 4600, a read at 4599 returns the cached status and a read at 4600
            // returns Normal.
            if (timeoutTimestamp > NewDays.LocalTimeStamp)
                return _cacheServerStatus;
            else
                return FriendProtectPropStatus.Normal;
        }
        set
        {
            _cacheServerStatus = value;
        }
    }

    public bool IsAskingHisProtect
    {
        get
        {
            return askProtectStatus == FriendAskProtectStatus.AskHisProtect
            || (FriendAskProtectStatus.AskEachOther == askProtectStatus);
        }
    }
    public bool IsAskingMyProtect
    {
        get
        {
            return askProtectStatus == FriendAskProtectStatus.AskMyProtect
            || (FriendAskProtectStatus.AskEachOther == askProtectStatus);
        }
    }

    public bool IsUnderMyProtect
    {
        get
        {
            return FriendProtectPropStatus.ProtectedByMe == Status;
        }
    }
}
