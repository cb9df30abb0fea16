using LitJson;

// A friend that can be invited to the player's dungeon.
public class DungeonFriendInviteInfoItem
{
    public int uid;
    // True when the friend has reached the island the dungeon needs.
    public bool isMeetIsland;
    public FriendData friendData;

    public void InitData(JsonData json)
    {
        uid = JsonUtils.GetInt(json, "uid", 0);
        isMeetIsland = JsonUtils.GetInt(json, "meet", 0) == 1;
        friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
    }
}
