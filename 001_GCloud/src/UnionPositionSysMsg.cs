using LitJson;

/// <summary>
/// Plain holder for one guild position system message; pareData fills every field from the json.
/// </summary>
public class UnionPositionSysMsg
{
    public int UnionId;
    public int MemberUid; //父母uid 被踢的操作者
    public string Type;  //操作类型 Kicking quit Appoint Quit
    public string TypePosition; //up down
    public string MemberName; // 父母昵称 被踢的操作者
    public string Sign; //MVP MVP2 称号
    public string Apppoint; //升职： 长老 lvl4 联盟老手 lvl3：   lvl3-lvl4    
    public string UnionName;

    /// <summary>
    /// Missing keys give 0 for ids and an empty string for text, never null.
    /// </summary>
    public void pareData(JsonData json)
    {
        UnionId = JsonUtils.GetInt(json, "familyId", 0);
        MemberUid = JsonUtils.GetInt(json, "memberId", 0);
        Type = JsonUtils.GetString(json, "type", string.Empty);
        TypePosition = JsonUtils.GetString(json, "typeposition", string.Empty);
        MemberName = JsonUtils.GetString(json, "name", string.Empty);
        Sign = JsonUtils.GetString(json, "sign", string.Empty);
        Apppoint = JsonUtils.GetString(json, "position", string.Empty);
        UnionName = JsonUtils.GetString(json, "familyName", string.Empty);
    }
}
