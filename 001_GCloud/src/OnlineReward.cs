/*
 * Holds one parsed reward; json builds a new object mapping type to num, e.g. {"gold":100}.
 */
using LitJson;

public class OnlineReward
{
    public JsonData json
    {
        get
        {
            JsonData newJson = new JsonData();
            newJson.SetJsonType(JsonType.Object);

            newJson[type] = num;
            return newJson;
        }
    }

    public int index;
    public string img;
    public string type;
    public int num;
}
