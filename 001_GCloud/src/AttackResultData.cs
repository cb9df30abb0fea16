/*
 * Turns one attack report JSON into the outcome of an attack on one building of a target island:
 * rewards, shield defense type, starfish repair odds, and pet and shield-destruction bonuses. The
 * constructor reads every field first. It then writes the reported hp into the attacked island's
 * building arrays, and last builds the confirm parameters from the finished object. The properties
 * classify the defense type, and GetEmojiStatus maps the outcome to the state shown with the
 * result.
 */
using System;
using System.Linq;
using LitJson;

public class AttackResultData
{
    public JsonData originalJson;

    public IslandData targetIslandData;
    public int goalBuildingIndex;

    // 战报数据
    public bool isFriend; // 是否是好友战报
    public int rewardMoney; // 奖励金额
    public int petMoney; //宠物加成收益
    public int wantedMoney; //抓海盗奖励

    public string platformUid; //进攻中的日志要用自己的inviteId，防止基地 inviteId不一致的情况
    public string wantedSrcUid; //分享普通日志要用人家的等级用人家的inviteId

    // 战报生成时，这个玩家的金币总值（当时的数据）
    public long totalMoney;
    public float leftHp;

    // 是海星的话存储飞溅到建筑上的时候分别播放的粒子特效，以及每个建筑修复成功的概率和倍率
    public bool isRepair;
    public StarFishRepair repairInfo;

    // 防守类型
    public AttackDefendType defendType;

    // 宠物
    public JsonData petJson;
    public int petId;
    
    // 摧毁护盾加成
    public int destroyShieldNum; // 摧毁的护盾数量
    public int destroyShieldMoney; // 摧毁的护盾加成

    public bool isShareOn;

    public ConfirmParms confirmParams;

    public bool hasExtraInfo;
    public JsonData[] extraInfoJsons;

    public AttackResultData(JsonData json, IslandData islandData, int buildingIndex)
    {
        originalJson = json;
        targetIslandData = islandData;
        goalBuildingIndex = buildingIndex;
        // Only a friSrc value of exactly 1 marks a friend report; a missing key or any other value
        // gives false.
        isFriend = 1 == JsonUtils.GetInt(json, "friSrc", 0);
        rewardMoney = JsonUtils.GetInt(json, "reward", 0);
        petMoney = JsonUtils.GetInt(json, "extReward", 0);
        wantedMoney = JsonUtils.GetInt(json, "tongjiReward", 0);
        platformUid = JsonUtils.GetString(json, "siteuid", string.Empty);
        wantedSrcUid = JsonUtils.GetString(json, "srcSiteuid", string.Empty);
        totalMoney = JsonUtils.GetLong(json, "money", 0);
        leftHp = JsonUtils.GetFloat(json, "hp", 0); // 这个表示血量百分比
        defendType = (AttackDefendType) JsonUtils.GetInt(json, "shield", 0);

        // defendType is passed by ref, so HardCode.Shield can replace the parsed value before any
        // defense property reads it.
        HardCode.Shield(ref defendType);

        // 如果是海星
        isRepair = json.Keys.Contains("repair");
        if (isRepair)
        {
            var repairJson = JsonUtils.GetJson(json, "repair");
            if (repairJson != null)
            {
                // Repair entries are keyed by the one-based building index as a string, so index 0
                // reads key "1". If the array is missing or has fewer than two values, repairInfo
                // stays null.
                var infos = JsonUtils.GetArray(repairJson, (goalBuildingIndex + 1).ToString()); // 1至8
                if (infos != null && infos.Length >= 2)
                {
                    repairInfo = new StarFishRepair(goalBuildingIndex, JsonUtils.ToFloat(infos[0]), JsonUtils.ToFloat(infos[1]));
                }
            }
        }
        petJson = JsonUtils.GetJson(json, "pet");
        // When the key is missing, petId defaults to 3 rather than 0.
        petId = JsonUtils.GetInt(json, "petId", 3);
        destroyShieldNum = JsonUtils.GetInt(json, "decShield", 0);
        destroyShieldMoney = JsonUtils.GetInt(json, "decShieldMoney", 0);
        isShareOn = JsonUtils.GetInt(json, "share", 0) != 0;
        // hasExtraInfo only records whether the "via" key is present.
        hasExtraInfo = json.Keys.Contains("via");
        extraInfoJsons = JsonUtils.GetArray(json, "via");

        // This step uses leftHp and platformUid, so it has to run after parsing. ConfirmParms is
        // built afterwards and so receives a fully populated object.
        RefreshIslandData();

        confirmParams = new ConfirmParms(this);
    }

    // 防守成功的话, 除UI层处理, 同时要判断是否摧毁了护盾
    public bool IsDefendSuccess
    {
        // A normal shield counts as a successful defense only while the electric eel skill is not
        // in use. Turtle and mini shields always count.
        get { return (IsTurtleDefend || IsMiniShieldDefend || (IsNormalShieldDefend && !UISkillSelector.isUsingElectricEel)); }
    }
    
    // 是否是防守的标志
    public bool IsDefend
    {
        get { return (IsNormalShieldDefend || IsTurtleDefend || IsMiniShieldDefend); }
    }

    // 普通护盾
    public bool IsNormalShieldDefend
    {
        get { return (AttackDefendType.ShieldDefend == defendType); }
    }

    // 防护罩
    public bool IsTurtleDefend
    {
        get { return (AttackDefendType.TurtleDefend == defendType); }
    }

    // 迷你护盾
    public bool IsMiniShieldDefend
    {
        get { return (AttackDefendType.MiniShieldDefend == defendType); }
    }

    /// <summary>
    /// 摧毁的护盾数量
    /// </summary>
    public int DestroyShieldNum
    {
        get
        {
            // A normal or turtle defense reports exactly one destroyed shield. A mini-shield
            // defense or an undefended result uses the parsed decShield count.
            return IsDefend ? (IsMiniShieldDefend ? destroyShieldNum : 1) : destroyShieldNum;
        }
    }

    // 方便对战报更新, 刷新建筑的状态, 前面要先挂上破损图标
    private void RefreshIslandData()
    {
        targetIslandData.platformUid = platformUid;
        // This updates the island held by AttackActionMgr, not targetIslandData; only platformUid
        // goes to targetIslandData.
        var island = MonoSingleton<AttackActionMgr>.Instance.Island;
        island.data.buildingHps[goalBuildingIndex] = leftHp;
        // An hp of 0 resets the building entry to 0; any other hp keeps the existing entry.
        island.data.buildings[goalBuildingIndex] = leftHp != 0 ? island.data.buildings[goalBuildingIndex] : 0;
    }

    /// <summary>
    /// 结果显示时用的状态
    /// </summary>
    /// <returns></returns>
    public EmojiStatus GetEmojiStatus()
    {
        if (IsDefend)
        {
            return EmojiStatus.AttackDefend;
        }
        // The defense check comes first, so a defended result returns AttackDefend even when
        // leftHp is 0.
        if (leftHp > 0)
        {
            return EmojiStatus.AttackDamage;
        }
        return EmojiStatus.AttackDestroy;
    }
}
