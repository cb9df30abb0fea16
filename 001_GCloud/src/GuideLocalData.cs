/*
 * Runs the newbie guide offline. It merges server step data into the guide configuration, keeps a
 * per-user save in PlayerPrefs, and builds canned JSON replies for requests made during the guide.
 * InitData must run first: it fills the step table, loads or creates the save, then pushes guide
 * step, money, stars and energy into Global.userData and the buildings into the island data. Each
 * Get method reads the entry for the current Guide step and builds a reply. Most of them also
 * write the new money, energy or buildings into the save, so the save tracks what the replies
 * granted until SaveToLocal stores it or ResetData deletes it.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class GuideLocalData {
    /// <summary>
    /// Created on the first read of Instance.
    /// </summary>
    private static GuideLocalData _instance;
    /// <summary>
    /// Guide step entries indexed by step number. This stays null until InitData runs, which is
    /// what IsGuideInfoNull reports.
    /// </summary>
    private JsonData[] _guideDatas;
    /// <summary>
    /// The player's save object, holding keys such as guide, money, tili, star and building, and
    /// serialized whole by SaveToLocal.
    /// </summary>
    private JsonData _localData;
    private string _initBuildings;
    /// <summary>
    /// Starting level for each of the five building slots, filled from _initBuildings when a
    /// default save is built.
    /// </summary>
    private int[] _initBuildingsLevel;
    private bool alwaysShowSkipButton = true;
    /// <summary>
    /// Generated revenge islands keyed by puid, so repeated requests for the same player return the
    /// same island.
    /// </summary>
    private Dictionary<int, JsonData> revengeIslands = new Dictionary<int, JsonData>();
    private readonly bool multiRevenge;

    public GuideLocalData() {
        _initBuildings = string.Empty;
    }

    public static GuideLocalData Instance {
        get {
            if(_instance == null) {
                _instance = new GuideLocalData();
            }
            return _instance;
        }
    }

    public int Guide {
        get{ return Global.userData.guide; }
        // The step always goes to Global.userData, but it is mirrored into the save only when
        // positive and only once a save exists.
        set {
            Global.userData.guide = value;
            if(Guide > 0 && _localData != null) {
                _localData["guide"] = Guide;
            }
        }
    }

    private string prefsKey {
        get {
            // Includes the user id, so each account keeps its own guide save.
            return "NewbieGuide.data_" + Global.userData.uid;
        }
    }

    private IslandData islandData {
        get {
            return Global.islandData;
        }
    }

    public JsonData LocalData {
        get { return _localData; }
    }

    public string InitBuildings {
        get { return _initBuildings; }
    }

    private void Init() {
        _guideDatas = null;
        _localData = null;
    }

    public bool IsGuideInfoNull() {
        return _guideDatas == null;
    }

    /// <summary>
    /// Needs InitData to have run. It is true when the current step's entry has a key with this
    /// name.
    /// </summary>
    public bool IsContains(string modAct) {
        JsonData info = _guideDatas[Guide];
        return info.Keys.Contains(modAct);
    }

    public void InitData(JsonData json, string buildings) {
        // This must come first because the next line reads step 18's userweapon_steal data, which
        // CombineData copies in from the server data.
        CombineData(json);
        Global.wheelData.GuideCashking(_guideDatas[18]["userweapon_steal"]["data"]["stealInfo"][1]);
        // An empty argument keeps whatever building string was set before.
        if(!string.IsNullOrEmpty(buildings)) {
            _initBuildings = buildings;
        }
        // The array has to exist before InitLocalData, which may write slot levels into it.
        _initBuildingsLevel = new int[5];
        InitLocalData();
        // This runs after InitLocalData because it reads the loaded or default save.
        ParseMoneyValue();
        islandData.ParseBuildings(_localData);
        islandData.islandId = 1;
    }

    private void ParseMoneyValue() {
        Guide = JsonUtils.GetInt(_localData, "guide", 0);
        Global.userData.Money.Value = JsonUtils.GetLong(_localData, "money", 0);
        Global.userData.stars = JsonUtils.GetInt(_localData, "star");
        Global.userData.Energy.Value = JsonUtils.GetInt(_localData, "tili");
    }

    private void InitLocalData() {
        if(UnityEngine.PlayerPrefs.HasKey(prefsKey)) {
            try {
                _localData = JsonMapper.ToObject(UnityEngine.PlayerPrefs.GetString(prefsKey));
                // Guide here is still the value already held by Global.userData, since
                // ParseMoneyValue runs later. Past step 9, every saved building is put back at
                // full hp.
                if(Guide > 9) {
                    JsonData[] buildings = JsonUtils.GetArray(_localData, "building");
                    JsonData array = new JsonData();
                    array.SetJsonType(JsonType.Array);
                    for(int i = 0, imax = buildings.Length; i < imax; i++) {
                        JsonData d = buildings[i];
                        d["hp"] = 1;
                        array.Add(d);
                    }
                    _localData["building"] = array;
                }
            }
            catch(Exception e) {
                // A bad save is only logged. The guide-key check below then decides whether to
                // keep it or build a default one.
                Debug.LogError(e.StackTrace);
            }
        }
        // A missing save, or one without a guide key, is replaced by a default save that starts at
        // step 1.
        if(_localData == null || !_localData.Keys.Contains("guide")) {
            _localData = new JsonData();
            _localData["money"] = 165000;
            _localData["tili"] = 10;
            _localData["star"] = 0;
            _localData["shild"] = 0;
            _localData["guide"] = 1;
            int totalStars = 0;
            if(!string.IsNullOrEmpty(_initBuildings)) {
                // The expected format is comma-separated "id_level" pairs with ids 1 to 5. For
                // example, "1_2,3_1" sets slot 0 to level 2 and slot 2 to level 1, giving 3 stars.
                // Any entry whose id does not parse, or that lacks an underscore part, makes the
                // index fail.
                string[] strs = _initBuildings.Split(',');
                foreach(string s in strs) {
                    string[] strs1 = s.Trim().Split('_');
                    int id = 1;
                    int lv = 0;
                    int.TryParse(strs1[0].Trim(), out id);
                    int.TryParse(strs1[1].Trim(), out lv);
                    _initBuildingsLevel[id - 1] = lv;
                    totalStars += lv;
                }
                _localData["star"] = totalStars;
            }
            // There are always five slots, each starting at status 0 and hp 1.
            JsonData buildings = new JsonData();
            buildings.SetJsonType(JsonType.Array);
            for(int i = 0, len = 5; i < len; i++) {
                JsonData build = new JsonData();
                build["lv"] = _initBuildingsLevel[i];
                build["st"] = 0;
                build["hp"] = 1;
                buildings.Add(build);
            }
            _localData["building"] = buildings;
        }
    }

    /// <summary>
    /// Starts from GuideConfig's step table and copies in only the fields sent for steps 8, 10, 13,
    /// 16 and 18. Entries with any other id are ignored.
    /// </summary>
    private void CombineData(JsonData json) {
        JsonData[] arrInfo = JsonUtils.ToArray(json);
        _guideDatas = GuideConfig.Instance.GetGuideInfos();
        foreach(JsonData info in arrInfo) {
            int id = JsonUtils.GetInt(info, "id");
            if(id == 8 || id == 16) {
                _guideDatas[id]["d"] = info["d"];
            }
            else if(id == 10) {
                _guideDatas[id]["d"] = info["d"];
                _guideDatas[id]["userweapon_attack"] = info["userweapon_attack"];
                _guideDatas[id]["userplanet_get"] = info["userplanet_get"];
            }
            else if(id == 13) {
                _guideDatas[id]["d"] = info["d"];
                _guideDatas[id]["userweapon_attack"] = info["userweapon_attack"];
            }
            else if(id == 18) {
                _guideDatas[id]["d"] = info["d"];
                _guideDatas[id]["userweapon_steal"] = info["userweapon_steal"];
            }
        }
    }

    /// <summary>
    /// Needs a loaded save, so it only works after InitData and before ResetData.
    /// </summary>
    public void SaveToLocal() {
        UnityEngine.PlayerPrefs.SetString(prefsKey, _localData.ToJson());
        UnityEngine.PlayerPrefs.Save();
    }

    /// <summary>
    /// Fakes an attack on the player. The shield drops by one but not below zero (1 becomes 0, and
    /// 0 stays 0), and the result goes into both the save and Global.islandData. The buildings come
    /// back fixed: slot 0 at level 1, slot 2 at level 3 with half hp, and the rest at level 0.
    /// </summary>
    public JsonData GetAttackedData() {
        JsonData d = _guideDatas[Guide]["d"];
        JsonData json = new JsonData();
        json["result"] = "damage";
        json["id"] = 3;
        json["name"] = d["name"];
        _localData["shield"] = Global.islandData.shield = Mathf.Max(JsonUtils.GetInt(_localData, "shield") - 1, 0);
        JsonData planet = new JsonData();
        planet["cur_planet"] = 1;
        JsonData buildings = new JsonData();
        for(int i = 0; i < 5; i++) {
            JsonData building = new JsonData();
            building["st"] = 0;
            if(i == 2) {
                building["lv"] = 3;
                building["hp"] = 0.5;
            }
            else if(i == 0) {
                building["lv"] = 1;
                building["hp"] = 1;
            }
            else {
                building["lv"] = 0;
                building["hp"] = 1;
            }
            buildings.Add(building);
        }
        planet["building"] = _localData["building"] = buildings;
        json["planet"] = planet;
        return json;
    }

    public JsonData GetWheel() {
        int subStep = 0;
        JsonData info = _guideDatas[Guide];
        JsonData json = new JsonData();
        json["ret"] = 0;
        json["data"] = info["d"];
        // Looks up the wheel item whose id matches the step's rewardId. If no item matches,
        // subStep stays 0 and no money is added.
        int id = JsonUtils.GetInt(info["d"], "rewardId");
        WheelItem item;
        for(int i = 0, imax = Global.wheelData.items.Length; i < imax; i++) {
            item = Global.wheelData.items[i];
            if(item.id == id) {
                switch(item.type) {
                    case "money":
                        // A money reward adds the item's value to the real balance. For example,
                        // 1000 plus 500 gives 1500 in both the reply and the save.
                        json["data"]["money"] = _localData["money"] = Global.userData.Money.realValue + item.value;
                        subStep = 0;
                        break;
                    case "steal":
                    case "fire":
                        subStep = 1;
                        break;
                    default:
                        subStep = 1;
                        break;
                }
                break;
            }
        }
        if(info["d"].Keys.Contains("tili")) {
            // The step's energy replaces the saved energy instead of adding to it.
            json["data"]["tili"] = _localData["tili"] = (int)info["d"]["tili"];
        }
        if(info["d"].Keys.Contains("shield")) {
            _localData["shield"] = (int)info["d"]["shield"];
        }
        json["subStep"] = subStep;
        return json;
    }

    public JsonData GetWheelReward() {
        JsonData info = _guideDatas[Guide];
        JsonData json = new JsonData();
        json["ret"] = 0;
        // Energy overwrites the save, while the money is only reported in the reply and is not
        // added to the save.
        json["tili"] = _localData["tili"] = (int)info["d"]["tili"];
        json["money"] = (int)info["d"]["money"];
        return json;
    }

    /// <summary>
    /// Snapshots the current island (levels, hp, statuses, island id and stars) into the reply and
    /// mirrors the buildings, stars and money into the save.
    /// </summary>
    public JsonData GetBuyBuilding() {
        JsonData json = new JsonData();
        JsonData planet = new JsonData();
        JsonData buildings = new JsonData();
        buildings.SetJsonType(JsonType.Array);
        for(int i = 0; i < islandData.buildings.Length; i++) {
            var building = new JsonData();
            building["lv"] = islandData.buildings[i];
            building["hp"] = (double)islandData.buildingHps[i];
            building["st"] = islandData.GetBuildingStatus(i);
            buildings.Add(building);
        }
        planet["cur_planet"] = islandData.islandId;
        planet["star"] = _localData["star"] = Global.userData.__stars;
        planet["building"] = _localData["building"] = buildings;
        json["planet"] = planet;
        json["money"] = _localData["money"] = Global.userData.Money.realValue;
        json["ret"] = 0;
        return json;
    }

    public JsonData GetAttackRequest(string url) {
        JsonData json = new JsonData();
        string functionName = NetUtils.GetFunctionName(url);
        JsonData info = _guideDatas[Guide];
        // The reply is the step's own entry, so writing money into it also changes the stored step
        // data.
        json = info[functionName];
        json["money"] = _localData["money"] = Global.userData.Money.realValue + JsonUtils.ToLong(json["reward"]);
        return json;
    }

    public JsonData GetStealRequest(string url, WWWForm form) {
        JsonData json = new JsonData();
        string functionName = NetUtils.GetFunctionName(url);
        JsonData info = _guideDatas[Guide];
        json = info[functionName];
        // The form must carry a numeric id field. An empty value makes Convert.ToInt32 throw.
        int id = Convert.ToInt32(GetFormField(form, "id"));
        JsonData data = json["data"]["stealInfo"];
        // Tracing the swaps shows that ids 0, 1 and 2 all end up paying the entry that was
        // originally at index 1. Only where the other two entries sit changes.
        if(id != 1) {
            JsonData preData = data[0];
            JsonData currentData = data[1];
            JsonData nextData = data[2];
            if(id == 0) {
                data[0] = currentData; // 目标玩家唯一的建筑   
                data[1] = preData; // 钱大于前一建筑，用预设好的数据
                data[2] = nextData; // 钱小于前一建筑，给其他玩家送钱     
            }
            else if(id == 2) {
                data[0] = preData; // 钱大于前两个建筑
                data[1] = nextData; // 钱合前两个建筑相差不大
                data[2] = currentData; // 钱少于前两个建筑
            }
        }

        json["money"] = _localData["money"] = Global.userData.Money.realValue + JsonUtils.ToLong(data[id]["money"]);
        json["data"]["money"] = json["money"];
        return json;
    }

    /// <summary>
    /// Decodes the raw form body with Encoding.Default and splits it on &amp; and = without
    /// URL-decoding. It returns the first matching field's value, or an empty string if the field
    /// is absent or has no value.
    /// </summary>
    private string GetFormField(WWWForm form, string fieldName) {
        string result = string.Empty;
        string s = System.Text.Encoding.Default.GetString(form.data);
        string[] fields = s.Split('&');
        foreach(string field in fields) {
            string[] subField = field.Split('=');
            if(subField[0] == fieldName) {
                if(subField.Length > 1) {
                    result = subField[1];
                }
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// 报仇岛数据
    /// </summary>
    public JsonData GetIsland(string url, WWWForm form) {
        JsonData json = new JsonData();
        string functionName = NetUtils.GetFunctionName(url);
        JsonData info = _guideDatas[Guide];
        JsonData planet = new JsonData() ;
        JsonData buildings = new JsonData() ;
        json = info[functionName] ;
        // In multi-revenge mode, each puid gets a random island the first time it is requested.
        // Otherwise the step's configured reply is returned.
        if(multiRevenge) {
            int puid = Convert.ToInt32(GetFormField(form, "puid"));
            if(revengeIslands.ContainsKey(puid)) {
                json = revengeIslands[puid];
            }
            else {
                json = new JsonData();
                planet = new JsonData();
                buildings = new JsonData();
                buildings.SetJsonType(JsonType.Array);

                // Random.Range with ints excludes the upper bound, so the island is 1 or 2 and
                // each level is 1 to 4. For example, island 2 with levels 1, 2, 3, 4, 1 gives 25 +
                // 11 = 36 stars.
                int currIslandId = UnityEngine.Random.Range(1,3);
                int totalStars = (currIslandId - 1) * 25;
                for(int i = 0; i < islandData.buildings.Length; i++) {
                    int lv = UnityEngine.Random.Range(1, 5);
                    totalStars += lv;
                    JsonData building = new JsonData();
                    building["lv"] = lv;
                    building["st"] = 0;
                    building["hp"] = 1;
                    buildings.Add(building);
                }
                planet["cur_planet"] = currIslandId;
                planet["star"] = totalStars;
                planet["building"] = buildings;
                json["planet"] = planet;
                json["ret"] = 0;
                revengeIslands[puid] = json;
            }
        }
        return json;
    }

    public JsonData GetGuideFreeEnergy() {
        JsonData json = new JsonData();
        JsonData info = _guideDatas[Guide];
        json["ret"] = 0;
        json["data"] = info["d"];
        // This value is overwritten a few lines later by the guide reward's tili.
        _localData["tili"] = info["d"]["tili"];
        // Guests read the vis reward and other users read the fb reward, both taken from
        // Global.userData.guideReward.
        string type = Global.isGuest ? "vis" : "fb";
        long money = JsonUtils.GetLong(JsonUtils.GetJson(Global.userData.guideReward, type), "money");
        int tili = JsonUtils.GetInt(JsonUtils.GetJson(Global.userData.guideReward, type), "tili");
        json["data"]["money"] = _localData["money"] = Global.userData.Money.realValue + money;
        json["data"]["tili"] = _localData["tili"] = tili;
        return json;
    }

    /// <summary>
    /// Same building layout as GetAttackedData, except slot 2 is back to full hp. The step's
    /// d.money is added to the balance.
    /// </summary>
    public JsonData GetRepairData() {
        JsonData json = new JsonData();
        JsonData info = _guideDatas[Guide];
        JsonData planet = new JsonData();

        json["ret"] = 0;
        planet["cur_planet"] = 1;
        long money = JsonUtils.GetLong(JsonUtils.GetJson(info, "d"), "money");
        // The sum is written into both the reply and the save.
        json["money"] = _localData["money"] = Global.userData.Money.realValue + money;
        JsonData buildings = new JsonData();
        buildings.SetJsonType(JsonType.Array);
        for(int i = 0; i < 5; i++) {
            JsonData building = new JsonData();
            building["st"] = 0;
            if(i == 2) {
                building["lv"] = 3;
                building["hp"] = 1;
            }
            else if(i == 0) {
                building["lv"] = 1;
                building["hp"] = 1;
            }
            else {
                building["lv"] = 0;
                building["hp"] = 1;
            }
            buildings.Add(building);
        }
        planet["building"] = _localData["building"] = buildings;
        json["planet"] = planet;
        return json;
    }

    public JsonData GetLightHandbook() {
        JsonData json = new JsonData();
        JsonData info = _guideDatas[Guide];
        json["ret"] = 0;
        // The build and status values are fixed, while lightTime and conf are passed straight
        // through from the step data.
        json["build"] = 3;
        json["status"] = 1;

        JsonData data = JsonUtils.GetJson(info, "d");
        json["lightTime"] = JsonUtils.GetJson(data, "lightTime");
        JsonData conf = JsonUtils.GetJson(data, "conf");
        json["conf"] = conf;
        return json;
    }

    /// <summary>
    /// Brings the save in line with skipping the guide. Energy is zeroed in the save and announced
    /// through the AddEnergy event.
    /// </summary>
    public void SetSkipGuideData() {
        _localData["money"] = Global.userData.Money.Value;
        _localData["energy"] = 0;
        EventCenter.Invoke("AddEnergy", Utils.Hash("energy", 0));
        // At step 18 or earlier, the cash king value captured from step 18 in InitData is applied.
        if(Guide <= 18) {
            Global.wheelData.cashKing = Global.wheelData.guideCashking;
            EventCenter.Invoke("CashKingChange", true);
        }
        // This is only done while the island still has a shield. The save's shield drops by one
        // with a floor of zero, and listeners are notified.
        if(Global.islandData.shield > 0) {
            _localData["shield"] = Mathf.Max(JsonUtils.GetInt(_localData, "shield") - 1, 0);
            EventCenter.Invoke("ShieldAttacked", null);
        }
    }

    public void ResetData() {
        // With the key deleted, the next InitData builds a default save. Until then, any method
        // that writes the save has nothing to write into.
        _localData = null;
        UnityEngine.PlayerPrefs.DeleteKey(prefsKey);
    }
}
