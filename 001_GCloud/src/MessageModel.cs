/*
 * Turns a server JSON array of notification messages into Hashtable rows for the message list.
 * ParseData reads the fields common to every message, then a per-type branch adds type-specific
 * fields, while GetIconKey, GetMessage and FormatTime derive the icon key, localized text and age
 * label. Messages of system types are tallied in SystemRewardCount. "UpdateNoticeNum" is raised
 * whenever the rows, the count or notice visibility may have changed. Logout and connection-loss
 * events, subscribed in the constructor, clear or flag the state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class MessageModel {
    /// <summary>
    /// Parsed rows in arrival order. ParseData appends to this list but never creates or clears it,
    /// so rows are kept only after a caller assigns a list; Reset sets it back to null.
    /// </summary>
    public List<Hashtable> datas;
    public bool opened;
    /// <summary>
    /// Backing field for noticeVisible. Writes normally go through the property so that listeners
    /// hear about changes.
    /// </summary>
    bool mNoticeVisible;

    public int SystemRewardCount;// 系统奖励的总数量

    /// <summary>
    /// Subscribes to logout and connection-loss events at construction, so the model reacts to them
    /// without the caller wiring anything.
    /// </summary>
    public MessageModel() {
        EventCenter.AddListener("OnlineLoss", OnLoss);
        EventCenter.AddListener("Logout", OnLogOut);
    }
    /// <summary>
    /// The reward count restarts at zero on each call, so it reflects only this batch even though
    /// earlier rows stay in datas. "UpdateNoticeNum" is raised once before the loop and once after
    /// every entry, so an empty array still triggers one update.
    /// </summary>
    public void ParseData(JsonData jsonData) {
        SystemRewardCount = 0;
        EventCenter.Invoke("UpdateNoticeNum", null);
        for (int i = 0; i < jsonData.Count; i++) {
            Hashtable msg = new Hashtable();
            JsonData json = jsonData[i];
            int type = JsonUtils.GetInt(json, "type", 0);
            msg["type"] = type;
            msg["name"] = JsonUtils.GetString(json, "name", string.Empty);
            // time is a count of seconds, turned into a localized age label by FormatTime.
            msg["time"] = FormatTime(JsonUtils.GetInt(json, "time", 0));
            msg["iconKey"] = GetIconKey(type);
            msg["msg"] = GetMessage(type, json);
            msg["star"] = JsonUtils.GetInt(json, "star", 0);
            msg["vip"] = JsonUtils.GetBool(json, "vip", false);
            msg["friend"] = JsonUtils.GetInt(json, "friSrc", 0);
            // cur_pic defaults to 1, so a missing field yields "head/1"; only an explicit 0
            // switches to the fbpic string.
            int curPic = JsonUtils.GetInt(json, "cur_pic", 1);
            if (curPic != 0)
                msg["head"] = "head/" + curPic;
            else
                msg["head"] = JsonUtils.GetString(json, "fbpic", string.Empty);
            msg["wanted"] = JsonUtils.GetInt(json, "tj", 0);
            msg["uid"] = JsonUtils.GetString(json, "uid", string.Empty);

            // Types 101, 102, 103, 104, 106 and 1001 add to SystemRewardCount; other types do not.
            // Several of these branches overwrite the common name and head with a localized name
            // and the fixed "head/27" image.
            if (type == 101) {
                msg["id"] = JsonUtils.GetString(json, "id", string.Empty);
                msg["uid"] = JsonUtils.GetString(json, "uid", string.Empty);
                msg["count"] = JsonUtils.GetInt(json, "count", 0);
                msg["tili"] = JsonUtils.GetInt(json, "tili", 0);
                SystemRewardCount ++;
            } else if (type == 102) {
                msg["id"] = JsonUtils.GetString(json, "id", string.Empty);
                msg["money"] = JsonUtils.GetInt(json, "money", 0);
                msg["tili"] = JsonUtils.GetInt(json, "tili", 0);
                msg["heart"] = JsonUtils.GetInt(json, "heart", 0);
                msg["fish"] = JsonUtils.GetInt(json, "fish", 0);
                // For type 102 the "vip" entry is replaced by an int, whereas the common field
                // above stored a bool, so readers must allow for both types.
                msg["vip"] = JsonUtils.GetInt(json, "vip", 0);
                msg["speaker"] = JsonUtils.GetInt(json, "speaker", 0);
                msg["diamond"] = JsonUtils.GetInt(json, "diamond", 0);
                msg["name"] = Language.GetText("UI.FreeSpins.Boom");
                msg["head"] = "head/27";
                SystemRewardCount++;
            } else if (type == 103) {
                msg["id"] = JsonUtils.GetString(json, "id", string.Empty);
                msg["name"] = Language.GetText("UI.FreeSpins.Boom");
                msg["head"] = "head/27";
                SystemRewardCount ++;
            } else if (type == 104) {
                msg["id"] = JsonUtils.GetString(json, "id", string.Empty);
                msg["name"] = JsonUtils.GetString(json, "name", string.Empty);
                msg["head"] = "head/27";
                SystemRewardCount++;
            } else if (type == 106) {
                msg["id"] = JsonUtils.GetString(json, "id", string.Empty);
                msg["title"] = JsonUtils.GetString(json, "title", string.Empty);
                // The image path joins Global.CdnUrl, the notice image folder and the img file
                // name.
                msg["head"] = Global.CdnUrl + "img/notice/" + JsonUtils.GetString(json, "img", string.Empty);
                msg["reward"] = JsonUtils.GetString(json, "reward", string.Empty);
                SystemRewardCount++;
            } else if (type == 1) {
                msg["attackCount"] = JsonUtils.GetInt(json, "attackCount", 0);
                msg["uidCount"] = JsonUtils.GetInt(json, "uidCount", 0);
            } else if (type == 2) {
                msg["buidingId"] = JsonUtils.GetInt(json, "buidingId", 0);
                // Types 2, 3, 4 and 5 carry a "content" array that AddSubMsg expands into one
                // Hashtable per sub-event.
                msg["sub_msg"] = AddSubMsg(JsonUtils.GetJson(json, "content"));
            } else if (type == 3) {
                msg["buidingId"] = JsonUtils.GetInt(json, "buidingId", 0);
                msg["sub_msg"] = AddSubMsg(JsonUtils.GetJson(json, "content"));
            } else if (type == 4) {
                msg["buidingId"] = JsonUtils.GetInt(json, "buidingId", 0);
                msg["sub_msg"] = AddSubMsg(JsonUtils.GetJson(json, "content"));
            } else if (type == 5) {
                msg["name"] = JsonUtils.GetString(json, "name", string.Empty);
                msg["stealMoney"] = JsonUtils.GetInt(json, "stealMoney", 0);
                msg["tjType"] = JsonUtils.GetString(json, "tjType", string.Empty);
                msg["uid"] = JsonUtils.GetString(json, "uid", string.Empty);
                msg["sub_msg"] = AddSubMsg(JsonUtils.GetJson(json, "content"));
            } else if (type == 6) {
                // For type 6 the title and image (and, in GetMessage, the description) sit under a
                // nested "msg" object instead of the top level.
                JsonData msgJson = JsonUtils.GetJson(json, "msg");
                msg["title"] = JsonUtils.GetString(msgJson, "title", string.Empty);
                msg["head"] = Global.CdnUrl + "img/notice/" + JsonUtils.GetString(msgJson, "img", string.Empty);
            } else if (type == 7) {
                // tjType for type 7 is an int read from the nested tjType object's "beitongji"
                // field, while type 5 stores tjType as a string.
                msg["tjType"] = JsonUtils.GetInt(JsonUtils.GetJson(json, "tjType"), "beitongji", 0);
                msg["uid"] = JsonUtils.GetString(json, "uid", string.Empty);
            } else if (type == 8) {
                msg["tName"] = JsonUtils.GetString(json, "tName", string.Empty);
                msg["money"] = JsonUtils.GetInt(json, "money", 0);
                msg["tTime"] = JsonUtils.GetString(json, "tTime", string.Empty);
            } else if (type == 9) {
                msg["tName"] = JsonUtils.GetString(json, "tName", string.Empty);
                // reward keeps the raw JsonData of reward.money, not a parsed number.
                msg["reward"] = JsonUtils.GetJson(JsonUtils.GetJson(json, "reward"), "money");
            } else if (type == 10) {
                // Type 10 describes the player themselves, so name, head and star come from
                // Global.userData rather than from the message.
                msg["name"] = Global.userData.nick;
                msg["head"] = Global.userData.headUrl;
                msg["star"] = Global.userData.stars;
            }else if(type == 400) {
                msg["name"] = Language.GetText("UI.msg.DungeonFriends");
                msg["head"] = "head/28";
                msg["isOpen"] = JsonUtils.GetInt(json, "isopen", 0);
                // Dungeon messages also raise "ActivitiesUpdate" so the dungeon activity learns
                // that a notice is present.
                EventCenter.Invoke("ActivitiesUpdate", Utils.Hash(new object[] { "id", "dungeon", "notice", true }));
            } else if(type == 401) {
                msg["name"] = Language.GetText("UI.Dungeon.BossName");
                msg["head"] = "head/28";
                EventCenter.Invoke("ActivitiesUpdate", Utils.Hash(new object[] { "id", "dungeon", "notice", true }));
            } else if (type == 1001) {
                msg["name"] = Language.GetText("UI.msg.askTitle");
                msg["askUrl"] = JsonUtils.GetString(json, "askUrl", string.Empty);
                msg["id"] = JsonUtils.GetString(json, "id", string.Empty);
                msg["head"] = "head/27";
                SystemRewardCount++;
            }
			// Without a list the row is built and then discarded, but the reward count and the
			// notification event still run.
			if(datas!=null){
                datas.Add(msg);
			}
            EventCenter.Invoke("UpdateNoticeNum", null);
        }
    }

    /// <summary>
    /// Null content gives an empty array rather than null, so callers can iterate sub_msg directly.
    /// Each element becomes a Hashtable holding its subType plus the fields that subType uses.
    /// </summary>
    Hashtable[] AddSubMsg(JsonData json) {
        if (json == null) return new Hashtable[0];
        Hashtable[] subMsg = new Hashtable[json.Count];
        for (int i = 0; i < json.Count; i++) {
            subMsg[i] = new Hashtable();
            subMsg[i]["subType"] = JsonUtils.GetInt(json[i], "subType", 0);
            switch (JsonUtils.GetInt(json[i], "subType", 0)) {
                case 0: 
                    subMsg[i]["tj"] = JsonUtils.GetInt(json[i], "tj", 0);
                    subMsg[i]["tName"] = JsonUtils.GetString(json[i], "tName", string.Empty);
                    break;
                case 1: 
                    subMsg[i]["petId"] = JsonUtils.GetInt(json[i], "petId", 0);
                    subMsg[i]["petAddMoney"] = JsonUtils.GetInt(json[i], "petAddMoney", 0);
                    break;
                case 2:
                    subMsg[i]["petId"] = JsonUtils.GetInt(json[i], "petId", 0);
                    subMsg[i]["shield"] = JsonUtils.GetInt(json[i], "shield", 0);
                    break;
                case 3:
                    subMsg[i]["dfType"] = JsonUtils.GetInt(json[i], "dfType", 0);
                    subMsg[i]["petId"] = JsonUtils.GetInt(json[i], "petId", 0);
                    break;
                case 4:
                    subMsg[i]["petId"] = JsonUtils.GetInt(json[i], "petId", 0);
                    break;
                case 5:
                    subMsg[i]["petId"] = JsonUtils.GetInt(json[i], "petId", 0);
                    break;
                case 6:
                    subMsg[i]["petId"] = JsonUtils.GetInt(json[i], "petId", 0);
                    break;
                // Sub-types 7 to 9 carry no extra fields; only subType is stored.
                case 7:
                    break;
                case 8:
                    break;
                case 9:
                    break;
                // An unrecognised subType logs an error, but the entry still stays in the array
                // with just its subType.
                default:
                    Debug.LogError("消息中心：读取数据失败");
                    break;
            }
        }
        return subMsg;
    }


    /// <summary>
    /// Builds a localized age label from seconds, in whole units rounded down by integer division.
    /// Anything under 60, including zero or negative, shows as 1 minute. For example, 150 gives 2
    /// minutes, 7200 gives 2 hours and 90000 gives 1 day.
    /// </summary>
    public static string FormatTime(int time) {
        if (time < 60) {
            return string.Format(Language.GetText("UI.msg.minute"), 1);
        } else if (time < 60 * 60) {
            int val = Mathf.FloorToInt(time / 60);
            return string.Format(Language.GetText("UI.msg.minute"), val);
        } else if (time < 60 * 60 * 24){
            int val = Mathf.FloorToInt(time / 3600);
            return string.Format(Language.GetText("UI.msg.hour"), val);
        } else {
            int val = Mathf.FloorToInt(time / 86400);
            return string.Format(Language.GetText("UI.msg.day"), val);
        }
    }

    /// <summary>
    /// Maps a message type to the icon key its row uses. Every type not listed falls back to
    /// "system", including all the types that ParseData counts as system rewards.
    /// </summary>
    string GetIconKey(int type) {
        string iconKey = "system";
        switch (type) {
            case 1:// 通缉名单上的玩家执行酷酷贼猫
            case 8:// 自己被玩家甩入通缉名单中
            case 9:// 好友发起通缉
                iconKey = "wanted";
                break;
            case 2:// 通缉名单上的玩家攻击失败
                iconKey = "defensed";
                break;
            case 3:// 通缉名单上的玩家攻击对方引起损失
                iconKey = "damaged";
                break;
            case 4:// 通缉名单上的玩家攻击对方引起损失，并且对方建筑已消失（解锁或升级）
                iconKey = "destroyed";
                break;
            case 5:// 通缉名单上的玩家执行飞盗窃贼
                iconKey = "steal";
                break;
            case 6:// 系统广告
                iconKey = "speaker";
                break;
            case 7:// 提示玩家自己被通缉
                iconKey = "selfWanted";
                break;
            case 10:// 修复建筑
                iconKey = "repair";
                break;
            case 201:// 创建圈子
                iconKey = "pet";
                break;
            default:
                iconKey = "system";
                break;
        }
        return iconKey;
    }

    /// <summary>
    /// Produces the body text for a message. A non-zero friSrc selects a variant of the
    /// localization key with "_friend" appended. tName, when present, is passed to
    /// Utils.ShortenNick with a limit of 8. For example, type 2 with tName set and friSrc 1 formats
    /// "UI.msg.wantedBeAttacked_friend" with the shortened name.
    /// </summary>
    static string GetMessage(int type, JsonData json) {
        string msg = string.Empty;
        string tName = JsonUtils.GetString(json, "tName", string.Empty);
        bool isTName = tName != string.Empty;
        bool isFriend = JsonUtils.GetInt(json, "friSrc", 0) != 0;//0：通缉、1：圈子、2：好友
        switch (type) {
            case 1://累计发动N次酷酷贼猫
                msg = Language.GetText("UI.msg.wantedCompleted");
                break;
            case 2://累计攻击失败
                // Types 2 to 4 share the wanted-attack text when a target name exists; otherwise
                // each uses its own key.
                if (isTName)
                    msg = string.Format(Language.GetText("UI.msg.wantedBeAttacked" + (isFriend ? "_friend" : string.Empty)), Utils.ShortenNick(tName, 8));
                else
                    msg = Language.GetText("UI.msg.tryAttack" + (isFriend ? "_friend" : string.Empty));
                break;
            case 3:
                if (isTName)
                    msg = string.Format(Language.GetText("UI.msg.wantedBeAttacked" + (isFriend ? "_friend" : string.Empty)), Utils.ShortenNick(tName, 8));
                else
                    msg = string.Format(Language.GetText("UI.msg.damage" + (isFriend ? "_friend" : string.Empty)));
                break;
            case 4://累计破坏重创
                if (isTName)
                    msg = string.Format(Language.GetText("UI.msg.wantedBeAttacked" + (isFriend ? "_friend" : string.Empty)), Utils.ShortenNick(tName, 8));
                else
                    msg = string.Format(Language.GetText("UI.msg.destroy" + (isFriend ? "_friend" : string.Empty)));
                break;
            case 5://累计盗窃
                // stealMoney is read as a long here for Utils.FormatNum, although ParseData stores
                // it as an int.
                msg = string.Format(Language.GetText("UI.msg.steal" + (isFriend ? "_friend" : string.Empty)), Utils.FormatNum(JsonUtils.GetLong(json, "stealMoney", 0)));
                break;
            case 6://系统广告
                JsonData msgJson = JsonUtils.GetJson(json, "msg");
                msg = JsonUtils.GetString(msgJson, "desc", string.Empty);
                break;
            case 7://被通缉提示
                msg = Language.GetText("UI.msg.wantedWarning" + (isFriend ? "_friend" : string.Empty));
                break;
            case 8://通缉提示
                msg = string.Format(Language.GetText("UI.msg.wantedNotice"), Utils.ShortenNick(tName, 8));
                break;
            case 9: //好友发起通缉
                msg = string.Format(Language.GetText("UI.msg.friendIssueWanted"), Utils.ShortenNick(tName, 8));
                break;
            case 10://修复建筑
                msg = Language.GetText("UI.msg.repairBuilding");
                break;
            case 101: //邀请消息
                msg = Language.GetText("UI.msg.inviteSuc");
                break;
            case 102:// 回归礼包本人
            case 103:// 回归礼包好友
            case 106:// 圈子邮件消息
                // PropertyUtils.GetText builds the reward list from the same JSON; if it returns
                // null or empty, the message text stays empty.
                string propertysStr = string.Empty;
                propertysStr = PropertyUtils.GetText(json);
                if (!string.IsNullOrEmpty(propertysStr))
                    msg = string.Format(Language.GetText("UI.actionBonus.sent"), propertysStr);
                break;
            case 104:
                msg = string.Format(Language.GetText("UI.msg.recallSuc"));
                break;
            case 400:
                // isopen 0 shows the level-requirement text and 1 shows the dungeon invitation
                // with the boss name. Any other value logs an error and leaves the text empty.
                int isopen = JsonUtils.GetInt(json, "isopen", 0);
                if(isopen == 0) {
                    msg = string.Format(Language.GetText("UI.msg.DungeonNoticeLackOfLevel"), 3);//3Lv is little dungeon unlock lv
                }else if (isopen == 1) {
                    msg = string.Format(Language.GetText("UI.msg.DungeonNotice"), Language.GetText("UI.Dungeon.BossName"));
                } else {
                    Debug.LogError("消息中心副本邀请的isOpen值不为1或0，isOpen = " + isopen);
                }
                break;
            case 401:
                msg = Language.GetText("UI.msg.DungeonReward");
                break;
            case 1001:
                msg = Language.GetText("UI.msg.askContent");
                break;
            default:
                msg = Language.GetText("UI.msg.unknown");
                break;
        }
        return msg;
    }

    /// <summary>
    /// On connection loss the notice flag is raised. The property raises "UpdateNoticeNum" only if
    /// the flag was not already set.
    /// </summary>
    void OnLoss(object args) {
        noticeVisible = true;
    }

    /// <summary>
    /// On logout, clears the static UIMessage.model reference, then resets this instance's fields.
    /// </summary>
    void OnLogOut(object args) {
        UIMessage.model = null;
        Reset();
    }

    /// <summary>
    /// Drops the parsed rows, clears the opened and notice flags, zeroes the reward count, then
    /// raises "UpdateNoticeNum" so any count display refreshes. It writes mNoticeVisible directly,
    /// so the property raises no separate event for that change.
    /// </summary>
    void Reset() {
        datas = null;
        opened = false;
        mNoticeVisible = false;

        SystemRewardCount = 0;
        EventCenter.Invoke("UpdateNoticeNum", null);
    }

    /// <summary>
    /// Whether a notice indicator should be shown. The setter ignores unchanged values, so
    /// assigning the same value again raises no event.
    /// </summary>
    public bool noticeVisible {
        get {
            return mNoticeVisible;
        }

        set {
            if (mNoticeVisible == value) {
                return;
            }

            mNoticeVisible = value;
            EventCenter.Invoke("UpdateNoticeNum", null);
        }
    }
}
