/*
 * Parses one ranked player entry for leaderboards and member lists. Players known to FriendMgr,
 * union members included, take their profile from the stored FriendData, and that FriendData also
 * receives the new star count. All other players are read straight from the JSON.
 */
using LitJson;//For JsonData

//好友数据结构
public class LeaderboardData
{
    public int      uid;
    public int      star;
    public int		rank;
    public string   name;
    public int      head;
    public string   headUrl;
    public bool     isVIP;
    public SexClassify.Sex sex;
    public int familyIcon;
    public string familyName;
    public QQVipType privilegeType;
    public PrivilegeEnter privilegeEnter;

    public void Parse(JsonData json)
    {
        uid = JsonUtils.GetInt(json, "uid", 0);
        star = JsonUtils.GetInt(json, "star", 0);
        //由于现在做了成员列表和通用接口，所以不同的数据里妥协有个rank，也不一样。
        rank = JsonUtils.GetInt(json, "rank", 0);
        if (FriendMgr.Instance.HasFriendIncludingUnion(uid))
        {
            FriendData data = FriendMgr.Instance.GetFriendByUid(uid);
            name = data.name;
            // For known friends head is always 0, so their picture comes only from headUrl.
            head = 0;
            headUrl = data.headUrl;
            isVIP = data.isVip;
            sex = data.sex;
            familyName = data.familyName;
            familyIcon = data.familyIcon;
            privilegeType = data.privilegeType;
            privilegeEnter = data.privilegeEnter;
			data.SetStar(star);
        }
        else
        {
            name = JsonUtils.GetString(json, "name", string.Empty);
            head = JsonUtils.GetInt(json, "cur_pic", 0);
            headUrl = JsonUtils.GetString(json, "fbpic", string.Empty);
            isVIP = JsonUtils.GetInt(json, "vip", 0) == 1;
            // Any sex value other than "m", including a missing one, becomes female.
            sex = JsonUtils.GetString(json, "sex", string.Empty)== "m"? SexClassify.Sex.male:SexClassify.Sex.female;
            familyIcon = JsonUtils.GetInt(json, "icon", 0);
            familyName = JsonUtils.GetString(json, "familyName", string.Empty);
            if(JsonUtils.GetInt(json,"qq_vip",0) == 1)
            {
                privilegeType = QQVipType.vip;
            }
            // The svip check runs after the vip check, so a player flagged as both ends up as
            // sVip.
            if(JsonUtils.GetInt(json,"qq_svip",0) == 1)
            {
                privilegeType = QQVipType.sVip;
            }
            if(JsonUtils.GetInt(json,"gameCenter",0) == 1)
            {
                privilegeEnter = Global.loginType == LoginType.QQ ? PrivilegeEnter.qq : PrivilegeEnter.wc;
            }
        }
    }
    public LeaderboardData GetClone()
    {
        // MemberwiseClone makes a shallow copy. Every field here is a value type, string or enum,
        // so the copy can be changed without touching the original.
        return this.MemberwiseClone() as LeaderboardData;
    }
}
