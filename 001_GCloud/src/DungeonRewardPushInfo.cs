using LitJson;

// The pushed result of a finished dungeon: its id, the player's damage, rank and reward.
public class DungeonRewardPushInfo
{
    public string Id;
    public int myDamage;
    public int myRank;
    public int status;
    public JsonData rewardJson;
}
