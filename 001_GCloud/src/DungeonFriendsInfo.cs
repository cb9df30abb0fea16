/*
 * Holds one friend's dungeon run, parsed from server JSON. It also keeps the friend's locally
 * known data and the damage each listed player dealt.
 */
using System.Collections.Generic;
using LitJson;

// A friend's dungeon run in the friends schedule list.
public class DungeonFriendsInfo
{
    public string id;
    public int uid;
    public int remainTime;
    public int totalHp;
    public int remainHp;
    public int hasInvite;
    // 0 running, -1 completed, -2 failed.
    public int status;
    public FriendData friendData;
    public List<DungeonDamageInfo> damageList = new List<DungeonDamageInfo>();

    /// <summary>
    /// Missing fields fall back to an empty string or 0, so an absent status reads as running.
    /// Calling this again rebuilds the damage list instead of appending to it.
    /// </summary>
    public void InitData(JsonData json)
    {
        id = JsonUtils.GetString(json, "dungeon_id", string.Empty);
        uid = JsonUtils.GetInt(json, "uid", 0);
        remainTime = JsonUtils.GetInt(json, "remain_time", 0);
        totalHp = JsonUtils.GetInt(json, "hp", 0);
        remainHp = JsonUtils.GetInt(json, "remain_hp", 0);
        hasInvite = JsonUtils.GetInt(json, "invite", 0);
        status = JsonUtils.GetInt(json, "status", 0);
        friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
        damageList.Clear();
        JsonData[] players = JsonUtils.GetArray(json, "player_list");
        // When there is no player_list, damageList stays empty after the Clear above.
        if (players != null)
        {
            foreach (JsonData item in players)
            {
                damageList.Add(new DungeonDamageInfo(item));
            }
        }
    }
}
