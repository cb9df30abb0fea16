/*
 * Parses a reward result: hasMercy is true only when its field equals 1, and money is read from
 * the nested reward object.
 */
using LitJson;
using UnityEngine;

//深航中奖翻翻牌传参

public class UIMercyShowParms
{
    public UIMercyShowParms()
    {
    }

    public void Parse(JsonData json)
    {
        hasMercy = JsonUtils.GetInt(json, "hasMercy") == 1;
        JsonData info = JsonUtils.GetJson(json, "reward");
        money = JsonUtils.GetInt(info, "money");
    }
    public int money;
    public bool hasMercy;
}
