/*
 * Holds one target player for robbing, revenge or adding a friend, filled from server JSON by one
 * of three parse paths: general, wheel or second-degree friend. ParseForFriend and SetupFriendData
 * then overwrite the display fields with the FriendMgr record for the same uid. The attack type is
 * never read from JSON, so callers set it separately through SetType.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 攻击目标的数据信息类，主要用于：打劫、复仇、加好友
/// 作为MailData和FriendData的解析数据，作为通用数据类
/// </summary>
public class AttackTargetData
{
    // Target types, as AttackTargetType holds them.
    public const int TYPE_RANDOM = AttackTargetType.Random;
    public const int TYPE_REVENGE = AttackTargetType.Revenge;
    public const int TYPE_FRIEND = AttackTargetType.Friend;
    public const int TYPE_SECOND_DEGREE_FRIEND = AttackTargetType.SecondDegreeFriend;
    public int         type;          // 攻击类型（打劫，复仇，邮件复仇等蛤蟆先锋）
    public int         uid;           // 被攻击玩家的uid（注意对比邮件与搜索列表关键字的区别）
    public string      srcname;       // 攻击者名称
    public int         srcuid;        // 攻击者uid
    public string      nick;          // 被攻击玩家的昵称
    public int         head;          // 被攻击玩家的头像
    public string      headUrl;       // 被攻击玩家的头像连接
    public int         level;         // 被攻击玩家定级星星数
    public int         attackCount;   // 被攻击玩家被打劫过的次数或可被打劫的次数
    public long        stealMoney;    // 被偷走的金额
    public bool        isShowEmpty;   // 邮件附件复仇的时候,发送的邮件时玩家的资源显示情况
    public int         rank;          // 积分榜
    public int         tab;           // tab页（积分/参与等）,0 积分, 1参与,3联盟
                                      // <S2  0 - 冠军  1 - 季军  2 - 亚军
                                      // >=S2 0 - 冠军  1 - 亚军  2 - 季军
    public bool        isVIP;         // 是否是vip
    public int         remainCount;   // 剩余可打劫次数（预计打劫至正负？？次）
    public bool        hasBeenAttacked;   // 是否打过
    public bool        hasPolice;     // 是否有护墙警察
    public int         unionFlag;     // 联盟的旗帜
    public string      unionName;     // 联盟的名字
    public SexClassify.Sex       sex;   //性别

    public List<int> parentFriendUidList = new List<int>();   //两度好友列表

    #region 有用接口

    public void Parse(JsonData json)
    {
        uid        = JsonUtils.GetInt   (json, "uid",       uid);
        nick       = JsonUtils.GetString(json, "name",      nick);
        head       = JsonUtils.GetInt   (json, "cur_pic",   head);
        headUrl    = JsonUtils.GetString(json, "fbpic",     headUrl);
        attackCount= JsonUtils.GetInt   (json, "attack",    attackCount);
        level      = JsonUtils.GetInt   (json, "star",      level);
        // This is true only when "flag" is present and equals 0. A missing key falls back to 1,
        // which gives false.
        isShowEmpty= (0 == JsonUtils.GetInt(json, "flag", 1));        // false => all显示，true => all隔音
        stealMoney = JsonUtils.GetLong(json, "stealMoney", stealMoney);
        srcuid     = JsonUtils.GetInt(json, "srcuid", srcuid);
        srcname    = JsonUtils.GetString(json, "srcname",  srcname);
        isVIP      = (1 == JsonUtils.GetInt(json, "vip", 0));
        remainCount = JsonUtils.GetInt(json, "remainTj", 0);
        hasPolice   = (1 == JsonUtils.GetInt(json, "police", 0));
        unionFlag = JsonUtils.GetInt(json, "icon", 0);
        unionName = JsonUtils.GetString(json, "familyName", string.Empty);
        // Any value other than "m", including a missing key, gives female.
        sex  = "m" == JsonUtils.GetString(json, "sex", string.Empty) ? SexClassify.Sex.male : SexClassify.Sex.female;
    }

    /// <summary>
    /// Parse must run first, because SetupFriendData overwrites nick, head, headUrl, isVIP, union
    /// and sex. In the other order, the JSON values would replace the friend record.
    /// </summary>
    public void ParseForFriend(JsonData json)
    {
        Parse(json);
        SetupFriendData();
    }

    /// <summary>
    /// Reads only identity, display and union fields. Attack counts, steal money, police and
    /// remaining count keep their earlier values.
    /// </summary>
    public void ParseFromWheel(JsonData json)
    {
        uid = JsonUtils.GetInt(json, "uid", uid);
        nick = JsonUtils.GetString(json, "name", nick);
        head = JsonUtils.GetInt(json, "cur_pic", head);
        headUrl = JsonUtils.GetString(json, "fbpic", headUrl);
        // The star count comes from the nested "planet" object, not from a top-level "star" key as
        // in Parse.
        level = JsonUtils.GetInt(JsonUtils.GetJson(json, "planet"), "star", level);
        isVIP = 1 == JsonUtils.GetInt(json, "vip", 0);
        unionFlag = JsonUtils.GetInt(json, "icon", 0);
        unionName = JsonUtils.GetString(json, "familyName", string.Empty);
        sex = JsonUtils.GetString(json, "sex", string.Empty) == "m" ? SexClassify.Sex.male : SexClassify.Sex.female;
    }

    public void ParseSecondDegreeFriend(JsonData json)
    {
        Parse(json);
        // A missing "attackflag" falls back to 1, so the target counts as already attacked.
        hasBeenAttacked = (1 == JsonUtils.GetInt(json, "attackflag", 1));
        // Uids are appended without clearing the list, so parsing twice into one instance keeps
        // the earlier entries.
        JsonData[] parentFriendUids = JsonUtils.GetArray(json, "parentUids");
        if (null != parentFriendUids && parentFriendUids.Length > 0)
        {
            for (int i = 0; i < parentFriendUids.Length; ++i)
            {
                parentFriendUidList.Add(JsonUtils.ToInt(parentFriendUids[i]));
            }
        }
    }

    #endregion


    /// <summary>
    /// Expects one of the TYPE_ constants above, which mirror AttackTargetType.
    /// </summary>
    public void SetType(int attackTargetType)
    {
        type = attackTargetType;
    }

    public void SetupFriendData()
    {
        // Looks up the friend by uid, so uid must already be parsed.
        FriendData friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);

        // Data flows the other way here: this target's level is pushed into the friend record.
        friendData.SetStar(level);
        nick = friendData.name;
        // head is cleared to 0, while the avatar link comes from the friend record's headUrl.
        head = 0;
        headUrl = friendData.headUrl;
        isVIP = friendData.isVip;
        unionName = friendData.familyName;
        unionFlag = friendData.familyIcon;
        sex = friendData.sex;
    }

    /// <summary>
    /// index defaults to the first parent uid. An index past the list's end throws, as List
    /// indexing does.
    /// </summary>
    public string GetParentFriendName(int index = 0)
    {
        return MonoSingleton<FriendMgr>.Instance.GetFriendByUid(parentFriendUidList[index]).name;
    }
}
