/*
 * Keeps a static cache of the player's pets fetched from the server, plus model and effect objects
 * loaded on demand and kept by pet id, and offers queries, carry-list edits and server actions
 * over that cache. LoadDatas fills datas and carryList from "pet/list/" and retries with a growing
 * delay when the request fails. Reset unloads and clears everything, and it subscribes LoadDatas
 * to the "NewIsland" event. Level-up, feed, status and skill calls post a form, hold a busy flag
 * until the reply arrives, update the matching PetData from it and raise EventCenter events.
 * Lookups go through CheckID, which answers false for every id while a load flag is set.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 精灵模块
/// </summary>
public partial class Pet
{
    // 所有精灵数据
    public static Dictionary<int, PetData> datas = new Dictionary<int, PetData>();

    // 携带中的精灵ID
    private static List<int> carryList = new List<int>();

    // 是否正在请求精灵数据
    private static bool _isLoadingDatas = false;

    // 是否正在加载精灵模型
    private static bool _isLoadingModels = false;

    // 已加载的精灵模型（按精灵ID缓存）
    private static System.Collections.Generic.Dictionary<int, GameObject> models = new System.Collections.Generic.Dictionary<int, GameObject>();

    // 已加载的精灵特效（按精灵ID缓存）
    private static System.Collections.Generic.Dictionary<int, GameObject> petEffects = new System.Collections.Generic.Dictionary<int, GameObject>();

    // 格子数量
    private static int _socketCount = 0;

    // 最大等级
    private static int _maxLevel = 0;

    // 最后获得的精灵ID
    private static int _lastPet = 0;

    // 所有精灵模型的父节点
    private static Transform _root = null;

    // 重新请求的间隔（秒）
    private static float _reloadGap = 2f;

    // 缓存重新获数据的协程引用
    private static Coroutine cWaitAndReloadDatas = null;
}

/// <summary>
/// 精灵信息
/// </summary>
public partial class Pet
{
    // 休息中的精灵
    private static List<int> restList
    {
        // Builds a new list on each read, holding the ids whose status is rest.
        // RequestStatusChange uses it to fill the "_pid" field.
        get
        {
            List<int> ret = new List<int>();
            foreach (var data in datas.Values)
            {
                if (data.status == PetStatus.rest)
                {
                    ret.Add(data.id);
                }
            }
            return ret;
        }
    }

    // 主动技能且用于偷取的精灵
    public static List<int> stealShows
    {
        // Returns a new list on each read, in the dictionary's enumeration order. A pet is
        // included only if its skill is active and its use scene is steal.
        get
        {
            List<int> list = new List<int>();
            foreach (var id in datas.Keys)
            {
                if (datas[id].skillType == PetSkillType.active
                    && datas[id].useScene == PetUseScene.steal)
                {
                    list.Add(id);
                }
            }
            return list;
        }
    }

    // 主动技能且用于攻击的精灵
    public static List<int> attackShows
    {
        get
        {
            List<int> list = new List<int>();
            foreach (var id in datas.Keys)
            {
                if (datas[id].skillType == PetSkillType.active
                    && datas[id].useScene == PetUseScene.attack)
                {
                    list.Add(id);
                }
            }
            return list;
        }
    }

    // 格子数量
    public static int socketCount
    {
        // Holds the "tnum" value from the last successful list reply. Reset does not change it.
        get
        {
            return _socketCount;
        }
    }

    // 是否正在加载（精灵数据或模型任一种）
    public static bool isLoading
    {
        get
        {
            // While this is true, CheckID and OwnPet return false for every id, even for ids
            // already in datas.
            return _isLoadingDatas || _isLoadingModels;
        }
    }

    // 最大等级
    public static int maxLevel
    {
        get
        {
            return _maxLevel;
        }
    }

    // 最后获得的精灵ID（本地保存）
    public static int lastPet
    {
        get
        {
            // A value of 0 means nothing has been read yet. The value is then read from
            // PlayerPrefs under a key that includes the user id, and it falls back to 5 when no
            // value has been stored for this user.
            if (_lastPet == 0)
            {
                string petLastGain = string.Format("PetLastGain{0}", Global.userData.uid);
                if (!PlayerPrefs.HasKey(petLastGain))
                {
                    _lastPet = 5;
                }
                else
                {
                    _lastPet = PlayerPrefs.GetInt(petLastGain);
                }
            }
            return _lastPet;
        }
        set
        {
            _lastPet = value;
            // Writes both the field and PlayerPrefs so the value is kept after a restart. The key
            // includes the uid, so each account keeps its own value.
            PlayerPrefs.SetInt(string.Format("PetLastGain{0}", Global.userData.uid), value);
        }
    }

    // 是否有精灵
    public static bool isOwnPet
    {
        get
        {
            // Returns on the first pet whose status is not notOwn. An empty datas, which is the
            // case before the first reply or after a Clear, gives false.
            foreach (var item in datas.Values)
            {
                if (item.status != PetStatus.notOwn)
                {
                    return true;
                }
            }
            return false;
        }
    }

    // 精灵模型的父节点
    public static Transform root
    {
        get
        {
            // Created on first use as a new "Pet" object at the origin with unit scale and no
            // rotation. Unity's == null also treats a destroyed object as null, so a destroyed
            // root is made again.
            if (_root == null)
            {
                _root = new GameObject("Pet").transform;
                _root.position = Vector3.zero;
                _root.localScale = Vector3.one;
                _root.eulerAngles = Vector3.zero;
            }
            return _root;
        }
    }
}

/// <summary>
/// 加载与重置
/// </summary>
public partial class Pet
{
    // 重置精灵数据与缓存
    public static void Reset()
    {
        // The cached models and effects are unloaded before their dictionaries are cleared below.
        // Clearing first would drop the only references needed to release them.
        foreach (var item in models)
        {
            GameAssets.Unload(item.Value);
        }

        foreach (var item in petEffects)
        {
            GameAssets.Unload(item.Value);
        }

        // After this, a later "NewIsland" event starts a fresh pet list request.
        EventCenter.AddListener("NewIsland", LoadDatas);
        _isLoadingDatas = false;
        _isLoadingModels = false;
        _isCarring = false;

        datas.Clear();
        carryList.Clear();
        models.Clear();
        petEffects.Clear();
        _maxLevel = 0;
        _reloadGap = 2f;
        _lastPet = 0;

        // Stops a pending retry so an old failure cannot start a request after the reset.
        if (cWaitAndReloadDatas != null)
        {
            CoroutineProxy.Stop(cWaitAndReloadDatas);
            cWaitAndReloadDatas = null;
        }
    }

    // 向服务器发送精灵获取请求
    public static void LoadDatas(object obj = null)
    {
        // A call made while a list request is in flight is dropped, not queued.
        if (_isLoadingDatas == true)
        {
            return;
        }

        _isLoadingDatas = true;
        // A direct call cancels a pending retry and restarts the backoff at 2 seconds.
        if (cWaitAndReloadDatas != null)
        {
            CoroutineProxy.Stop(cWaitAndReloadDatas);
            cWaitAndReloadDatas = null;
            _reloadGap = 2f;
        }

        string url = "pet/list/";
        HTTP.Submit(url, null, (json) =>
        {
            // The flag is cleared before the reply is checked, so both failure and success allow
            // the next request.
            _isLoadingDatas = false;
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                // On failure datas is left as it was, a delayed retry is scheduled, and the return
                // skips the ActivitiesUpdate event below.
                cWaitAndReloadDatas = CoroutineProxy.Start(WaitAndReLoadDatas());
                return;
            }
            else
            {
                _reloadGap = 2f;
                // Both collections are rebuilt from the reply. Each id in the reply must be
                // unique, because Dictionary.Add throws on a repeated key.
                datas.Clear();
                carryList.Clear();
                _maxLevel = JsonUtils.GetInt(json, "pMaxLv", 0);
                _socketCount = JsonUtils.GetInt(json, "tnum", 0);

                JsonData[] arr = JsonUtils.GetArray(json, "pet");
                int id;
                foreach (var item in arr)
                {
                    id = JsonUtils.GetInt(item, "id", 0);
                    datas.Add(id, new PetData(item));
                    if (datas[id].status == PetStatus.carry)
                    {
                        carryList.Add(id);
                    }
                }
            }
            // Reached only after a successful reply. It tells the activity UI whether the pet
            // notice should show.
            EventCenter.Invoke("ActivitiesUpdate",
                Utils.Hash("id", "pet", "notice", IsShowActPetRedPoint()));
        });
    }

    // 请求失败时等待一段时间后重新请求
    static IEnumerator WaitAndReLoadDatas()
    {
        // The delay grows by 1.5 times after each retry: 2, 3, 4.5, 6.75, 10.125, 15.1875 and
        // 22.78125 seconds. The gap then becomes about 34.17, which is not below 30, so the next
        // failure ends the retries and sets the gap back to 2. That allows seven retries at most.
        if (_reloadGap < 30f)
        {
            yield return new WaitForSeconds(_reloadGap);
            _reloadGap *= 1.5f;
            // Cleared before LoadDatas runs so that call does not see a pending retry and reset
            // the growing gap.
            cWaitAndReloadDatas = null;
            LoadDatas();
        }
        else
        {
            _reloadGap = 2f;
            cWaitAndReloadDatas = null;
        }
    }

    // 加载精灵模型和特效
    public static IEnumerator LoadModelPrefabs()
    {
        // This local list hides the static carryList. It is rebuilt from the current statuses, so
        // pending HandleCarryList edits have no effect on which models load.
        List<int> carryList = new List<int>();
        foreach (var id in datas.Keys)
        {
            if (datas[id].status == PetStatus.carry)
            {
                carryList.Add(id);
            }
        }

        // 加载携带精灵的模型
        foreach (var id in carryList)
        {
            // Loads one model per frame to spread the loading cost.
            GetModel(id);
            yield return null;
        }

        // 加载特效
        foreach (var id in new List<int>(datas.Keys))
        {
            if (datas.ContainsKey(id) && datas[id].level >= 10)
            {
                GetEffect(id);
                yield return null;
            }
        }
    }
}

/// <summary>
/// 查询方法
/// </summary>
public partial class Pet
{
    // 按ID索引精灵
    // 查无此精灵时返回空数据
    public static PetData GetData(int id)
    {
        // For an unknown id, or while loading, this returns a fresh default PetData rather than
        // null. Changes made to that object are not stored anywhere.
        if (!CheckID(id))
        {
            return new PetData();
        }
        return datas[id];
    }

    // 获取所有精灵ID
    public static List<int> GetAllIDs()
    {
        // Returns a copy, so callers can loop over it while datas changes.
        return new List<int>(datas.Keys);
    }

    // 获取精灵模型
    // 精灵ID
    // 精灵模型GameObject
    public static GameObject GetModel(int id)
    {
        // On a cache miss the model is loaded from "Sync/Sync_Pet/Model{id}" and cached as
        // returned, even if it is null. A missing asset is therefore not looked up again for that
        // id.
        if (models.ContainsKey(id))
        {
            return models[id];
        }

        string path = string.Format("Sync/Sync_Pet/Model{0}", id);
        var model = GameAssets.Load<GameObject>(path);
        models.Add(id, model);
        return model;
    }

    // 获取精灵特效
    // 精灵ID
    public static GameObject GetEffect(int id)
    {
        if (petEffects.ContainsKey(id))
        {
            return petEffects[id];
        }

        // Uses the same caching as GetModel, with the path "Sync/Sync_Pet/Effect{id}".
        string path = string.Format("Sync/Sync_Pet/Effect{0}", id);
        var effect = GameAssets.Load<GameObject>(path);
        petEffects.Add(id, effect);
        return effect;
    }
}

/// <summary>
/// 更新信息
/// </summary>
public partial class Pet
{
    // 更新携带列表
    // 精灵ID
    // 是否加入携带
    public static void HandleCarryList(int id, bool isAdd)
    {
        // Adding skips ids already in the list, so no duplicates appear. Removing an id that is
        // absent does nothing. These edits stay local until RequestStatusChange sends them.
        if (isAdd)
        {
            if (!carryList.Contains(id))
            {
                carryList.Add(id);
            }
        }
        else
        {
            carryList.Remove(id);
        }
    }
}

/// <summary>
/// 携带列表查询
/// </summary>
public partial class Pet
{
    public static int CarryListCount
    {
        get
        {
            return carryList.Count;
        }
    }
    // 按下标获取携带精灵ID
    // 下标越界时返回0
    public static int GetCarryIDByIndex(int index)
    {
        // An out-of-range index gives 0 instead of throwing.
        if (index < 0 || index >= CarryListCount)
        {
            return 0;
        }
        return carryList[index];
    }
}

/// <summary>
/// 精灵操作
/// </summary>
public partial class Pet
{
    // 判断该ID能否找到精灵（数据未返回时为false）
    // 精灵ID
    public static bool CheckID(int id)
    {
        // Logs and rejects the id while data or models are loading, even when the id is present.
        if (isLoading)
        {
            Debug.Log("data is not back");
            return false;
        }
        if (!datas.ContainsKey(id))
        {
            return false;
        }
        return true;
    }

    // 是否拥有某个ID的精灵 
    // 精灵ID
    public static bool OwnPet(int id)
    {
        if (isLoading)
        {
            return false;
        }
        return datas.ContainsKey(id) && datas[id].status != PetStatus.notOwn;
    }

    // 获得新精灵
    // 精灵ID
    public static void GainPet(int id)
    {
        // Unknown ids are ignored, so datas must already be loaded.
        if (!datas.ContainsKey(id))
        {
            return;
        }

        // Clears datas and asks for a full reload so the new pet's status comes from the server.
        // If a list request is already in flight, LoadDatas returns at once and datas stays empty
        // until that reply fills it.
        lastPet = id;
        datas.Clear();
        //重新加载精灵数据
        LoadDatas();
        CoroutineProxy.Start(UINewPet.Show(id));

        // IsShowActPetRedPoint checks only whether this "PetNew" key exists, so the stored value 0
        // still turns on the red point.
        string key = string.Format("PetNew{0}{1}", Global.userData.uid, id);
        PlayerPrefs.SetInt(key, 0);
        DailyTaskModule.RecordMainMission("addPet", 1, id.ToString());
        DailyTaskModule.RecordMainMission("getPet", 1, id.ToString());
    }

    // 精灵升级
    // 精灵ID
    public static void LevelUp(int id)
    {
        if (!CheckID(id))
        {
            return;
        }

        // Set for the length of the request. The callback clears it first, whatever the result.
        Global.loadingActive = true;
        WWWForm form = new WWWForm();
        form.AddField("_id", id);

        HTTP.Submit("pet/upGrade/", form, (json) =>
        {
            Global.loadingActive = false;
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                // Takes fish from the reply and keeps the current value when the key is missing.
                Global.userData.Fish.Value = JsonUtils.GetInt(json, "fish", Global.userData.Fish.ValueInt);
                datas[id].LevelUp(json);
                EventCenter.Invoke("PetDataChange", Utils.Hash("id", id));
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "petFeedExp"));
                EventCenter.Invoke("UnionShowGetFoodReward", false);
                DailyTaskModule.RecordMainMission("petFeedExp", 1, id.ToString());
            }
            else
            {
                // On failure during the pet guide, the guide's level-up step is marked finished
                // even though no level was gained.
                NetUtils.BadNetwork();
                if (GuideMgr.Instance.IsGuideingById(GuideID.Pet))
                {
                    PetGuide.levelUpFinished = true;
                }
            }

            // Runs after both success and failure.
            EventCenter.Invoke("ActivitiesUpdate",
                Utils.Hash("id", "pet", "notice", IsShowActPetRedPoint()));
        });
    }

    // 喂食精灵
    // 精灵ID
    // 喂食数量
    public static void Feed(int id, int num = 1)
    {
        if (!CheckID(id))
        {
            return;
        }
        if (!datas[id].canFeed)
        {
            return;
        }

        Global.loadingActive = true;
        WWWForm form = new WWWForm();
        // Posts the amount as "_feed" and the pet as "_id".
        form.AddField("_feed", num);
        form.AddField("_id", id);

        HTTP.Submit("pet/feed/", form, (json) =>
        {
            Global.loadingActive = false;
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                // Takes heart from the reply and keeps the current value when the key is missing.
                Global.userData.Heart.Value = JsonUtils.GetInt(json, "heart", Global.userData.Heart.ValueInt);
                datas[id].Feed(json);
                // The event carries the raw reply under "repair" along with the id and a feed
                // flag.
                EventCenter.Invoke("PetDataChange", Utils.Hash("id", id, "feed", true, "repair", json));
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "useHeart"));
            }
            else
            {
                NetUtils.BadNetwork();
                if (GuideMgr.Instance.IsGuideingById(GuideID.Pet))
                {
                    PetGuide.feedingFinished = true;
                }
            }
        });
    }

}

/// <summary>
/// 精灵技能
/// </summary>
public partial class Pet
{
    // 是否正在调整携带状态
    private static bool _isCarring = false;

    // 是否正在调整携带状态
    public static bool isCarring
    {
        get
        {
            return _isCarring;
        }
    }

    // 请求调整精灵携带状态
    // 是否全部取消携带
    public static void RequestStatusChange(bool isClean = false)
    {
        // Nothing is sent while no pet data is held.
        if (datas == null || datas.Count <= 0)
        {
            return;
        }

        // Stays true until the reply arrives; isCarring exposes it.
        _isCarring = true;
        WWWForm form = new WWWForm();
        string str_carry = string.Empty;
        // Builds "_id" from the carry list. The loop leaves a leading comma, such as ",3,5", and
        // Substring(1) drops it to give "3,5". When isClean is true, "_id" is sent empty.
        if (!isClean)
        {
            foreach (var item in carryList)
            {
                str_carry = string.Format("{0},{1}", str_carry, item);
            }
            if (!string.IsNullOrEmpty(str_carry))
            {
                str_carry = str_carry.Substring(1, str_carry.Length - 1);
            }
        }
        form.AddField("_id", str_carry);
        str_carry = string.Empty;

        // "_pid" lists the resting pets. When isClean is true it lists every owned pet instead,
        // carried ones included.
        if (!isClean)
        {
            foreach (var item in restList)
            {
                str_carry = string.Format("{0},{1}", str_carry, item);
            }
        }
        else
        {
            foreach (var item in datas.Keys)
            {
                if (datas[item].status != PetStatus.notOwn)
                {
                    str_carry = string.Format("{0},{1}", str_carry, item);
                }
            }
        }

        if (!string.IsNullOrEmpty(str_carry))
        {
            str_carry = str_carry.Substring(1, str_carry.Length - 1);
        }
        form.AddField("_pid", str_carry);

        HTTP.Submit("pet/status/", form, (json) =>
        {
            _isCarring = false;
            // On failure the local data is thrown away and fully reloaded. On success each
            // returned pet takes its new status from the reply.
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                datas.Clear();
                LoadDatas();
            }
            else
            {
                foreach (var item in JsonUtils.GetArray(json, "pet"))
                {
                    datas[JsonUtils.GetInt(item, "id", 0)].ChangeStatus(item);
                }
            }
        });
    }

    // 使用精灵技能
    // 精灵ID
    // 偷取技能ID：4 攻击技能ID：7
    public static void UseSkill(int id)
    {
        // Pets with a passive skill are ignored.
        if (!CheckID(id) || datas[id].skillType == PetSkillType.passive)
        {
            return;
        }

        // For id 7, PreCheckBeforeAttack receives the same OnUseSkill call as a callback. When it
        // returns true, the skill is used at once.
        if (id == 7)
        {
            if (MonoSingleton<AttackMgr>.Instance.PreCheckBeforeAttack(delegate ()
            {
                OnUseSkill(id);
            }) == true)
            {
                OnUseSkill(id);
            }
        }
        else
        {
            OnUseSkill(id);
        }
    }

    /// <summary>
    /// Sends the skill request and reports the result through "PetUseSkill" (ret 0 or -1) and
    /// "PetDataChange".
    /// </summary>
    static void OnUseSkill(int id)
    {
        Global.loadingActive = true;
        AttackController.Instance.SetGoalBuildingIndex(0);
        
        // Id 7 sends the attack form AttackMgr builds for the current island. Other ids send an
        // empty form. Both then get "_id".
        WWWForm form = id == 7 ? MonoSingleton<AttackMgr>.Instance.GetRequestShootWWWForm(AttackController.Instance.currentIslandData, 1) :new WWWForm();
        form.AddField("_id", id);
        HTTP.Submit("pet/skill/", form, (json) =>
        {
            Global.loadingActive = false;
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                NetUtils.BadNetwork();
                // On failure listeners get ret -1 and no pet data is changed.
                EventCenter.Invoke("PetUseSkill", Utils.Hash("ret", -1));
                return;
            }
            // The pet's data reads the reply before the result table is built.
            datas[id].UseSkill(json);

            Hashtable htResult = Utils.Hash("ret", 0);
            switch (id)
            {
                case 4:
                    // For id 4 the result carries the reply's "discarId" as "index".
                    htResult.Add("index", JsonUtils.GetInt(json, "discarId", 0));
                    break;
                case 7:
                    // For id 7 the result waits for AttackMgr to finish. If a protect prop was
                    // triggered, the target panel is hidden and the skill request is sent again.
                    // Otherwise "shieldNum" is added and the event is raised from here.
                    CoroutineProxy.Start(MonoSingleton<AttackMgr>.Instance.OnRequestAttackResult(json, delegate (StartPlayAttackParams startPlayAttackParams)
                    {
                        if(startPlayAttackParams.isTriggerProtectProp == true)
                        {
                            AttackTargetPanel.Hide();
                            OnUseSkill(7);
                        }
                        else
                        {
                            htResult.Add("shieldNum", JsonUtils.GetInt(json, "decShield", 0));
                            EventCenter.Invoke("PetUseSkill", htResult);
                        }
                    }, false));
                    break;
                default:
                    break;
            }

            // Id 7 raises "PetUseSkill" from the attack callback instead. "PetDataChange" is
            // raised at once for every id.
            if (id != 7)
            {
                EventCenter.Invoke("PetUseSkill", htResult);
            }
            EventCenter.Invoke("PetDataChange", Utils.Hash("id", id));
        });
    }

    // 精灵修复自己的岛屿
    // json数据
    public static IEnumerator RepairSelfIsland(JsonData json)
    {
        // Holds five repairs, one per training camp level, all reading "petHouse" from the same
        // reply with the value 2.
        List<StarFishRepair> list = new List<StarFishRepair>
        {
            new StarFishRepair(StarFishBuildingId.IDPetTrainingCampLevel1, json, "petHouse", 2),
            new StarFishRepair(StarFishBuildingId.IDPetTrainingCampLevel2, json, "petHouse", 2),
            new StarFishRepair(StarFishBuildingId.IDPetTrainingCampLevel3, json, "petHouse", 2),
            new StarFishRepair(StarFishBuildingId.IDPetTrainingCampLevel4, json, "petHouse", 2),
            new StarFishRepair(StarFishBuildingId.IDPetTrainingCampLevel5, json, "petHouse", 2)
        };

        // Building ids "4" to "8" are looked up as strings. For each one that has a pet, the pet
        // plays animation 2 and a level-1 camp repair starts at once.
        foreach (var buildingId in "4,5,6,7,8".Split(','))
        {
            PetModel pet = IslandMgr.GetThePet(buildingId);
            if (pet != null)
            {
                Hashtable param = new Hashtable() { { "buildingId", pet.id }, { "animationId", 2 } };
                IslandMgr.ShowStarFishEffect(param);
                StarFishRepair repair = new StarFishRepair(StarFishBuildingId.IDPetTrainingCampLevel1, json, "petHouse", 2);
                repair.PreStart();
                repair.Start();
            }
        }

        // Every PreStart runs before any Start.
        for (int i = 0; i < list.Count; i++)
        {
            list[i].PreStart();
        }

        for (int i = 0; i < list.Count; i++)
        {
            list[i].Start();
            // After each Start, the coroutine waits a frame at a time while HTTP.errMsg is not
            // empty, so the next repair starts only once it is empty.
            while (!string.IsNullOrEmpty(HTTP.errMsg))
            {
                yield return null;
            }
        }
    }
}

/// <summary>
/// 红点提示
/// </summary>
public partial class Pet
{
    // 精灵是否可以升级
    public static bool PetCanLevelUp()
    {
        // Stops at the first pet that can level up. An empty datas gives false.
        foreach (var id in datas.Keys)
        {
            if (datas[id].canLevelUp)
                return true;
        }
        return false;
    }

    // 取得精灵可升级ID
    public static int GetALevelUpableID()
    {
        // Returns the first match in dictionary order, or 0 when no pet can level up.
        foreach (var item in datas)
        {
            if (item.Value.canLevelUp)
                return item.Value.id;
        }
        return 0;
    }

    // 是否显示精灵红点（可升级或有新获得的精灵）
    public static bool IsShowActPetRedPoint()
    {
        // Shows the red point if any pet can level up. Otherwise it shows if any current pet id
        // still has a "PetNew" key for this user.
        if (PetCanLevelUp())
            return true;

        string key;
        foreach (var id in GetAllIDs())
        {
            key = string.Format("PetNew{0}{1}", Global.userData.uid, id);
            if (PlayerPrefs.HasKey(key))
            {
                return true;
            }
        }
        return false;
    }
}
