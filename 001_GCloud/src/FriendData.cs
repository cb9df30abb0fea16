/*
 * Holds one friend's profile for display, filled either with NPC defaults or from a server JSON
 * object. The parameterless constructor gives the NPC entry with uid 0, the int constructor gives
 * a blank record for a known uid, and the JSON constructor reads fields through SetupData and then
 * the optional star count. SetStar and IsMeetVersion update and query the record afterwards.
 */
using System;

public class FriendData
{
    public const int NpcUid = 0;
	public int		uid;
	public string	name;
	public string	headUrl;
	public string	platformId;
	public SexClassify.Sex	sex;
	public FriendType friendType;
	public bool		isVip;
	public string	familyName;
	public int		familyIcon;
    public string   version;
    public long     createTimestamp;

    public QQVipType privilegeType;
    public PrivilegeEnter privilegeEnter;

    public bool         hasStarInfo;
    public int          star;

    public FriendData()
	{
		uid = NpcUid;
		name = Language.GetText("UI.FreeSpins.Boom");
		headUrl = "head/30";
		platformId = string.Empty;
		sex = SexClassify.Sex.female;
		friendType = FriendType.NPC;
		isVip = false;
		familyName = string.Empty;
		familyIcon = 0;
        hasStarInfo = false;
        star = 0;
	}

	public FriendData(int friendUid)
	{
		uid = friendUid;
		name = string.Empty;
		headUrl = string.Empty;
		platformId = string.Empty;
		sex = SexClassify.Sex.female;
		friendType = FriendType.NPC;
		isVip = false;
		familyName = string.Empty;
		familyIcon = 0;
        hasStarInfo = false;
        star = 0;
	}

	public FriendData(LitJson.JsonData json)
	{
		SetupData(json);
        // hasStarInfo records whether the key exists, so a default star of 0 can be told apart
        // from a star of 0 that the server sent.
        hasStarInfo = json.Keys.Contains("star");
        star = JsonUtils.GetInt(json, "star", 0);
	}



	public  void SetupData(LitJson.JsonData json)
	{
		uid 			= JsonUtils.GetInt(json, "uid", NpcUid);
		name 			= JsonUtils.GetString(json, "name", string.Empty);
		// A positive cur_pic picks a built-in head, such as head/12 for 12; otherwise the fbpic
		// value is used as the head URL.
		int headid 		= JsonUtils.GetInt(json, "cur_pic", 0);
		if(headid>0)
		{
			headUrl		= string.Format("head/{0}", headid);
		}else{
			headUrl		= JsonUtils.GetString( json, "fbpic", string.Empty);
		}

		platformId		= JsonUtils.GetString( json, "siteuid", string.Empty);
		// Only the exact string m gives male; a missing or any other value gives female.
		sex 			= JsonUtils.GetString(json, "sex", string.Empty).Equals("m") ? SexClassify.Sex.male : SexClassify.Sex.female;		
		friendType 		= (FriendType)JsonUtils.GetInt(json, "src", (int)FriendType.NPC);
		isVip 			= 1 == JsonUtils.GetInt(json, "vip", 0);
		familyName 		= JsonUtils.GetString(json, "familyName", string.Empty);
		familyIcon 		= JsonUtils.GetInt(json, "icon", 0);				
		version 		= JsonUtils.GetString(json, "version", string.Empty);
        createTimestamp = JsonUtils.GetLong(json, "createtime", 0);

        // qq_svip takes precedence over qq_vip when both are 1.
        if (JsonUtils.GetInt(json, "qq_svip", 0) == 1) {
            privilegeType = QQVipType.sVip;
        }
        else if(JsonUtils.GetInt(json, "qq_vip", 0) == 1) {
            privilegeType = QQVipType.vip;
        }
        else {
            privilegeType = QQVipType.none;
        }

        // privilegeEnter is left unchanged when gameCenter is not 1.
        if (JsonUtils.GetInt(json, "gameCenter", 0) == 1) {
            privilegeEnter = Global.loginType == LoginType.QQ ? PrivilegeEnter.qq : PrivilegeEnter.wc;
        }
    }

    public void SetStar(int starNum)
    {
        // Zero or negative counts are ignored and leave the previous star info in place.
        if(starNum > 0)
        {
            star = starNum;
            hasStarInfo = true;
        }
    }

    public bool IsMeetVersion(string minVersion)
    {
        // A missing requirement or an unknown friend version counts as meeting it.
        if(string.IsNullOrEmpty(minVersion) || string.IsNullOrEmpty(version))
            return true;
        else
            return (Utils.GetVersionCode(version) >= Utils.GetVersionCode(minVersion));
    }
}
