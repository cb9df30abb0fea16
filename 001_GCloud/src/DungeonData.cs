/*
 * Keeps the client's dungeon boss state in one static DungeonDataBase and keeps it in step with
 * the server. Request builds a form for each Classify and submits it over HTTP. If the return code
 * is zero, it passes the reply to Parse and then to DailyTaskRecord, and in every case it calls
 * the caller's callback with the code. Parse copies reply fields into the shared dataBase, and
 * ParseWebsocket applies pushed attack and "over" messages to the same object. Attack requests
 * send a digit-substituted damage string plus an MD5 sign built from that string and joinId, so
 * create or join must set joinId before an attack.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class DungeonData
{
    /// <summary>
    /// Picks both the route Request posts to and the branch Parse runs on the reply. A value with
    /// no case in Request leaves router as string.Empty, and a value with no case in Parse leaves
    /// dataBase untouched.
    /// </summary>
    public enum Classify
    {
        entrance,
        create,
        join,
        attack,
        friendsScheduleInfo,
        rewardList,
        getreward,
        inviteList,
        inviteFriend,
        detail
    }


    /// <summary>
    /// Static, so every DungeonData instance shares one state object. The getter creates it on
    /// first read, and also after the setter has stored null.
    /// </summary>
    private static DungeonDataBase mDataBase;
    public static DungeonDataBase dataBase
    {
        get
        {
            if(mDataBase == null)
            {
                mDataBase = new DungeonDataBase();
            }
            return mDataBase;
        }
        set
        {
            mDataBase = value;
        }
    }


	/// <summary>
	/// Expects the whole reply. Most branches step into its "data" object themselves, and every
	/// branch writes its results into dataBase rather than returning them.
	/// </summary>
	public void Parse(DungeonData.Classify type, JsonData json)
	{
		switch (type) {
		case Classify.entrance:
        {
            // The entrance reply describes the player's own dungeon, so it fills the unprefixed
            // fields (id, totalHp, remainHp) rather than the join* fields.
            json = JsonUtils.GetJson(json, "data");

            dataBase.isGuiding = JsonUtils.GetInt(json, "dunGuide", 0) == 1;
            dataBase.id = JsonUtils.GetString(json, "my_dungeon", string.Empty);
            dataBase.totalHp = JsonUtils.GetInt(json, "hp", 0);
            dataBase.remainHp = JsonUtils.GetInt(json, "remain_hp", 0);
            dataBase.shellNum = JsonUtils.GetInt(json, "remain_attack", 0);
            dataBase.summonConsume = JsonUtils.GetInt(json, "summon_num", 0);
            // Total summons are prop summons plus free calls; for example, props_summon 2 and
            // call_num 3 give 5. The summonNum setter writes through to Global.userData.Summon.
            dataBase.summonNum = JsonUtils.GetInt(json, "props_summon", 0) + JsonUtils.GetInt(json, "call_num", 0);
            dataBase.shellNumEveryDay = JsonUtils.GetInt(json, "attack_num", 0);
            dataBase.expireTime = JsonUtils.GetLong(json, "dungeon_expire", 0);
            dataBase.freeSummonGetTimeRemain = JsonUtils.GetLong(json, "get_call_time", 0);
            dataBase.freeSummonEveryDay = JsonUtils.GetInt(json, "call_limit", 0);
            dataBase.freeSummonNum = JsonUtils.GetInt(json, "call_num", 0);
            dataBase.hasReward = JsonUtils.GetInt(json, "has_reward", 0);
            dataBase.remainTimeSelf = JsonUtils.GetLong(json, "downTime", 0);

            // Rebuilds RewardRules from reward_tips on every entrance.
            ParseRuleData(JsonUtils.GetJson(json, "reward_tips"));
            var reward = JsonUtils.GetJson(json, "dungeon_info");
            // A missing or empty dungeon_info leaves RewardPush as an earlier push or reply left
            // it.
            if (reward != null && reward.Count != 0)
            {
                dataBase.RewardPush.Id = JsonUtils.GetString(reward, "dungeon_id", string.Empty);
                dataBase.RewardPush.myDamage = JsonUtils.GetInt(reward, "damage", 0);
                dataBase.RewardPush.myRank = JsonUtils.GetInt(reward, "rank", 0);
                dataBase.RewardPush.status = JsonUtils.GetInt(reward, "status", 0);
                // Overrides the top-level hp read above, and falls back to 4500 instead of 0 when
                // this object has no hp.
                dataBase.totalHp = JsonUtils.GetInt(reward, "hp", 4500);
                dataBase.RewardPush.rewardJson = JsonUtils.GetJson(reward, "reward");
            }
            var dungeonAttack = JsonUtils.GetJson(json, "attack_info");
            dataBase.attackInfo.minPerfect = JsonUtils.GetInt(dungeonAttack, "min_perfect", 0);
            dataBase.attackInfo.maxPerfect = JsonUtils.GetInt(dungeonAttack, "perfect", 0);
            dataBase.attackInfo.min = JsonUtils.GetInt(dungeonAttack, "min", 0);
            dataBase.attackInfo.max = JsonUtils.GetInt(dungeonAttack, "max", 0);
            break;
        }
        case Classify.create:
            // Clears the previous ranking and copies the new id into joinId, so IsMyDungeon
            // becomes true and later attacks target this dungeon.
            dataBase.damageList.Clear();
            json = JsonUtils.GetJson(json, "data");

            dataBase.isGuiding = JsonUtils.GetInt(json, "dunGuide", 0) == 1;
            dataBase.id = JsonUtils.GetString(json, "dungeon_id", string.Empty);
            dataBase.joinId = dataBase.id;
            dataBase.summonNum = JsonUtils.GetInt(json, "props_summon", 0) + JsonUtils.GetInt(json, "call_num", 0);
            dataBase.joinTotalHp = JsonUtils.GetInt(json, "hp", 0);
            dataBase.joinRemainHp = JsonUtils.GetInt(json, "remain_hp", 0);
            dataBase.remainTimeSelf = JsonUtils.GetLong(json, "remain_time", 0);
            dataBase.freeSummonNum = JsonUtils.GetInt(json, "call_num", 0);
            // Passes the current values as the fallback, so absent keys keep the attack counts;
            // join and attack fall back to 0 instead.
            dataBase.shellNumEveryDay = JsonUtils.GetInt(json, "attack_num", dataBase.shellNumEveryDay);
            dataBase.shellNum = JsonUtils.GetInt(json, "remain_attack", dataBase.shellNum);
            break;
        case Classify.join:
            json = JsonUtils.GetJson(json, "data");

            // Join sets only joinId and leaves id alone, so joining a friend's dungeon makes
            // IsMyDungeon false.
            dataBase.joinId = JsonUtils.GetString(json, "dungeon_id", string.Empty);
            dataBase.joinTotalHp = JsonUtils.GetInt(json, "hp", 0);
            dataBase.joinRemainHp = JsonUtils.GetInt(json, "remain_hp", 0);
            dataBase.remainTime = JsonUtils.GetLong(json, "remain_time", 0);
            dataBase.shellNumEveryDay = JsonUtils.GetInt(json, "attack_num", 0);
            dataBase.shellNum = JsonUtils.GetInt(json, "remain_attack", 0);
            dataBase.damageList.Clear();
            JsonData[] playerList = JsonUtils.GetArray(json, "player_list");
            foreach(JsonData data in playerList)
            {
                var info = new DungeonDamageInfo(data);
                dataBase.damageList.Add(info);
            }
            // Stores the player's own damage at join time as the baseline that attack replies
            // subtract from.
            var myInfo = dataBase.GetDamageInfoFromUid(Global.userData.uid);
            dataBase.damage = myInfo != null ? myInfo.damage : 0;
            break;
        case Classify.attack:
            // While the invite guide runs, the attack reply is dropped here, but Request still
            // calls DailyTaskRecord afterwards using the older HP.
            if (DungeonInviteGuide.IsGuiding) return;
            json = JsonUtils.GetJson(json, "data");
            // A reply that reports more remaining HP than is already known locally is ignored
            // entirely, so HP never moves back up from a reply.
            if (dataBase.joinRemainHp >= JsonUtils.GetInt(json, "remain_hp", 0))
            {
                dataBase.joinTotalHp = JsonUtils.GetInt(json, "hp", 0);
                dataBase.joinRemainHp = JsonUtils.GetInt(json, "remain_hp", 0);
                
                dataBase.shellNumEveryDay = JsonUtils.GetInt(json, "attack_num", 0);
                dataBase.shellNum = JsonUtils.GetInt(json, "remain_attack", 0);
                dataBase.bossStatus = JsonUtils.GetInt(json, "status", 0);
                dataBase.remainWeakTime = JsonUtils.GetInt(json, "weak_time", 0);
                dataBase.remainRageTime = JsonUtils.GetInt(json, "doubleTime", 0);
                // Raises the rage event only while the scene is not already in rage and doubleTime
                // is above 2.
                if(dataBase.remainRageTime > 2 && !DungeonSceneManager.isRage)
                {
                    EventCenter.Invoke("DungeonRage", null);
                }

                JsonData[] datas = JsonUtils.GetArray(json, "player_list");
                // Resizes damageList to the length of player_list, reusing existing objects. Extra
                // entries are removed from the front, and missing ones are appended; for example,
                // 3 local entries against 5 listed players appends 2.
                while (dataBase.damageList.Count != datas.Length)
                {
                    if(dataBase.damageList.Count > datas.Length)
                    {
                        dataBase.damageList.RemoveAt(0);
                    }else
                    {
                        // Built from the reply's data object rather than a player entry; the loop
                        // below overwrites its uid, name and damage by index.
                        var info = new DungeonDamageInfo(json);
                        dataBase.damageList.Add(info);
                    }
                }
                // assistDun is recorded at most once per reply, at the first listed player whose
                // uid differs from the current user, whichever dungeon this is.
                bool assistRecorded = false;
                for (int i = 0; i < dataBase.damageList.Count; i++)
                {
                    dataBase.damageList[i].uid = JsonUtils.GetString(datas[i], "uid", string.Empty);
                    // uid is stored as a string, so the integer user id is converted before
                    // comparing.
                    if(dataBase.damageList[i].uid == Global.userData.uid.ToString())
                    {
                        dataBase.damageList[i].hasChange = true;
                    }else if (!assistRecorded)
                    {
                        assistRecorded = true;
                        EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "assistDun"));
                    }
                    dataBase.damageList[i].name = JsonUtils.GetString(datas[i], "name", string.Empty);
                    dataBase.damageList[i].damage = JsonUtils.GetInt(datas[i], "damage", 0);
                }
                var reward = JsonUtils.GetJson(json, "dungeon_info");
                if (reward != null && reward.Count != 0)
                {
                    // RewardPush takes joinId here, while the entrance branch reads dungeon_id
                    // from the reply.
                    dataBase.RewardPush.Id = dataBase.joinId;
                    dataBase.RewardPush.myDamage = JsonUtils.GetInt(reward, "damage", 0);
                    dataBase.RewardPush.myRank = JsonUtils.GetInt(reward, "rank", 0);
                    dataBase.RewardPush.status = JsonUtils.GetInt(reward, "status", 0);
                    dataBase.RewardPush.rewardJson = JsonUtils.GetJson(reward, "reward");
                    var uId = JsonUtils.GetString(json, "siteuid", string.Empty);
                    // The quiet defeat message is sent only on the Tencent platform, only when
                    // siteuid is present, and only for a dungeon that is not the player's own.
                    if (Platform.Tencent == Global.platform && uId != string.Empty && dataBase.joinId != dataBase.id)
                    {
                        FriendsController.GetInstance().SendQuietMessage("BossDefeat", uId, "dungeonDefeat", (ShareCallback)null);
                    }
                }
                DungeonInviteGuideData.Instance.ParseGuide(json);
                DailyTaskModule.RecordMainMission("attackDun",1,MonoSingleton<FriendMgr>.Instance.GetFriendTypeKey(dataBase.uid));
            
            
                // Records only damage added since the last baseline, clamped at zero; for example,
                // a baseline of 300 and a new total of 450 records 150 and moves the baseline to
                // 450.
                var selfDamageInfo = dataBase.GetDamageInfoFromUid(Global.userData.uid);
                if (selfDamageInfo != null)
                {
                    DailyTaskModule.RecordMainMission("damageDun", Mathf.Max(0, selfDamageInfo.damage - dataBase.damage),MonoSingleton<FriendMgr>.Instance.GetFriendTypeKey(dataBase.uid));
                    dataBase.damage = selfDamageInfo.damage;
                }
            }

            break;
        case Classify.friendsScheduleInfo:
                // A null entry ends Parse at once, keeping the friends already added before it.
                dataBase.friendsInfo.Clear();
                JsonData[] dungeonFriendinfo = JsonUtils.GetArray(json, "data");
                foreach (JsonData fInfo in dungeonFriendinfo)
                {
                    if (fInfo == null)
                        return;
                    DungeonFriendsInfo _info = new DungeonFriendsInfo();
                    _info.InitData(fInfo);
                    dataBase.friendsInfo.Add(_info);
                }
                break;
            case Classify.rewardList:
                // Each item's type is later counted by GetCanGetRewardCount, which counts only the
                // value "reward".
                dataBase.rewardInfo.Clear();
                JsonData[] rewardAcquireInfo = JsonUtils.GetArray(json, "data");
                foreach (JsonData item in rewardAcquireInfo)
                {
                    DungeonRewardInfoItem _info = new DungeonRewardInfoItem();
                    _info.uid = JsonUtils.GetString(item, "uid", string.Empty);
                    _info.name = JsonUtils.GetString(item, "name", string.Empty);
                    _info.damage = JsonUtils.GetInt(item, "damage", 0);
                    _info.fbpic = JsonUtils.GetString(item, "fbpic", string.Empty);
                    _info.id = JsonUtils.GetString(item, "dungeon_id", string.Empty);
                    _info.rewardJson = JsonUtils.GetJson(item, "result");
                    _info.type = JsonUtils.GetString(item, "type", string.Empty);
                    dataBase.rewardInfo.Add(_info);
                }
                break;
            case Classify.getreward:
                // Stores the claimed reward payload as-is for the UI and records the "dungeon"
                // daily task.
                dataBase.claimReward.rewardJson = JsonUtils.GetJson(json, "data");
			EventCenter.Invoke ("DailyTaskRecord", Utils.Hash ("id", "dungeon"));
                break;
            case Classify.inviteList:
                dataBase.friendsInviteInfo.Clear();
                JsonData[] Acquireinfo = JsonUtils.GetArray(json, "data");
                foreach (JsonData item in Acquireinfo)
                {
                    DungeonFriendInviteInfoItem _info = new DungeonFriendInviteInfoItem();
                    _info.InitData(item);
                    dataBase.friendsInviteInfo.Add(_info);
                }

                break;
            // Nothing in the reply is stored, but DailyTaskRecord still records inviteAllDun after
            // a successful invite.
            case Classify.inviteFriend:
                break;
            case Classify.detail:
                // Replaces the whole ranking with the server's full list.
                dataBase.damageList.Clear();
                JsonData[] dungeonDamageInfo = JsonUtils.GetArray(json, "data");
                foreach (JsonData item in dungeonDamageInfo)
                {
                    var info = new DungeonDamageInfo(item);
                    dataBase.damageList.Add(info);
                }
                break;
        }
	}

    /// <summary>
    /// Coroutine that suspends once while HTTP.Submit runs. parms must be non-null for join,
    /// attack, getreward, detail and inviteFriend, and must hold the keys that are cast below.
    /// </summary>
    public IEnumerator Request(
        Classify type,
        Hashtable parms = null,
        UnityAction<int, Classify> callback = null)
    {
        WWWForm post = new WWWForm();
        string router = string.Empty;
        switch (type)
        {
            case Classify.entrance:
                router = "dungeon/entrance";
                break;
            case Classify.create:
                router = "dungeon/create";
                break;
            case Classify.join:
                router = "dungeon/join";
                post.AddField("dungeon_id", (string)parms["id"]);
                break;
            case Classify.attack:
                router = "dungeon/attack";
                // hurt and hurtType must be boxed ints, ClientTime a string, and the progress bar
                // values boxed floats; otherwise the unboxing casts throw InvalidCastException.
                string data = AttackDataEncryption((int)parms["hurt"], (int)parms["hurtType"]);
                post.AddField("dungeon_id", DungeonData.dataBase.joinId);
                post.AddField("data", data);
                // The sign hashes the data string, then joinId, then a constant suffix, so it must
                // use the same joinId as the dungeon_id field above.
                post.AddField("sign", Utils.StringToMD5(data + DungeonData.dataBase.joinId + "SIGN_SALT_PLACEHOLDER"));
                post.AddField("ClientTime", (string)parms["ClientTime"]);
                post.AddField("ProgressBarTime",((float)parms["ProgressBarTime"]).ToString());
                post.AddField("ProgressBarNumber",((float)parms["ProgressBarNumber"]).ToString());
                break;
            case Classify.friendsScheduleInfo:
                router = "dungeon/friends";
                break;
            case Classify.rewardList:
                router = "dungeon/rewards";
                break;
            case Classify.getreward:
                router = "dungeon/reward";
                post.AddField("dungeon_id", (string)parms["id"]);
                break;
            case Classify.inviteList:
                router = "dungeon/inviteList";
                post.AddField("dungeon_id", DungeonData.dataBase.joinId);
                break;
            case Classify.inviteFriend:
                router = "dungeon/invite";
                post.AddField("list", !parms.ContainsKey("list") ? string.Empty : (string)parms["list"]);
                post.AddField("all", !parms.ContainsKey("all") ? string.Empty : (string)parms["all"]);
                break;
            case Classify.detail:
                router = "dungeon/detail";
                post.AddField("dungeon_id", (string)parms["id"]);
                break;
        }
        var operation = HTTP.Submit(router, post);
        yield return operation;
        var json = operation.GetJsonData();
        // Parse and the task records run only when ret is 0, but the callback receives ret either
        // way, so callers must check it themselves.
        int ret = JsonUtils.GetRequestRet(json);
        if(ret == 0)
        {
            Parse(type, json);
            DailyTaskRecord(type);
        }
        if (callback != null)
            callback(ret, type);
    }

    /// <summary>
    /// Runs after Parse, so it reads the HP that Parse just updated. An attack counts as on the
    /// player's own dungeon when joinId equals id, and it adds a finishing event when the boss's HP
    /// is at or below zero.
    /// </summary>
    void DailyTaskRecord(DungeonData.Classify type)
    {
        switch (type)
        {
            case Classify.attack:
                if (DungeonData.dataBase.joinId == DungeonData.dataBase.id)
                {
                    EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "attackSelfDun"));
                    if (DungeonData.dataBase.joinRemainHp <= 0)
                    {
                        EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "finishSelfiDun"));
                    }

                }
                else 
                {
                    EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "attackFriDun"));
                    if (DungeonData.dataBase.joinRemainHp <= 0)
                    {
                        EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "helpFriDun"));
                    }
                }
                break;
            case Classify.inviteFriend:
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "inviteAllDun"));
                break;
            case Classify.create:
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "createDun"));
                break;
        }
    }

    /// <summary>
    /// Applies server pushes. "attack" updates HP and the damage ranking, and "over" fills
    /// RewardPush.
    /// </summary>
    public void ParseWebsocket(JsonData json)
    {
        string tag = JsonUtils.GetString(json, "type", string.Empty);
        switch(tag)
        {
            case "attack":
                // Takes only pushes for the joined dungeon that lower its HP; stale or repeated
                // pushes with equal or higher HP are ignored.
                if (JsonUtils.GetString(json, "dungeon_id", string.Empty) == dataBase.joinId && JsonUtils.GetInt(json, "ramain_hp", 0) < dataBase.joinRemainHp)
                {
                    // During battle the joined dungeon's HP is updated; outside battle the push
                    // goes to remainHp instead.
                    if (UIDungeonBattle.mInstance != null && UIDungeonBattle.mInstance.inBattle)
                    {
                        dataBase.joinRemainHp = JsonUtils.GetInt(json, "ramain_hp", 0);
                    }
                    else
                    {
                        dataBase.remainHp = JsonUtils.GetInt(json, "ramain_hp", 0);
                    }
                    dataBase.bossStatus = JsonUtils.GetInt(json, "status", 0);
                    dataBase.remainWeakTime = JsonUtils.GetInt(json, "weak_time", 0);

                    var hurt = JsonUtils.GetInt(json, "damage", 0);
                    bool addNew = true;
                    // Adds the damage to every entry with the sender's uid. If no entry matches, a
                    // new one built from the message is appended, so at least one entry exists
                    // before the sort below.
                    foreach (DungeonDamageInfo info in dataBase.damageList)
                    {
                        if (info.uid == JsonUtils.GetString(json, "uid", string.Empty))
                        {
                            info.damage += hurt;
                            info.hasChange = true;
                            addNew = false;
                        }
                    }
                    if (addNew)
                    {
                        var _info = new DungeonDamageInfo(json);
                        _info.hasChange = true;
                        dataBase.damageList.Add(_info);
                    }

                    // Bubble sort by damage, highest first, repeating passes until one makes no
                    // swap. For example, 100,300,200 becomes 300,200,100 after the first pass, and
                    // the second pass finds no swap. Equal damage counts as unchanged, so ties end
                    // the loop.
                    while (true)
                    {
                        int unchangedCount = 0;
                        for (int i = 0; i < dataBase.damageList.Count - 1; i++)
                        {
                            if (dataBase.damageList[i].damage < dataBase.damageList[i + 1].damage)
                            {
                                var temp = dataBase.damageList[i + 1];
                                dataBase.damageList[i + 1] = dataBase.damageList[i];
                                dataBase.damageList[i] = temp;
                            }else
                            {
                                ++unchangedCount;
                            }
                        }
                        if(unchangedCount == dataBase.damageList.Count - 1)
                        {
                            break;
                        }
                    }

                    EventCenter.Invoke("DungeonFriendAttack", hurt);
                }
                break;
            case "over":
                dataBase.RewardPush.Id = JsonUtils.GetString(json, "dungeon_id", string.Empty);
                dataBase.RewardPush.myRank = JsonUtils.GetInt(json, "rank", 0);
                dataBase.RewardPush.status = JsonUtils.GetInt(json, "status", 0);
                dataBase.RewardPush.myDamage = JsonUtils.GetInt(json, "damage", 0);
                dataBase.RewardPush.rewardJson = JsonUtils.GetJson(json, "reward");
                break;
        }
    }

    /// <summary>
    /// Builds "1", then hurt padded to 4 digits, then the multiple padded to 2 digits, then
    /// NewDays.LocalTimeStamp; for example, hurt 85 and multiple 2 give "1008502" before the
    /// timestamp. PadLeft never truncates, so hurt of 10000 or more makes that field longer.
    /// </summary>
    string AttackDataEncryption(int hurt,int hurtMultiple)
    {
        int level = 1;
        int multiple = hurtMultiple;
        string data = level.ToString() + hurt.ToString().PadLeft(4, '0') + multiple.ToString().PadLeft(2, '0') + NewDays.LocalTimeStamp;
        data = Replace(data);
        return data;
    }

    /// <summary>
    /// Replaces each digit with another from a fixed table. For a digit, Remove followed by Insert
    /// at the same index keeps the length, so index i stays aligned with the original string that
    /// bounds the loop.
    /// </summary>
    string Replace(string data)
    {
        string _data = data;
        for (int i = 0; i < data.Length; i++)
        {
            string _char = _data.Substring(i, 1);
            _data = _data.Remove(i, 1);
            switch (_char)
            {
                case "0":
                    _data = _data.Insert(i, "3");
                    break;
                case "1":
                    _data = _data.Insert(i, "4");
                    break;
                case "2":
                    _data = _data.Insert(i, "6");
                    break;
                case "3":
                    _data = _data.Insert(i, "9");
                    break;
                case "4":
                    _data = _data.Insert(i, "7");
                    break;
                case "5":
                    _data = _data.Insert(i, "2");
                    break;
                case "6":
                    _data = _data.Insert(i, "1");
                    break;
                case "7":
                    _data = _data.Insert(i, "0");
                    break;
                case "8":
                    _data = _data.Insert(i, "5");
                    break;
                case "9":
                    _data = _data.Insert(i, "8");
                    break;
            }
        }
        return _data;
    }


    /// <summary>
    /// Reads the damage thresholds and rebuilds rewardItemList. Each entry's "money" and "tili"
    /// arrays are read as [min, max] pairs, and an empty array leaves that pair at its defaults.
    /// </summary>
    void ParseRuleData(JsonData json)
    {
        JsonData[] json1 = JsonUtils.GetArray(json, "reward");
        dataBase.RewardRules.minDamageCanGetReward = JsonUtils.GetInt(json, "minDamage", 0);
        dataBase.RewardRules.minDamageCanGetMoreReward = JsonUtils.GetInt(json, "mDamage", 0);
        dataBase.RewardRules.rewardItemList.Clear();
        for (int i = 0; i < json1.Length; i++)
        {
            var item = new DungeonRewardRulesData();
            JsonData[] json1_0 = JsonUtils.GetArray(json1[i], "money");
            JsonData[] json1_1 = JsonUtils.GetArray(json1[i], "tili");
            if (json1_0.Length > 0)
            {
                item.minMoney = JsonUtils.ToInt(json1_0[0]);
                item.maxMoney = JsonUtils.ToInt(json1_0[1]);
            }

            if (json1_1.Length > 0)
            {
                item.minEnergy = JsonUtils.ToInt(json1_1[0]);
                item.maxEnergy = JsonUtils.ToInt(json1_1[1]);
            }
            item.randomRsc = JsonUtils.GetInt(json1[i], "rand", 0);
            
            dataBase.RewardRules.rewardItemList.Add(item);
        }
    }
}
