/*
 * Parses a food reward notification: keeps the whole JSON in reward and reads aftEnergy, goodMood
 * and seasoning from its nested reward object, each defaulting to 0.
 */
using LitJson;

public class UnionFoodRewrad
{
    public JsonData reward;
    public int AftEnergy { get; private set; }
    public int GoodMood { get; private set; }
    public int Seasoning { get; private set; }

    public void SetData(JsonData json)
    {
        reward = json;
        JsonData data = JsonUtils.GetJson(json, "reward");
        AftEnergy = JsonUtils.GetInt(data, "aftEnergy", 0);
        GoodMood = JsonUtils.GetInt(data, "goodMood", 0);
        Seasoning = JsonUtils.GetInt(data, "seasoning", 0);
    }
}
