using LitJson;

// One entry of the dungeon reward list; type is "reward", "rewardDone" or "rewardOut".
public class DungeonRewardInfoItem
{
    public string uid;
    public string name;
    public int damage;
    public string fbpic;
    public string id;
    public JsonData rewardJson;
    public string type;
}
