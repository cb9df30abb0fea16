/*
 * Reads a reward block with max and num values and a "must" array. Each element of that array
 * becomes a HelpRewardData holding a type key and a min to max range.
 */
using System.Collections.Generic;
using LitJson;
using XLua;


[Hotfix]
public class HelpRewardData
{
    public string rewardKey { get; private set; }
    public int max { get; private set; }
    public int min { get; private set; }

    public void ParseData(JsonData json)
    {
        rewardKey = JsonUtils.GetString(json, "type", string.Empty);
        max = JsonUtils.GetInt(json, "max", 0);
        min = JsonUtils.GetInt(json, "min", 0);
    }
}

[Hotfix]
public class UnionTaskRewardData
{
    public int max { get; private set; }
    public int num { get; private set; }
    public List<HelpRewardData> mustRewards { get; private set; }

    public void ParseData(JsonData json)
    {
        max = JsonUtils.GetInt(json, "max", 0);
        num = JsonUtils.GetInt(json, "num", 0);
        // A fresh list on each call means reparsing replaces earlier rewards instead of adding to
        // them; an empty "must" array leaves it empty.
        mustRewards = new List<HelpRewardData>();

        HelpRewardData rewardData;
        JsonData[] array = JsonUtils.GetArray(json, "must");
        for (int i = 0; i < array.Length; ++i)
        {
            rewardData = new HelpRewardData();
            rewardData.ParseData(array[i]);
            mustRewards.Add(rewardData);
        }
    }
}
