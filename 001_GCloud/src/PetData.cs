/*
 * Holds one pet's state as parsed from server JSON, with mana that regenerates on the client
 * between server updates. The constructor fills the fields, and each update method (UseSkill,
 * LevelUp, Feed, ChangeStatus, UpdateMpAndTime) overwrites them from a response, falling back to
 * the current value when a key is absent. Mana regeneration depends on three shared fields (back,
 * _last4Next, recoverTime), which RecordBackTime resets after each update. The status setter
 * reports carry transitions to Pet.HandleCarryList.
 */
using System;
using LitJson;
using UnityEngine;

/// <summary>
/// 单只宠物数据
/// </summary>
public class PetData
{
    public int id { get; private set; }                         // ID
    public string name { get; private set; }                    // 名字
    public string shortName { get; private set; }                     // 名字缩写
    public string skill { get; private set; }                   // 描述

    public PetSkillType skillType { get; private set; }          // 技能类型
    public PetUseScene useScene { get; private set; }           // 宠物技能使用场景（只有主动技能才有意义）

    public int level { get; set; }                              // 当前等级
    public int levelUpConsume { get; private set; }             // 升级消耗
    public int mpMax { get; private set; }                      // 法力上限
    public int mpConsume { get; private set; }                  // 使用消耗
    public int mpNextMax { get; private set; }                  // 下次法力上限
    public int nextMpConsume { get; private set; }              // 下次使用消耗
    public int rate { get; private set; }                       // 技能触发概率
    public int nextRate { get; private set; }                   // 下次技能触发概率
    public int lvMax { get; private set; }                      // 等级上限
    private PetStatus _status;                                  //状态

    public PetStatus status                                     //状态
    {
        get { return _status; }
        set
        {
            // The carry list is told only when carrying actually changes. It is called before
            // _status is overwritten, while the old value is still readable.
            if (_status != PetStatus.carry && value == PetStatus.carry)
            {
                Pet.HandleCarryList(id, true);
            }
            else if (_status == PetStatus.carry && value != PetStatus.carry)
            {
                Pet.HandleCarryList(id, false);
            }
            _status = value;
        }
    }

    public bool passiveSkillUseable;                            // 被动技能是否可以开启

    private int _mp;                                            // 当前法力

    public int mp                                               // 当前法力
    {
        get
        {
            // A stored value already at or above the cap is returned unchanged, so no time-based
            // growth is added on top of it.
            if (_mp >= mpMax)
            {
                return _mp;
            }
            var add = 0;
            // This counts seconds past the first recovery point. It is negative until _last4Next
            // seconds have elapsed since back, and in that case no mana is added.
            int time = (int) (System.DateTime.Now - back).TotalSeconds - _last4Next;
            if (time >= 0)
            {
                // The first point arrives at time 0 and one more arrives every recoverTime
                // seconds. Example: with _last4Next=100 and recoverTime=3600, 100 s elapsed gives
                // add=1 and 3700 s elapsed gives add=2, capped at mpMax.
                add = time / recoverTime;
                ++add;
            }
            return Mathf.Min(_mp + add, mpMax);
        }
    }

    public bool isMpFull                                        // 法力是否满值
    {
        get
        {
            if (status == PetStatus.notOwn)
            {
                return false;
            }
            return mp >= mpMax;
        }
    }

    public bool canUseSkill                                     // 是否可以使用技能
    {
        get { return status != PetStatus.notOwn && !(mp < mpConsume); }
    }

    public bool canLevelUp                                      // 是否可以升级
    {
        // The level check uses Pet.maxLevel rather than this pet's lvMax, and the cost is compared
        // against the user's current Fish.
        get { return status != PetStatus.notOwn && level < Pet.maxLevel && !(levelUpConsume > Global.userData.Fish.Value); }
    }

    public bool canFeed                                         // 是否可以喂食
    {
        get { return mp < mpMax; }
    }


    /// <summary>
    /// back, _last4Next and recoverTime are written together only by RecordBackTime, and they are
    /// read by the mp getter.
    /// </summary>
    private DateTime back;                                      // 记录法力数据的时间

    private int _last4Next;                                     // 下次补充法力剩余时间（秒）

    private int recoverTime;                                    // 单位恢复时间（秒）

    public PetData(JsonData json)
    {
        id = JsonUtils.GetInt(json, "id", 0);
        // A non-zero "isType" means an active skill. Only active skills get a useScene, and an
        // unlisted "type" string leaves useScene at its default.
        skillType = JsonUtils.GetInt(json, "isType", 0) != 0 ? PetSkillType.active : PetSkillType.passive;
        if (skillType == PetSkillType.active)
        {
            var skillTypeString = JsonUtils.GetString(json, "type", string.Empty);
            switch (skillTypeString)
            {
                case "fire":
                case "shield":
                case "decShield":
                    useScene = PetUseScene.attack;
                    break;
                case "cashKing":
                case "steal":
                    useScene = PetUseScene.steal;
                    break;
            }
        }
        name = Language.GetText(string.Format("Pet.name{0}", id));
        shortName = Language.GetText(string.Format("Pet.shortName{0}", id));
        skill = Language.GetText(string.Format("Pet.skill{0}", id));
        // An entry with four or fewer keys is treated as not owned. It returns before
        // RecordBackTime is called, leaving mp and mpMax at 0, so mp reads 0.
        if (json.Count <= 4)
        {
            status = PetStatus.notOwn;
            return;
        }
        if (skillType == PetSkillType.passive)
        {
            passiveSkillUseable = JsonUtils.GetInt(json, "isOn", 0) == 1;
        }
        rate = JsonUtils.GetInt(json, "rate", 0);
        nextRate = JsonUtils.GetInt(json, "nextRate", 0);
        level = JsonUtils.GetInt(json, "lv", 0);
        levelUpConsume = JsonUtils.GetInt(json, "upLv", 0);
        _mp = JsonUtils.GetInt(json, "mp", 0);
        mpMax = JsonUtils.GetInt(json, "maxMP", 0);
        mpNextMax = JsonUtils.GetInt(json, "nextMaxMP", 0);
        mpConsume = JsonUtils.GetInt(json, "sp", 0);
        nextMpConsume = JsonUtils.GetInt(json, "nextSp", 0);
        // Any non-zero "st" means not owned and zero means in use. Both constructor and
        // ChangeStatus never produce carry.
        status = JsonUtils.GetInt(json, "st", 0) != 0 ? PetStatus.notOwn : PetStatus.using_;
        // If "petMaxLv" is absent, the level cap defaults to 30.
        lvMax = JsonUtils.GetInt(json, "petMaxLv", 30);
        RecordBackTime(json);
    }

    public PetData()
    {
    }

    /// <summary>
    /// 使用技能后更新数据
    /// </summary>
    public void UseSkill(JsonData json)
    {
        if (json == null)
        {
            return;
        }
        // The fallback is the computed mp property, not _mp, so mana regenerated so far is kept.
        // It must be read before RecordBackTime resets the clock.
        _mp = JsonUtils.GetInt(json, "mp", mp);
        if (skillType == PetSkillType.passive)
        {
            passiveSkillUseable = JsonUtils.GetInt(json, "isOn", 0) == 1;
        }
        else
        {
            RecordBackTime(json);
        }
    }

    /// <summary>
    /// 升级后更新数据
    /// </summary>
    public void LevelUp(JsonData json)
    {
        // Feed runs first, so level, mp and the regeneration clock are refreshed before the cost
        // fields change.
        Feed(json);                                                     // 部分属性同Feed
        // The fallback subtracts the old levelUpConsume, which is why this runs before "upLv"
        // replaces it. Example: with 500 fish and a cost of 200, the result is 300 when "fish" is
        // missing.
        Global.userData.Fish.Value = JsonUtils.GetInt(json, "fish", Global.userData.Fish.ValueInt - levelUpConsume);
        levelUpConsume = JsonUtils.GetInt(json, "upLv", levelUpConsume);
        mpMax = JsonUtils.GetInt(json, "maxMP", mpMax);
        mpNextMax = JsonUtils.GetInt(json, "nextMaxMP", mpNextMax);
        mpConsume = JsonUtils.GetInt(json, "sp", mpConsume);
        nextMpConsume = JsonUtils.GetInt(json, "nextSp", nextMpConsume);
        rate = JsonUtils.GetInt(json, "rate", rate);
        nextRate = JsonUtils.GetInt(json, "nextRate", nextRate);
    }

    /// <summary>
    /// 喂食后更新数据
    /// </summary>
    public void Feed(JsonData json)
    {
        level = JsonUtils.GetInt(json, "lv", level);
        // The fallback captures the regenerated mana before RecordBackTime restarts the
        // regeneration clock.
        _mp = JsonUtils.GetInt(json, "mp", mp);
        RecordBackTime(json);
    }

    /// <summary>
    /// 改变状态
    /// </summary>
    public void ChangeStatus(JsonData json)
    {
        // Status is set before RecordBackTime, because its default recoverTime depends on the new
        // status.
        status = JsonUtils.GetInt(json, "st", 0) != 0 ? PetStatus.notOwn : PetStatus.using_;
        RecordBackTime(json);
    }

    /// <summary>
    /// 更新法力值和下次回复法力时间
    /// </summary>
    public void UpdateMpAndTime(JsonData json)
    {
        _mp = JsonUtils.GetInt(json, "mp", mp);
        RecordBackTime(json);
    }

    /// <summary>
    /// 记录冷却开始时间
    /// </summary>
    private void RecordBackTime(JsonData json)
    {
        back = DateTime.Now;
        _last4Next = JsonUtils.GetInt(json, "time", 0);
        // If "recoverTime" is missing, the unit recovery time defaults to 3600 s for an owned pet
        // and 720 s (24*30) for a not-owned one.
        recoverTime = JsonUtils.GetInt(json, "recoverTime", status != PetStatus.notOwn ? 3600 : 24 * 30);
    }
}
