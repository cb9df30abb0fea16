/*
 * Turns a JSON array of server messages into typed message objects for the message center list.
 * ParseData reads each element's "type" field, builds the matching subclass, appends it to
 * MessageCenterMgr's messageDataList and raises "UpdateNoticeNum" once the batch is done. The base
 * constructor always runs first and fills the shared fields: sender name, sex, relative time,
 * stars, VIP, friend source, head picture, wanted info, the first "tofriends" uid and the
 * sub-messages. Each subclass constructor then replaces iconKey and msg, sometimes name or
 * headPic, and reads its own fields. Reward subclasses increment systemRewardCount, which
 * ParseData resets to zero before the loop. The UI calls the virtual members ShowName,
 * IsShowStarNum, GetHandleButtonText and IsShowHandleButton to decide how to show each message.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class MessageData
{
    /// <summary>
    /// Message kind read from "type" in the base constructor; no subclass changes it.
    /// </summary>
    public MessageDataType type;
    public string name;
    /// <summary>
    /// 1 when "sex" is "m", 2 when it is "f", and -1 for anything else or when the field is
    /// missing.
    /// </summary>
    public int _sex = -1;
    /// <summary>
    /// Built once at construction from the "time" field, so the shown age does not advance
    /// afterwards.
    /// </summary>
    public string timeString;
    public string iconKey;
    public string msg;
    public int starNum;
    public bool isVip;
    /// <summary>
    /// Raw "friSrc" value; IsFriend treats only 1 through 9 as a friend.
    /// </summary>
    public int friendType;
    /// <summary>
    /// Either the "fbpic" string or a "head/N" key; some subclasses replace it with a CDN URL or
    /// the local user's head URL.
    /// </summary>
    public string headPic;
    /// <summary>
    /// True only when "tj" is exactly 1.
    /// </summary>
    public bool canBeWanted; // 是都可以通缉 
    public string uid; 
    /// <summary>
    /// The constructor replaces this initial empty list with the result of ParseSubMessage.
    /// </summary>
    public List<SubMessageData> subMessageList = new List<SubMessageData>();
    /// <summary>
    /// Read from "attackerWanted" == 1; it is passed to sub-message parsing and used as the isSelf
    /// flag when attack subclasses choose a text postfix.
    /// </summary>
    private bool _isAttackByWanteder;      // 被通缉者攻击
    protected string _wantedName;           // 被通缉人
    /// <summary>
    /// First element of "tofriends", or -1 when that array is empty; any value above 0 makes
    /// IsDegreeFriend true.
    /// </summary>
    protected int _parentFriendUid;         // 当前消息接收者的父亲或其他朋友(与对方是好友) 给的UID
    /// <summary>
    /// Set only for degree-friend messages and otherwise left null, which ShowParentFriendName
    /// turns into an empty string.
    /// </summary>
    protected string _parentFriendName;     // 当前消息接收者的父亲或其他朋友(与对方是好友) 给的名字

    public static void ParseData(JsonData jsonData)
    {
        // Reset before the loop because reward constructors increment it. messageDataList is not
        // cleared here, so new messages are appended after existing ones, while the count covers
        // only rewards built during this call.
        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount = 0;
        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData json = jsonData[i];
            // A missing "type" field reads as 0.
            MessageDataType msgType = (MessageDataType)JsonUtils.GetInt(json, "type", 0);
            MessageData msgData;

            // Each case builds one subclass. The base constructor runs first, then the subclass
            // overrides icon and text.
            switch (msgType)
            {
                case MessageDataType.WantedFinish:
                    msgData = new MessageData_WantedFinish(json);
                    break;
                case MessageDataType.AttackDefense:
                    msgData = new MessageData_AttackDefense(json);
                    break;
                case MessageDataType.AttackDamage:
                    msgData = new MessageData_AttackDamage(json);
                    break;
                case MessageDataType.AttackDestroy:
                    msgData = new MessageData_AttackDestroy(json);
                    break;
                case MessageDataType.Steal:
                    msgData = new MessageData_Steal(json);
                    break;
                case MessageDataType.SystemMessage:
                    msgData = new MessageData_SystemMessage(json);
                    break;
                case MessageDataType.WantedByOthers:
                    msgData = new MessageData_WantedByOthers(json);
                    break;
                case MessageDataType.SomeoneHelpWanted:
                    msgData = new MessageData_SomeoneHelpWanted(json);
                    break;
                case MessageDataType.FriendsWanted:
                    msgData = new MessageData_FriendsWanted(json);
                    break;
                case MessageDataType.PetRepair:
                    msgData = new MessageData_PetRepair(json);
                    break;
                case MessageDataType.Union:
                    msgData = new MessageData_Union(json);
                    break;
                case MessageDataType.InviteReward:
                    msgData = new MessageData_InviteReward(json);
                    break;
                case MessageDataType.SystemReward1:
                    msgData = new MessageData_SystemReward1(json);
                    break;
                case MessageDataType.SystemReward2:
                    msgData = new MessageData_SystemReward2(json);
                    break;
                case MessageDataType.RecallReward:
                    msgData = new MessageData_RecallReward(json);
                    break;
                case MessageDataType.CanEditReward:
                    msgData = new MessageData_CanEditReward(json);
                    break;
                case MessageDataType.InviteActionReward:
                    msgData = new MessageData_InviteActionReward(json);
                    break;
                case MessageDataType.InviteFollowUpReward:
                    msgData = new MessageData_InviteFollowUpReward(json);
                    break;
                case MessageDataType.DungeonInvite:
                    msgData = new MessageData_DungeonInvite(json);
                    break;
                case MessageDataType.DungeonReward:
                    msgData = new MessageData_DungeonReward(json);
                    break;
                case MessageDataType.ProtectProp:
                    msgData = new MessageData_ProtectProp(json);
                    break;
                case MessageDataType.PoliceProp:
                    msgData = new MessageData_PoliceProp(json);
                    break;
                case MessageDataType.MercyProp:
                    msgData = new MessageData_MercyProp(json);
                    break;
                case MessageDataType.Manta:
                    msgData = new MessageData_Manta(json);
                    break;
                case MessageDataType.Pet:
                    msgData = new MessageData_Pet(json);
                    break;
                case MessageDataType.Ask:
                    msgData = new MessageData_Ask(json);
                    break;
                case MessageDataType.VIPClaim:
                    msgData = new MessageData_VIPClaim(json);
                    break;
                // Types with no case are logged and skipped, and the loop goes on to the next
                // element.
                default:
                    msgData = null;
                    Debug.LogError("Unknow message type : " + msgType);
                    break;
            }
            if (msgData != null)
            {
                MonoSingleton<MessageCenterMgr>.Instance.messageDataList.Add(msgData);
            }
        }
        // Raised once after the whole batch, even when the array is empty.
        EventCenter.Invoke("UpdateNoticeNum", null);
    }
    /// <summary> 构造消息包 </summary>
    public MessageData(JsonData json)
    {
        this.type = (MessageDataType)JsonUtils.GetInt(json, "type", 0);
        this.name = JsonUtils.GetString(json, "name", string.Empty);
        string sex = JsonUtils.GetString(json, "sex", string.Empty);
        // The compare is case-sensitive, so "F" or "M" gives -1.
        this._sex   = "f".Equals(sex) ? 2: ("m".Equals(sex) ? 1 : -1);
        this.timeString = Utils.GetTimeStringBeforeNow(JsonUtils.GetInt(json, "time", 0));

        // Default icon. Subclass constructors run after this and usually overwrite it.
        this.iconKey = "system";
        this.starNum = JsonUtils.GetInt(json, "star", 0);
        this.isVip = JsonUtils.GetBool(json, "vip", false);
        this.friendType = JsonUtils.GetInt(json, "friSrc", 0);

        // Default 1 gives "head/1". Only 0 switches to the "fbpic" string, and for example cur_pic
        // 7 gives "head/7".
        int curPic = JsonUtils.GetInt(json, "cur_pic", 1);
        if (curPic == 0)
        {
            this.headPic = JsonUtils.GetString(json, "fbpic", string.Empty);
        }
        else
        {
            this.headPic = string.Format("head/{0}", curPic);
        }
        this.canBeWanted = 1 == JsonUtils.GetInt(json, "tj", 0);
        this.uid = JsonUtils.GetString(json, "uid", string.Empty);

        // Placeholder text. Subclasses that never assign msg, or that assign it only on a
        // condition, keep this text.
        this.msg = Language.GetText("UI.msg.unknown");
        this._wantedName = JsonUtils.GetString(json, "tName", string.Empty);               // 被通缉人
        this._isAttackByWanteder = 1 == JsonUtils.GetInt(json, "attackerWanted", 0);        // 被通缉者攻击

        JsonData[] tofriends = JsonUtils.GetArray(json, "tofriends");
        // For example, "tofriends": [1234, 99] gives 1234 and ignores the rest. An empty array
        // gives -1, so IsDegreeFriend is false.
        this._parentFriendUid = tofriends.Length > 0 ? (int)tofriends[0] : -1;              // 当前消息接收者的父亲或其他朋友(与对方是好友) 的UID
        // Must follow the assignment above, because IsDegreeFriend reads _parentFriendUid.
        if (this.IsDegreeFriend)                                                            // 好友的好友
        {
            // If FriendMgr has no friend with that uid, the name becomes an empty string.
            FriendData parentFriend = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(this._parentFriendUid);
            this._parentFriendName = parentFriend != null ? parentFriend.name : string.Empty;
        }


        // Parsed last so the attackerWanted flag is already set, and the result replaces the
        // initial list.
        this.subMessageList = SubMessageData.ParseSubMessage(JsonUtils.GetJson(json, "content"), this._isAttackByWanteder);
    }
    /// <summary> 显示的名字,如果玩家没有设置昵称,就用uid或者FB用户名代替 </summary>
    public virtual string ShowName
    {
        // The sender nick is shortened with a limit of 5. The system reward subclasses override
        // this to show the full name.
        get { return Utils.ShortenNick(this.name, 5); }
    }
    protected string ShowWantedName
    {
        get { return Utils.ShortenNick(this._wantedName, 5); }
    }
    protected string ShowParentFriendName
    {
        // Empty when no parent friend name was found or set, so templates that insert it get an
        // empty slot.
        get { return !string.IsNullOrEmpty(this._parentFriendName) ? Utils.ShortenNick(this._parentFriendName, 5) : string.Empty; }
    }

    /// <summary> 通缉人的名字是否为空 </summary>
    protected bool IsWantedNameEmpty
    {
        get { return string.IsNullOrEmpty(this._wantedName); }
    }
    /// <summary> 是否被自己通缉者攻击(一般都是好友皮肤或者自己的皮肤) </summary>
    protected bool WantedAndAttackedBySelf
    {
        get { return this._isAttackByWanteder; }
    }
    /// <summary> 是否好友 </summary>
    protected bool IsFriend
    {
        // friSrc 1 through 9 count as a friend. For example, 0 or 10 return false.
        get { return this.friendType > 0 && this.friendType < 10; }
    }
    /// <summary> 是否希望好友的好友 </summary>
    protected bool IsDegreeFriend
    {
        // True for any uid above 0; the -1 sentinel and 0 both return false.
        get { return this._parentFriendUid > 0; }
    }

    /// <summary>
    /// Checks self first, then friend, then friend of friend, so self wins. For example, (false,
    /// true, true) gives "_friend". When all three are false it returns an empty string and callers
    /// use the bare key.
    /// </summary>
    protected string GetIdentityPostfix(bool isSelf, bool isFriend, bool isDegreeFriend)
    {
        string postfix = string.Empty;
        if (isSelf)                 // 自己
        {
            postfix = "_self";
        }
        else if (isFriend)          // 好友
        {
            postfix = "_friend";
        }
        else if(isDegreeFriend)    // 好友的好友
        {
            postfix = "_friendOffriend";
        }

        return postfix;
    }

    public bool IsUnionType()
    {
        return MessageDataType.Union == this.type;
    }

    /// <summary> 是否需要显示星 </summary>
    public bool HeadNeedStarAndBound()
    {
        // Union and both dungeon types hide stars and the frame; every other type shows them.
        return (this.type != MessageDataType.Union) && type != MessageDataType.DungeonInvite && type != MessageDataType.DungeonReward;  
    }
    /// <summary> 是否求助类型 </summary>
    public bool IsAskType()
    {
        return MessageDataType.Ask == this.type;
    }
    /// <summary> 是否显示星个数 </summary>
    public virtual bool IsShowStarNum()
    {
        // Shown by default; system and reward subclasses return false.
        return true;
    }
    /// <summary> 获取操作按钮文本 </summary>
    public virtual string GetHandleButtonText()
    {
        // Default button label; no subclass shown overrides it.
        return Language.GetText("UI.msg.get");
    }
    /// <summary> 是否显示操作按钮 </summary>
    public virtual bool IsShowHandleButton()
    {
        // Hidden by default; the reward subclasses return true.
        return false;
    }
}

public class MessageData_WantedFinish : MessageData
{
    public int attackCount;
    public int uidCount;

    public MessageData_WantedFinish(JsonData json)
        : base(json)
    {
        this.iconKey = "wanted";
        this.msg = Language.GetText("UI.msg.wantedCompleted");
        this.attackCount = JsonUtils.GetInt(json, "attackCount", 0);
        this.uidCount = JsonUtils.GetInt(json, "uidCount", 0);
    }
}

public class MessageData_AttackDefense : MessageData
{
    public int buildingID;

    public MessageData_AttackDefense(JsonData json)
        : base(json)
    {
        // Also serves as the fallback postfix "_defensed" in the wanted branch below.
        this.iconKey = "defensed";

        // 通缉到的是被通缉这的皮肤
        if (!this.IsWantedNameEmpty)
        {
            // The attacked-by-wanted flag is passed as isSelf, so "_self" has priority over the
            // friend postfixes.
            string postfix = this.GetIdentityPostfix(this.WantedAndAttackedBySelf, this.IsFriend, this.IsDegreeFriend);
            // Friends of friends and strangers both use the icon postfix. For example, with
            // attackerWanted 0, friSrc 0 and empty tofriends, the key is
            // "UI.msg.wantedBeAttacked_defensed". A degree friend gets this key even when isSelf
            // is true.
            if (this.IsDegreeFriend || string.IsNullOrEmpty(postfix))
            {
                postfix = string.Format("_{0}", this.iconKey);
            }
            this.msg = string.Format(Language.GetText("UI.msg.wantedBeAttacked" + postfix), this.ShowWantedName);
        }
        else // 通缉到好友本人和家的皮肤
        {
            // isSelf is forced to false here. Slot {0} is the parent friend name, which is empty
            // unless this is a degree friend, and {1} is the shortened sender name.
            this.msg = string.Format(Language.GetText("UI.msg.tryAttack" + this.GetIdentityPostfix(false, this.IsFriend, this.IsDegreeFriend)), this.ShowParentFriendName, this.ShowName);
        }
        // The key is read as spelled, "buidingId".
        this.buildingID = JsonUtils.GetInt(json, "buidingId", 0);
    }
}

public class MessageData_AttackDamage : MessageData
{
    public int buildingID;

    public MessageData_AttackDamage(JsonData json)
        : base(json)
    {
        // Gives the fallback key "UI.msg.wantedBeAttacked_damaged" for degree friends or unrelated
        // senders below.
        this.iconKey = "damaged";

        // 通缉到的是被通缉这的皮肤
        if (!this.IsWantedNameEmpty)
        {
            // Same postfix rules as the defense message, with the attacked-by-wanted flag taking
            // the self slot.
            string postfix = this.GetIdentityPostfix(this.WantedAndAttackedBySelf, this.IsFriend, this.IsDegreeFriend);
            if (this.IsDegreeFriend || string.IsNullOrEmpty(postfix))
            {
                postfix = string.Format("_{0}", this.iconKey);
            }
            this.msg = string.Format(Language.GetText("UI.msg.wantedBeAttacked" + postfix), this.ShowWantedName);
        }
        else // 通缉到好友本人和家的皮肤
        {
            // Uses the "UI.msg.damage" family, with the same two slots: parent friend name, then
            // sender name.
            this.msg = string.Format(Language.GetText("UI.msg.damage" + this.GetIdentityPostfix(false, this.IsFriend, this.IsDegreeFriend)), this.ShowParentFriendName, this.ShowName);
        }
        this.buildingID = JsonUtils.GetInt(json, "buidingId", 0);
    }
}

public class MessageData_AttackDestroy : MessageData
{
    public int buildingID;

    public MessageData_AttackDestroy(JsonData json)
        : base(json)
    {
        // Gives the fallback key "UI.msg.wantedBeAttacked_destroyed" in the wanted branch.
        this.iconKey = "destroyed";

        // 通缉到的是被通缉这的皮肤
        if (!this.IsWantedNameEmpty)
        {
            // Same postfix rules as the defense and damage messages.
            string postfix = this.GetIdentityPostfix(this.WantedAndAttackedBySelf, this.IsFriend, this.IsDegreeFriend);
            if (this.IsDegreeFriend || string.IsNullOrEmpty(postfix))
            {
                postfix = string.Format("_{0}", this.iconKey);
            }
            this.msg = string.Format(Language.GetText("UI.msg.wantedBeAttacked" + postfix), this.ShowWantedName);
        }
        else // 通缉到好友本人和家的皮肤
        {
            // Uses the "UI.msg.destroy" family, with parent friend name and sender name as format
            // arguments.
            this.msg = string.Format(Language.GetText("UI.msg.destroy" + this.GetIdentityPostfix(false, this.IsFriend, this.IsDegreeFriend)), this.ShowParentFriendName, this.ShowName);
        }
        this.buildingID = JsonUtils.GetInt(json, "buidingId", 0);
    }
}

public class MessageData_Steal : MessageData
{
    public int stealMoney;
    public string wantedType;

    public MessageData_Steal(JsonData json)
        : base(json)
    {
        this.iconKey = "steal";
        // The amount is read as a long and formatted for display; the stored field below reads it
        // separately as an int.
        string strNomey = Utils.FormatNum(JsonUtils.GetLong(json, "stealMoney", 0));

        // Degree-friend templates take three arguments {parent friend, sender, amount}. The self,
        // friend and bare templates get only the amount as {0}.
        object[] iniParams = this.IsDegreeFriend ? new object[] { this.ShowParentFriendName, this.ShowName, strNomey } : new object[] { strNomey };
        this.msg = string.Format(Language.GetText("UI.msg.steal" + this.GetIdentityPostfix(false, this.IsFriend, this.IsDegreeFriend)), iniParams);

        this.stealMoney = JsonUtils.GetInt(json, "stealMoney", 0);
        // Kept as the raw "tjType" string, unlike WantedByOthers, which reads "tjType" as an
        // object.
        this.wantedType = JsonUtils.GetString(json, "tjType", string.Empty);   // 通缉是自己还是朋友
    }
}

public class MessageData_SystemMessage : MessageData
{
    public string title;
    public MessageData_SystemMessage(JsonData json)
        : base(json)
    {
        iconKey = "speaker";
        // Text comes from "desc" inside the nested "msg" object, and that same object supplies the
        // title and image below.
        msg = JsonUtils.GetString(JsonUtils.GetJson(json, "msg"), "desc", string.Empty);
        JsonData content = JsonUtils.GetJson(json, "msg");
        title = JsonUtils.GetString(content, "title", string.Empty);
        // Builds a CDN URL. For example, img "a.png" gives CdnUrl + "img/notice/a.png".
        headPic = string.Format("{0}img/notice/{1}", Global.CdnUrl, JsonUtils.GetString(content, "img", string.Empty));
    }

    /// <summary> 是否显示星个数 </summary>
    public override bool IsShowStarNum()
    {
        return false;
    }
}

public class MessageData_WantedByOthers : MessageData
{
    public int wantedType;  // 通缉类型
    public MessageData_WantedByOthers(JsonData json)
        : base(json)
    {
        iconKey = "selfWanted";
        // Uses the warning key with the relation postfix, formatted with the parent friend name
        // and the shortened sender name.
        this.msg = string.Format(Language.GetText("UI.msg.wantedWarning" + this.GetIdentityPostfix(false, this.IsFriend, this.IsDegreeFriend)), this.ShowParentFriendName, this.ShowName);
        // Reads "beitongji" from inside the nested "tjType" object, defaulting to 0.
        this.wantedType = JsonUtils.GetInt(JsonUtils.GetJson(json, "tjType"), "beitongji", 0);      // 通缉自己的朋友
    }
}

public class MessageData_SomeoneHelpWanted : MessageData
{
    public string wantedName;
    public int money;
    public string time;

    public MessageData_SomeoneHelpWanted(JsonData json)
        : base(json)
    {
        iconKey = "wanted";
        // Formats with the base's shortened "tName", while the wantedName field below keeps the
        // full value.
        this.msg = string.Format(Language.GetText("UI.msg.wantedNotice"), this.ShowWantedName);
        this.wantedName = JsonUtils.GetString(json, "tName", string.Empty);
        this.money = JsonUtils.GetInt(json, "money", 0);
        this.time = JsonUtils.GetString(json, "tTime", string.Empty);
    }
}

public class MessageData_FriendsWanted : MessageData
{
    public string wantedName;
    public JsonData reward;

    public MessageData_FriendsWanted(JsonData json)
        : base(json)
    {
        iconKey = "wanted";
        this.msg = string.Format(Language.GetText("UI.msg.friendIssueWanted"), this.ShowWantedName);

        this.wantedName = JsonUtils.GetString(json, "tName", string.Empty);
        // Keeps the raw JSON value at reward.money, not a parsed number.
        this.reward = JsonUtils.GetJson(JsonUtils.GetJson(json, "reward"), "money");
    }
}

public class MessageData_PetRepair : MessageData
{
    public MessageData_PetRepair(JsonData json)
        : base(json)
    {
        iconKey = "repair";
        // Replaces the sender's name, picture and stars with the local player's, so this message
        // shows the player's own profile.
        this.name = Global.userData.nick;
        this.headPic = Global.userData.headUrl;
        this.starNum = Global.userData.stars;
        this.msg = Language.GetText("UI.msg.repairBuilding");
    }
}

/// <summary> 工会通知 </summary>
public class MessageData_Union : MessageData
{
    public int unionIcon;

    public MessageData_Union(JsonData json)
        : base(json)
    {
        // Shows the union name in place of the sender nick.
        this.name = JsonUtils.GetString(json, "familyName", string.Empty);
        // The text depends on the "sign" value and the description of the member's "position"
        // rank.
        this.msg = UnionManager.Instance.Utils.GetMessageAboutUnion(JsonUtils.GetString(json, "sign", string.Empty), UnionManager.Instance.Utils.GetUnionMemberTypeDesc((UnionMemberType)JsonUtils.GetInt(json, "position", 0)));
        this.unionIcon = JsonUtils.GetInt(json, "icon", 0);
        this.iconKey = "union";
    }
}

/// <summary> 有人接受了你的邀请 </summary>
public class MessageData_InviteReward : MessageData
{
    public string id;
    public int count;       // 收到的邀请个数
    public int tili;        // 邀请的人可以领取的体力奖励
    public MessageData_InviteReward(JsonData json)
        : base(json)
    {
        this.msg = Language.GetText("UI.msg.inviteSuc");
        this.id = JsonUtils.GetString(json, "id", string.Empty);
        this.count = JsonUtils.GetInt(json, "count", 0);
        this.tili = JsonUtils.GetInt(json, "tili", 0);
        // Each reward-type constructor adds one to the count that ParseData reset at the start of
        // the batch.
        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
    }
    public override bool IsShowStarNum()
    {
        return false;
    }
    public override bool IsShowHandleButton()
    {
        return true;
    }
}

/// <summary> 系统发送的布儿领取奖励 </summary>
public class MessageData_SystemReward1 : MessageData
{
    public string id;
    public MessageData_SystemReward1(JsonData json)
        : base(json)
    {
        // When the reward text comes out empty, msg keeps the base "unknown" placeholder.
        string t = PropertyUtils.GetText(JsonUtils.GetJson(json, "reward"));
        if (!string.IsNullOrEmpty(t)) { msg = string.Format(Language.GetText("UI.actionBonus.sent"), t); }
        // Sender name and picture are fixed, so every message of this type shows the same identity
        // whoever sent it.
        this.name = Language.GetText("UI.FreeSpins.Boom");
        this.headPic = "head/27";
        this.id = JsonUtils.GetString(json, "id", string.Empty);
        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
    }
    public override bool IsShowStarNum()
    {
        return false;
    }
    public override bool IsShowHandleButton()
    {
        return true;
    }
    /// <summary>
    /// Returns the full localized name and skips the 5-character shortening.
    /// </summary>
    public override string ShowName
    {
        get { return name; }
    }
}

/// <summary> 系统发送的布儿领取奖励 </summary>
public class MessageData_SystemReward2 : MessageData
{
    public string id;
    public MessageData_SystemReward2(JsonData json)
       : base(json)
    {
        // Same reward-text rule as SystemReward1: empty text leaves the placeholder.
        string t = PropertyUtils.GetText(JsonUtils.GetJson(json, "reward"));
        if (!string.IsNullOrEmpty(t)) { msg = string.Format(Language.GetText("UI.actionBonus.sent"), t); }
        this.name = Language.GetText("UI.FreeSpins.Boom");
        this.headPic = "head/27";
        this.id = JsonUtils.GetString(json, "id", string.Empty);
        // This one id swaps any reward text for a fixed localized message.
        if (this.id.Equals("-10001")) {
            this.msg = Language.GetText("UI.actionBonus.powPicAt8");
        }
        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
    }
    public override bool IsShowStarNum()
    {
        return false;
    }
    public override bool IsShowHandleButton()
    {
        return true;
    }
    public override string ShowName
    {
        // Full name, not shortened.
        get { return name; }
    }
}

/// <summary> 领取老鹰送的邀请奖励 </summary>
public class MessageData_RecallReward : MessageData
{
    public string id;
    public MessageData_RecallReward(JsonData json)
        : base(json)
    {
        // Fixed localized text with no values inserted.
        this.msg = string.Format(Language.GetText("UI.msg.recallSuc"));
        this.id = JsonUtils.GetString(json, "id", string.Empty);
        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
    }
    public override bool IsShowStarNum()
    {
        return false;
    }
    public override bool IsShowHandleButton()
    {
        return true;
    }
}

/// <summary> 最近可得奖励消息 </summary>
public class MessageData_CanEditReward : MessageData
{
    public string id;
    public string title;
    public MessageData_CanEditReward(JsonData json)
        : base(json)
    {
        string t = PropertyUtils.GetText(JsonUtils.GetJson(json, "reward"));
        if (!string.IsNullOrEmpty(t)) { msg = string.Format(Language.GetText("UI.actionBonus.sent"), t); }
        // Image name comes from the top-level "img" field, not from a nested "msg" object as in
        // SystemMessage.
        headPic = string.Format("{0}img/notice/{1}", Global.CdnUrl, JsonUtils.GetString(json, "img", string.Empty));
        this.id = JsonUtils.GetString(json, "id", string.Empty);
        this.title = JsonUtils.GetString(json, "title", string.Empty);
        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
    }
    public override bool IsShowStarNum()
    {
        return false;
    }
    public override bool IsShowHandleButton()
    {
        return true;
    }
}

/// <summary> 活动邀请机器人消息 </summary>
public class MessageData_InviteActionReward : MessageData
{
    public int index;
    public MessageData_InviteActionReward(JsonData json)
        : base(json)
    {
        // The sender's shortened name is inserted into the success text.
        this.msg = string.Format(Language.GetText("UI.msg.inviteActionSuc"), ShowName);
        this.index = JsonUtils.GetInt(json, "index", 0);
        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
    }
    public override bool IsShowStarNum()
    {
        return false;
    }
    public override bool IsShowHandleButton()
    {
        return true;
    }
}
/// <summary> 活动邀请机器人消息 </summary>
public class MessageData_InviteFollowUpReward : MessageData
{
    public string id;
    public MessageData_InviteFollowUpReward(JsonData json)
        : base(json)
    {
        // The "getStar" value is inserted as a raw string. This class does not override
        // IsShowStarNum, so stars stay visible.
        this.msg = string.Format(Language.GetText("UI.msg.InviteFollowUpReward"),
            JsonUtils.GetString(json, "getStar", string.Empty));
        id = JsonUtils.GetString(json, "id", string.Empty);
        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
    }
    public override bool IsShowHandleButton()
    {
        return true;
    }
}

/// <summary> 宠物过来消息 </summary>
public class MessageData_Pet : MessageData
{
    public MessageData_Pet(JsonData json)
        : base(json)
    {
        // Only the icon changes, so msg keeps the base placeholder text.
        this.iconKey = "pet";
    }
}
