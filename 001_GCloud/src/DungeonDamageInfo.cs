using LitJson;

// One player's damage on a dungeon boss, as the server lists it in "player_list".
public class DungeonDamageInfo
{
    public string uid;
    public string name;
    public int damage;
    // Set when this entry changed in the latest update, so the ranking can mark it.
    public bool hasChange;

    public DungeonDamageInfo(JsonData json)
    {
        uid = JsonUtils.GetString(json, "uid", string.Empty);
        name = JsonUtils.GetString(json, "name", string.Empty);
        damage = JsonUtils.GetInt(json, "damage", 0);
    }
}
