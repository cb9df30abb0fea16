/*
 * Holds one steal result parsed from a JSON object: the money taken, a king flag and the victim's
 * name, flag and pictures. Missing keys fall back to false, zero or an empty string.
 */
using LitJson;//For JsonData

public class StealData
{
    public bool   cashKing;
    public long   money;
    public string name;
    public int    flag;
    public int    head;
    public string platformHeadUrl;

    public void Parse(JsonData json)
    {
        cashKing        = JsonUtils.GetBool(  json, "king", false);
        money           = JsonUtils.GetLong(  json, "money", 0);
        name            = JsonUtils.GetString(json, "name", string.Empty);
        flag            = JsonUtils.GetInt(   json, "cur_flag", 0);
        head            = JsonUtils.GetInt(   json, "cur_pic", 0);
        platformHeadUrl = JsonUtils.GetString(json, "fbpic", string.Empty);
    }
}
