/*
 * Builds the data the result panel shows. The attack-result constructor gathers detail messages
 * from attack state, result flags and extra JSON entries. It then writes the main text, with money
 * amounts in brackets so ConfirmContent draws them with its second prefab, and finally picks a
 * share type while sending quiet messages. SetInfoForMercy and SetInfoForSteal fill the same
 * fields on an object built with the parameterless constructor. The keys of msgs decide which
 * icons and detail rows the panel shows.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using LitJson;
using System;

/// <summary>
/// 战斗结果确定面板所需参数
/// </summary>
public class ConfirmParms {
    /// <summary>
    /// Set only by the attack-result constructor; SetContent, GetConfirmLanguageKey and
    /// SetShareType read it.
    /// </summary>
    private AttackResultData _result;

    /// <summary>
    /// 战斗结果描述，支持富文本
    /// </summary>
    public string content = string.Empty;
    /// <summary>
    /// 是否显示确认按钮
    /// </summary>
    public bool showConfirm = true;
    /// <summary>
    /// 是否显示分享选项
    /// </summary>
    public bool showShare = true;
    /// <summary>
    /// 分享是否勾选
    /// </summary>
    public bool shareIsOn = true;

    public bool showDetailEnable = true;
    /// <summary>
    /// 选中确认时的分享消息类型
    /// </summary>
    public TencentShareType shareType;
    /// <summary>
    /// 选中确认时的回调
    /// </summary>
    public UnityAction OnConfirm;
    /// <summary>
    /// 选中分享时的回调
    /// </summary>
    public UnityAction OnShare;
    /// <summary>
    /// 显示详细信息的类型
    /// </summary>
    public Dictionary<ConfirmMsgType, string> msgs;
    

    public string tName;
    /// <summary>
    /// Set by SetExtraMsg from a wanted entry and read by SetContent, so the extra info must be
    /// parsed before the text is built.
    /// </summary>
    public bool isSelfWanted;


    /// <summary>
    /// 打宝箱获得钱数减去悬赏钱数后，剩余的钱数
    /// </summary>
    public int extraMoney;

    public ConfirmParms() {
    }

    /// <summary>
    /// 遭受攻击时确认面板参数
    /// </summary>
    /// <param name="result">服务端传回的攻击结果</param>
    public ConfirmParms(AttackResultData result) {
        _result = result;

		showDetailEnable = true;
		// Sharing is offered only to non-guest users whose guide value is at most zero.
		this.showShare = !Global.isGuest && Global.userData.guide <= 0;
		this.shareIsOn = result.isShareOn;

        // Each message type may be added once; Dictionary.Add throws on a second entry of the same
        // type.
        msgs = new Dictionary<ConfirmMsgType, string>();

        #region 保护状态确认
        if(MonoSingleton<AttackMgr>.Instance.IsAttackingProtecter) {
            msgs.Add(ConfirmMsgType.protect, string.Format(Language.GetText("UI.Confirm.Protect"), Utils.ShortenNick(MonoSingleton<AttackMgr>.Instance.preTargetName, 8), Utils.ShortenNick(MonoSingleton<AttackMgr>.Instance.protecterIsland.nick, 8)));
        }
        #endregion

        #region 挂盾状态确认
        if(result.targetIslandData.mercyParms.hasMercy) {
            msgs.Add(ConfirmMsgType.mercy, Language.GetText("UI.Confirm.MercyDetail"));
        }
        #endregion

        #region 小护盾抵挡攻击
        if(result.IsMiniShieldDefend) {
            msgs.Add(ConfirmMsgType.miniShield, Language.GetText("UI.Confirm.MiniShield"));
        }
        #endregion

        #region extra info
        if(result.hasExtraInfo) {
            SetExtraMsg(result.extraInfoJsons);
        }
        #endregion

        SetContent();
        SetShareType();
    }

    private void SetExtraMsg(JsonData[] extraJson) {
        foreach (var json in extraJson) {
            // Entries without a "t" value get an empty type and fall to the default case.
            string type = JsonUtils.GetString(json, "t", string.Empty);
            switch (type) {
                case "wanted":
                    // 悬赏
                    isSelfWanted = JsonUtils.GetInt(json, "uid", 0) == Global.userData.uid;
                    msgs.Add(ConfirmMsgType.wanted, string.Format(Language.GetText(!isSelfWanted ? "UI.Confirm.Wanted" : "UI.Confirm.SelfWanted"), Utils.FormatMoneyString(JsonUtils.GetString(json, "reward", string.Empty))));
                    break;
                case "pet":
                    // 宠物
                    int petId = JsonUtils.GetInt(json, "petId", 0);
                    // Pet 2 has its own key. Any other id is cast straight to ConfirmMsgType and
                    // picks the key "UI.Confirm.Pet" plus the id, so pet 5 reads "UI.Confirm.Pet5"
                    // with "{0}" replaced by the formatted extra money.
                    if (petId == 2) {
                        msgs.Add(ConfirmMsgType.electricEel, Language.GetText("UI.Confirm.Pet2Shield"));
                    } else {
                        extraMoney = JsonUtils.GetInt(json, "extra", 0);
                        msgs.Add((ConfirmMsgType)petId, Language.GetText("UI.Confirm.Pet" + petId).Replace("{0}", Utils.FormatMoneyString(extraMoney.ToString())));
                    }
                    break;
                default:
                    break;
            }
        }
    }

    private void SetContent() {
        int moneyValue = _result.rewardMoney + _result.destroyShieldMoney;
        // A reward of 300 plus shield money of 200 gives 500, and "{MONEY}" becomes "[$" followed
        // by FormatNum(500) and "]". Each added part starts with "\n", so every line holds one
        // bracket pair.
        string str = Language.GetText(GetConfirmLanguageKey()).Replace("{MONEY}", string.Format("[${0}]", Utils.FormatNum(moneyValue)));
        if (_result.wantedMoney > 0) {
            str += "\n" + Language.GetText(!isSelfWanted ? "UI.Confirm.Wanted" : "UI.Confirm.SelfWanted").Replace("{0}", string.Format("[${0}]", Utils.FormatNum(_result.wantedMoney)));
        }
        if (_result.petMoney > 0) {
            str += "\n" + Language.GetText("UI.Confirm.Pet6").Replace("{0}", string.Format("[${0}]", Utils.FormatNum(_result.petMoney)));
        }
        content = str;
    }

    private string GetConfirmLanguageKey() {
        // The checks run in order: mini shield first, then manta keyed by the number of destroyed
        // shields (2 gives "Island.mantaAttack2"), then defend unless the electric eel is in use.
        // Last, building status 1 picks the damage key and any other status picks the destroy key.
        if (_result.IsMiniShieldDefend) {
            return "Island.miniShield.defend";
        }
        if (UISkillSelector.isUsingManta) {
            return string.Format("Island.mantaAttack{0}", _result.destroyShieldNum);
        }
        if (_result.IsTurtleDefend || (_result.IsDefend && !UISkillSelector.isUsingElectricEel)) {
            return "Island.defend";
        }
        return _result.targetIslandData.GetBuildingStatus(_result.goalBuildingIndex) != 1 ? "Island.destory" : "Island.damage";
    }

    /// <summary>
    /// 设置分享消息类型
    /// </summary>
    private void SetShareType() {
        if (_result.IsDefend) {
            SendQuietMessage("AttackShield", _result.platformUid, "defensed");
            this.shareType = TencentShareType.Defensed;
        }
        else {
            // The leftHp branch below always runs after this, so shareType ends as Damaged or
            // Destroyed, though the wanted quiet message is still sent.
            if (_result.wantedMoney > 0) {
                SendQuietMessage("WantedJoin", _result.wantedSrcUid, "wantedIn");
                this.shareType = TencentShareType.WantedIn;
            }
            if (_result.leftHp > 0) {
                SendQuietMessage("AttackDamage", _result.platformUid, "damaged");
                this.shareType = TencentShareType.Damaged;
            }
            else {
                SendQuietMessage("AttackDestroy", _result.platformUid, "destroyed");
                this.shareType = TencentShareType.Destroyed;
            }
        }
    }

    /// <summary>
    /// 发送静默消息
    /// </summary>
    /// <param name="type"></param>
    /// <param name="openid"></param>
    private void SendQuietMessage(string type, string openid, string feedType) {
        //没有被攻击者id的情况下不发altas
        if (string.IsNullOrEmpty(_result.platformUid) || _result.platformUid.Equals("0") || Global.userData.guide != 0 || Global.platform != Platform.Tencent) {
            return;
        }
        FriendsController.GetInstance().SendQuietMessage(type, openid, feedType, null);
    }

    public void SetInfoForMercy(JsonData json, long mercyMoney) {
        // A mercy result shows one mercy icon with empty text and no detail list.
        showDetailEnable = false;
        showShare = !Global.isGuest && Global.userData.guide <= 0;
        shareIsOn = 0 != JsonUtils.GetInt(json, "share", 0);
        msgs = new Dictionary<ConfirmMsgType, string>();
        msgs.Add(ConfirmMsgType.mercy, string.Empty);
        content = string.Format(Language.GetText("UI.Confirm.Mercy"), string.Format("[${0}]", Utils.FormatNum(mercyMoney)));
    }

    public void SetInfoForSteal(JsonData json) {
        // A null json leaves every field at its default.
        if (json == null) {
            return;
        }
        showShare = !Global.isGuest && Global.userData.guide <= 0;
        shareIsOn = 0 != JsonUtils.GetInt(json, "share", 0);
        showDetailEnable = true;
        msgs = new Dictionary<ConfirmMsgType, string>();
        
        // The "via" entries go through the same handler as attack extra info.
        if(json.Keys.Contains("via"))
            SetExtraMsg(JsonUtils.GetArray(json, "via"));
        
        // A police result replaces every message with one police icon and turns the detail list
        // off.
        if(JsonUtils.GetInt(json, "police", 0) == 1) {
            msgs.Clear();
            msgs.Add(ConfirmMsgType.police, string.Empty);
            showDetailEnable = false;
        }
    }
}
