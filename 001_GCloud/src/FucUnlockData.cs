/*
 * One unlockable function entry. The JSON constructor reads only id, star and index, with empty or
 * zero defaults, and the other fields are set later.
 */
using LitJson;

public class FucUnlockData {
    public string id;
    public int star;
    public int index;
    public bool isUnlock;
    public ActivityType position;
    public int order;
    public FucUnlockData() {
    }
    public FucUnlockData(JsonData json) {
        id = JsonUtils.GetString(json, "id", string.Empty);
        star = JsonUtils.GetInt(json, "star", 0);
        index = JsonUtils.GetInt(json, "index", 0);
    }
}
