using LitJson;

// The reward the server granted for the last dungeon reward claim.
public class DungeonGetReward
{
    public JsonData rewardJson;
}
