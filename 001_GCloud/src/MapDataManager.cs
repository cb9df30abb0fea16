/// <summary>
/// Holds the player's map state and fills it from three asynchronous sources: one MapIslandItemData
/// per island, plus shared fish-collection figures. ReinitializeOnGameStart rebuilds the island
/// array through Destroy and Initialize, then starts three coroutines. RequestShipConfig reads ship
/// cost and reward from a cached mapConfig.json, RequestServerMapData reads ship levels and friends
/// from the server, and RequestServerFishCount fills MapFishCollectData. Each coroutine needs
/// Initialize to have run and checks its own request flag, which it clears only on success. Island
/// getters take 1-based ids and read index id-1.
/// </summary>
public class MapDataManager : CSharpSingleton<MapDataManager>
{
    // Result codes ("ret") of the map requests.
    enum ErrorCode
    {
        SUCCESS = 0,
        INNER_SERVER_ERROR = -1,
    }

    /// <summary>
    /// Set once RequestShipConfig has applied ship Money and Reward; cleared whenever Initialize
    /// allocates a new array, and read by IsShipDataGot.
    /// </summary>
    bool _shipConfigLoaded;
    /// <summary>
    /// Indexed by island id minus one; null until Initialize runs and again after Destroy, so
    /// getters that read its Length require Initialize first.
    /// </summary>
    MapIslandItemData[] _islandInfoArray;
    MapFishCollectData _fishCollectData;
    /// <summary>
    /// Each need-request flag gates one coroutine: true means its next start really fetches. The
    /// flags are set on construction and whenever Initialize allocates, and cleared only after a
    /// successful load.
    /// </summary>
    bool _needRequestShip;
    bool _needRequestMapData;
    bool _needRequestFishData;

    public MapDataManager()
    {
        // Only assigned here, so references obtained through FishCollectData stay valid across
        // Destroy and Initialize.
        _fishCollectData = new MapFishCollectData();
        _needRequestShip = true;
        _needRequestMapData = true;
        _needRequestFishData = true;
    }

    public MapFishCollectData FishCollectData { get { return _fishCollectData; } }

    /// <summary>
    /// 大地图全部的岛屿
    /// </summary>
    public int TotalIslandCount { get { return Global.userData.maxIslandId; } }

    /// <summary>
    /// 最大解锁岛屿Id
    /// </summary>
    public int MaxIslandId { get { return Global.userData.maxIslandId; } }

    /// <summary>
    /// 用户当前岛屿Id
    /// </summary>
    public int CurrentIslandId { get { return Global.islandData.islandId; } }

    /// <summary>
    /// 某个岛屿上所有好友的信息
    /// </summary>
    /// <param name="islandId"></param>
    /// <returns></returns>
    public FriendData[] GetFriendData(int islandId)
    {
        // Valid ids run from 1 to the array length, e.g. id 3 reads index 2, while 0 or any id
        // past the end gives null. An island without loaded friends holds an empty array.
        if (islandId > 0 && islandId <= _islandInfoArray.Length)
        {
            return _islandInfoArray[islandId - 1].Friends;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 获取某个岛屿的渔船级别
    /// </summary>
    /// <param name="islandId"></param>
    /// <returns>渔船级别，如果获取失败，返回0</returns>
    public int GetShipLevel(int islandId)
    {
        // Out-of-range ids give 0, while an in-range island whose level has not arrived from the
        // server reports -1, the MapIslandItemData default.
        if (islandId > 0 && islandId <= _islandInfoArray.Length)
        {
            return _islandInfoArray[islandId - 1].ShipLevel;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 获取岛屿上所有渔船数据
    /// </summary>
    /// <param name="islandId"></param>
    /// <returns></returns>
    public MapIslandItemShipData[] GetIslandShipDataArr(int islandId)
    {
        if (islandId > 0 && islandId <= _islandInfoArray.Length)
        {
            return _islandInfoArray[islandId - 1].Ships;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 获取岛屿数据
    /// </summary>
    /// <param name="islandId"></param>
    /// <returns></returns>
    public MapIslandItemData GetIslandItemData(int islandId)
    {
        if (islandId > 0 && islandId <= _islandInfoArray.Length)
        {
            return _islandInfoArray[islandId - 1];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 游戏初次启动后重新初始化
    /// </summary>
    public void ReinitializeOnGameStart()
    {
        // Destroying first makes Initialize allocate a fresh array sized by the current
        // maxIslandId and re-arm every request flag, so the three requests below always refetch.
        Destroy();
        Initialize();

        // 请求渔船数据
        CoroutineProxy.Start(RequestShipConfig());
        // 请求服务器的数据
        CoroutineProxy.Start(RequestServerMapData());
        // 请求服务器鱼数量数据
        CoroutineProxy.Start(RequestServerFishCount());
    }

    public void Destroy()
    {
        // Calls Destroy on each island entry and clears its slot before dropping the array;
        // Initialize must run again before any getter is used.
        if (_islandInfoArray != null)
        {
            for (int i = 0; i < _islandInfoArray.Length; ++i)
            {
                _islandInfoArray[i].Destroy();
                _islandInfoArray[i] = null;
            }
            _islandInfoArray = null;
        }
    }

    public void Initialize()
    {
        // An existing array survives only if its length still matches TotalIslandCount. For
        // example, growing from 5 to 6 islands tears it down so the block below rebuilds it.
        if (_islandInfoArray != null && _islandInfoArray.Length != TotalIslandCount)
        {
            Destroy();
        }

        if (_islandInfoArray == null)
        {
            _islandInfoArray = new MapIslandItemData[TotalIslandCount];
            for (int i = 0; i < _islandInfoArray.Length; ++i)
            {
                _islandInfoArray[i] = new MapIslandItemData();
            }
            // A new array holds only default entries (level -1, no friends, no prices), so all
            // three loads must run again.
            _needRequestShip = true;
            _needRequestMapData = true;
            _needRequestFishData = true;
            _shipConfigLoaded = false;
        }
    }

    /// <summary>
    /// 请求渔船配置信息
    /// </summary>
    /// <returns></returns>
    public System.Collections.IEnumerator RequestShipConfig()
    {
        if (_islandInfoArray == null)
        {
            Debug.LogError("[RequestShipConfig]", "MapDataManager has not initialized!");
            yield break;
        }
        // Either an applied config or a cleared request flag is enough to skip the fetch.
        if (_shipConfigLoaded || !_needRequestShip)
            yield break;
        CacheFile file = new CacheFile();
        // Yielding on the request resumes the coroutine only when the file is available. A null
        // Data leaves both flags unchanged, so a later call retries.
        yield return file.Request("mapConfig.json", Global.userData.mapConfig);
        LitJson.JsonData json = file.Data;
        if (json != null)
        {
            for (int i = 0; i < _islandInfoArray.Length; ++i)
            {
                // The config is keyed by 1-based island id and then by ship slot "1" to "3",
                // matching the three ship slots each MapIslandItemData allocates.
                LitJson.JsonData shipData = JsonUtils.GetJson(json, (i + 1).ToString());
                for (int j = 0; j < 3; ++j)
                {
                    LitJson.JsonData data = JsonUtils.GetJson(shipData, (j + 1).ToString());
                    _islandInfoArray[i].Ships[j].Money = JsonUtils.GetInt(data, "money");
                    _islandInfoArray[i].Ships[j].Reward = JsonUtils.GetInt(data, "reward");
                }
            }
            _shipConfigLoaded = true;
            _needRequestShip = false;
        }
        else
        {
            Debug.LogError("[RequestShipConfig]load mapConfig failed!");
        }
    }

    /// <summary>
    /// 请求服务器地图数据
    /// </summary>
    public System.Collections.IEnumerator RequestServerMapData()
    {
        if (_islandInfoArray == null)
        {
            Debug.LogError("[RequestServerMapData]", "MapDataManager has not initialized!");
            yield break;
        }
        if (!_needRequestMapData)
            yield break;
        // Posts to bigMap/getData with no parameters and waits; the ret field of the reply decides
        // between applying the data and logging.
        HTTPOperation request = HTTP.Submit("bigMap/getData", null);
        yield return request;
        LitJson.JsonData json = request.GetJsonData();
        if (JsonUtils.GetRequestRet(json) == (int)ErrorCode.SUCCESS)
        {
            LitJson.JsonData shipLevelArr = JsonUtils.GetJson(json, "mapData");
            LitJson.JsonData friendDataArr = JsonUtils.GetJson(json, "friend");
            for (int i = 0; i < _islandInfoArray.Length; ++i)
            {
                // mapData maps 1-based island id strings to ship levels, e.g. key "1" fills index
                // 0.
                _islandInfoArray[i].ShipLevel = JsonUtils.GetInt(shipLevelArr, (i + 1).ToString());
            }
            for (int islandIndex = 0; islandIndex < _islandInfoArray.Length; ++islandIndex)
            {
                LitJson.JsonData friendIslandArr = JsonUtils.GetJson(friendDataArr, (islandIndex + 1).ToString());
                if (friendIslandArr != null)
                {
                    int realFriendCount = 0;
                    // Counts friends only up to the first null entry, so entries after a gap are
                    // ignored; e.g. [a, b, null, c] yields 2.
                    for (int i = 0; i < friendIslandArr.Count; ++i)
                    {
                        if (friendIslandArr[i] != null)
                            ++realFriendCount;
                        else
                            break;
                    }
                    // An island with no counted friends keeps whatever Friends array it already
                    // had.
                    if (realFriendCount > 0)
                    {
                        _islandInfoArray[islandIndex].Friends = new FriendData[realFriendCount];
                        for (int i = 1; i <= realFriendCount; ++i)
                        {
                            LitJson.JsonData friendItemData = friendIslandArr[i - 1];
                            // Looks up each friend by uid in FriendMgr and records the star value
                            // from this reply on the returned object.
                            FriendData friendData = FriendMgr.Instance.GetFriendByUid(JsonUtils.GetInt(friendItemData, "uid"));
                            friendData.SetStar(JsonUtils.GetInt(friendItemData, "star"));
                            _islandInfoArray[islandIndex].Friends[i - 1] = friendData;
                        }
                    }
                }
            }
            // On any failure this flag stays set, so starting the coroutine again retries the
            // request.
            _needRequestMapData = false;
        }
        else
        {
            // A ret of -1 is logged as a server error; any other non-success value is logged with
            // its number.
            int requestRet = JsonUtils.GetRequestRet(json);
            switch (requestRet)
            {
                case (int)ErrorCode.INNER_SERVER_ERROR:
                    Debug.LogError("获取大地图渔船的等级信息,服务器错误:" + (int)ErrorCode.INNER_SERVER_ERROR);
                    break;
                default:
                   Debug.LogError("获取大地图渔船的等级信息失败:" + JsonUtils.GetRequestRet(json));
                    break;
            }
            
        }
        yield break;
    }

    /// <summary>
    /// 请求服务器鱼数据
    /// </summary>
    /// <returns></returns>
    public System.Collections.IEnumerator RequestServerFishCount()
    {
        if (_islandInfoArray == null)
        {
            Debug.LogError("[RequestServerFishCount]", "MapDataManager has not initialized!");
            yield break;
        }
        if (!_needRequestFishData)
            yield break;
        HTTPOperation request = HTTP.Submit("bigMap/getFish", null);
        yield return request;
        LitJson.JsonData json = request.GetJsonData();
        if (JsonUtils.GetRequestRet(json) == (int)ErrorCode.SUCCESS)
        {
            // FishCount comes from the user's local fish total, not from this reply; the remaining
            // fields come from the server.
            _fishCollectData.FishCount = Global.userData.Fish.ValueInt;
            _fishCollectData.FishCollect = JsonUtils.GetInt(json, "collectFish");
            _fishCollectData.IndicatorTime = JsonUtils.GetFloat(json, "indicatorTime");
            _fishCollectData.RecoverTime = JsonUtils.GetFloat(json, "recoverTime");
            _fishCollectData.MinFish = JsonUtils.GetInt(json, "minFish");
            // Stamps the current game time as the base that CalcCurrentFishCollected measures
            // from, before listeners are notified.
            _fishCollectData.ResetRequestTime();
            _needRequestFishData = false;
            EventCenter.Invoke(MapInnerEvent.FishCollectDataUpdated);
        }
        else
        {
            int requestRet = JsonUtils.GetRequestRet(json);
            switch (requestRet)
            {
                case (int)ErrorCode.INNER_SERVER_ERROR:
                    Debug.LogError("获取鱼的总数,服务器错误:" + (int)ErrorCode.INNER_SERVER_ERROR);
                    break;
                default:
                   Debug.LogError("获取鱼的总数失败:" + JsonUtils.GetRequestRet(json));
                    break;
            }
        }
        yield break;
    }

    /// <summary>
    /// 已经获取了渔船数据
    /// </summary>
    /// <returns></returns>
    public bool IsShipDataGot()
    {
        // True only when the array exists, ship prices are applied and map data has arrived; fish
        // data plays no part.
        return _islandInfoArray != null && _shipConfigLoaded && !_needRequestMapData;
    }

    /// <summary>
    /// 当前可以买到的新船数量
    /// </summary>
    /// <returns></returns>
    public int GetUpgradeFulfilShipsCount()
    {
        int count = 0;
        long currMoney = Global.userData.Money.Value;
        if (_islandInfoArray != null && _islandInfoArray.Length > 0)
        {
            // The index is 0-based, so islands 1 up to the current island id are checked. An
            // island counts if its level lies between ShipLevel.Wood and ShipLevel.Steel and the
            // player's money covers Ships[ShipLevel].Money.
            for (int islandId = 0; islandId < Global.islandData.islandId; islandId++)
            {
                if (_islandInfoArray[islandId].ShipLevel >= (int)ShipLevel.Wood &&
                    _islandInfoArray[islandId].ShipLevel <= (int)ShipLevel.Steel &&
                    currMoney >= _islandInfoArray[islandId].Ships[_islandInfoArray[islandId].ShipLevel].Money)
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// 获取渔船升级所需要的金钱
    /// </summary>
    /// <param name="islandId"></param>
    /// <returns></returns>
    public int GetMoneyForUpgradeShip(int islandId)
    {
        // Checks the island id and that the level is a usable index into Ships, so level 0 prices
        // slot 0. Any failed check, including an unloaded level of -1, returns int.MaxValue.
        if (islandId > 0 && _islandInfoArray.Length > islandId - 1 &&
            _islandInfoArray[islandId - 1].Ships != null && _islandInfoArray[islandId - 1].ShipLevel >= 0 &&
            _islandInfoArray[islandId - 1].Ships.Length > _islandInfoArray[islandId - 1].ShipLevel)
        {
            return _islandInfoArray[islandId - 1].Ships[_islandInfoArray[islandId - 1].ShipLevel].Money;
        }
        else
        {
            return int.MaxValue;
        }
    }

    public void UpdateShipLevel(int islandId, int shipLevel)
    {
        // Changes only the local level; out-of-range ids are ignored and nothing is sent to the
        // server.
        if (islandId > 0 && islandId <= _islandInfoArray.Length)
        {
            _islandInfoArray[islandId - 1].ShipLevel = shipLevel;
        }
    }

    /// <summary>
    /// 获取岛屿数据
    /// </summary>
    /// <returns></returns>
    public MapIslandItemData[] GetIslandDataArr()
    {
        // Returns the manager's own array, not a copy, so changes made by callers affect every
        // getter; null before Initialize.
        return _islandInfoArray;
    }

    /// <summary>
    /// 获取每天鱼数量
    /// </summary>
    /// <returns></returns>
    public int GetFishPerDay()
    {
        int fishCount = 0;
        MapIslandItemData[] mapDataArr = GetIslandDataArr();
        if (null != mapDataArr)
        {
            for (int i = 0; i < mapDataArr.Length; ++i)
            {
                // Each island with a positive level adds the reward of slot ShipLevel-1, e.g.
                // level 2 adds Ships[1].Reward. Islands at 0 or at the unloaded -1 add nothing.
                if (mapDataArr[i].ShipLevel > 0)
                {
                    fishCount += mapDataArr[i].Ships[mapDataArr[i].ShipLevel - 1].Reward;
                }
            }
        }
        return fishCount;
    }
}
