/*
 * Parses one entry of a friend relation list from JSON and builds a localized line saying how the
 * player is connected. The constructor reads the fields first, then SetRecommendText uses
 * FriendMgr and Language to pick that line.
 */
using LitJson;

public class RelationData
{    
    /// <summary>
    /// Values are cast straight from the JSON status integer, so member order fixes the mapping: 0
    /// refuse, 1 getApply, 2 pass, 3 recommend, 4 recommendApply.
    /// </summary>
    public enum inviteStatus
    {
        refuse,//拒绝加入的
        getApply,//收到入团申请

        pass,
        recommend,//推荐
        recommendApply,//已申请
    }

    public int uid;
    public FriendType friendType;
    public bool isVIP;
    public int star;
    public string headUrl;
    public inviteStatus status;
    public SexClassify.Sex sex;
	public string nick = string.Empty;
	public RelationData(JsonData json)
    {
        uid = JsonUtils.GetInt(json, "uid", 0);
		nick = JsonUtils.GetString(json, "name", string.Empty);
        friendType = (FriendType)JsonUtils.GetInt(json, "src", 0);
        isVIP = JsonUtils.GetInt(json, "vip", 0) == 1;
        star = JsonUtils.GetInt(json, "star", 0);
        sex = JsonUtils.GetString(json, "sex", string.Empty).Equals("m") ? SexClassify.Sex.male : SexClassify.Sex.female;
        int headPicId = JsonUtils.GetInt(json, "cur_pic", 0);

        // Picture id 0 means a platform picture URL. Any other id becomes a local path, so 7 gives
        // head/7.
        if (headPicId == 0)
        {
            headUrl = JsonUtils.GetString(json, "fbpic", string.Empty);
        }
        else
        {
            headUrl = string.Format("head/{0}", headPicId);
        }

        status = (inviteStatus)JsonUtils.GetInt(json, "status", 0);
        SetRecommendText(json);
    }

    public string RecommendText { get; private set; }

    private void SetRecommendText(JsonData json)
    {
        JsonData[] relationJson = JsonUtils.GetArray(json, "parentUid");

        // The generic online text is used when there is no first parent uid, when it is not an
        // int, or when that uid is not a non-union friend.
        if(relationJson == null || relationJson.Length <= 0 || !relationJson[0].IsInt)
        {
            RecommendText = Language.GetText("UI.MyFriends.relationOnline");
            return;
        }

        int parentUid = JsonUtils.ToInt(relationJson[0]);
        bool hasParentFriend = FriendMgr.Instance.HasFriendButUnion(parentUid);
        if(!hasParentFriend)
        {
            RecommendText = Language.GetText("UI.MyFriends.relationOnline");
            return;
        }

        string friendName = Utils.ShortenNick(FriendMgr.Instance.GetFriendByUid(parentUid).name);
        // One parent names the friend. Several parents pass the friend's name and the total count,
        // so three parents give relationFriends with the name and 3.
        if (relationJson.Length == 1)
        {
            RecommendText = string.Format(Language.GetText("UI.MyFriends.relationFriend"), friendName);           
        }
        else
        {
            RecommendText = string.Format(Language.GetText("UI.MyFriends.relationFriends"), friendName, relationJson.Length);
        }
    }
}
