/// <summary>
/// 鱼收集数据
/// </summary>
public class MapFishCollectData
{
    float _requestTime;
    int _minFish;
    int _fishCount;
    int _fishCollect;
    float _indicatorTime;
    float _recoverTime;

    public MapFishCollectData()
    {
        // -1 marks that no server data has arrived, so CalcCurrentFishCollected returns 0 until
        // ResetRequestTime stamps a real time.
        _requestTime = -1f;
    }

    public int MinFish { get { return _minFish; } set { _minFish = value; } }

    /// <summary>
    /// 拥有鱼的数量
    /// </summary>
    public int FishCount { get { return _fishCount; } set { _fishCount = value; } }

    public int FishCollect { get { return _fishCollect; } set { _fishCollect = value; } }

    /// <summary>
    /// 雷达指示器巡航整圈时间
    /// </summary>
    public float IndicatorTime { get { return _indicatorTime; } set { _indicatorTime = value; } }

    /// <summary>
    /// 离上一次收集成功后的回归时间
    /// </summary>
    public float RecoverTime { get { return _recoverTime; } set { _recoverTime = value; } }

    /// <summary>
    /// 重置请求鱼状态的时间
    /// </summary>
    public void ResetRequestTime()
    {
        _requestTime = UnityEngine.Time.time;
    }

    /// <summary>
    /// 计算当前鱼数量
    /// </summary>
    /// <returns></returns>
    public int CalcCurrentFishCollected()
    {
        if (_requestTime <= 0f) return 0;
        float dt = UnityEngine.Time.time - _requestTime;
        // Adds one fish per full IndicatorTime, offset by RecoverTime. For example, FishCollect 2,
        // IndicatorTime 10, RecoverTime 4 and dt 15 give 2 + floor(21/10) = 4. A non-positive
        // IndicatorTime adds nothing.
        int collect = FishCollect + (IndicatorTime > 0f ? UnityEngine.Mathf.FloorToInt((dt + IndicatorTime - RecoverTime) / IndicatorTime) : 0);
        return collect;
    }

    /// <summary>
    /// 当鱼采集完成后重置请求时间
    /// </summary>
    /// <param name="collectFishCount">本次采集的数量</param>
    public void ResetRequestTimeOnCollectFinish(int collectFishCount)
    {
        // Carries leftover progress into RecoverTime. In the example above, collecting 4 takes 2
        // timed fish, leaving 21 - 20 = 1 second, so RecoverTime becomes 9 and the next fish
        // appears 9 seconds after the reset.
        float dt = UnityEngine.Time.time - _requestTime + IndicatorTime - RecoverTime;
        RecoverTime = IndicatorTime - (dt - (collectFishCount - FishCollect) * IndicatorTime);
        FishCount += collectFishCount;
        FishCollect = 0;
        ResetRequestTime();
    }

    /// <summary>
    /// 判断已经收集到的鱼数量是否满足自动收取的最小数量
    /// </summary>
    /// <returns></returns>
    public bool CanCollectFish()
    {
        // MinFish is read through the singleton's FishCollectData rather than from this instance.
        return CalcCurrentFishCollected() >= CSharpSingleton<MapDataManager>.Instance.FishCollectData.MinFish;
    }
}

/// <summary>
/// 岛屿信息包含渔船级别和好友数据
/// </summary>
public class MapIslandItemData
{
    /// <summary>
    /// Three ship slots per island, matching the slots "1" to "3" that RequestShipConfig fills.
    /// </summary>
    const int MaxShipDataCount = 3;
    int _currentlShipLevel;
    MapIslandItemShipData[] _shipDataArr;
    FriendData[] _friendDataArr;

    public MapIslandItemData()
    {
        // -1 marks a level not yet loaded from the server.
        _currentlShipLevel = -1;
        //有几种渔船类型
        _shipDataArr = new MapIslandItemShipData[MaxShipDataCount];
        for (int i = 0; i < MaxShipDataCount; ++i)
        {
            _shipDataArr[i] = new MapIslandItemShipData();
        }
        //默认没有好友,长度0的数组
        _friendDataArr = new FriendData[0];
    }

    /// <summary>
    /// 各岛屿渔船信息
    /// </summary>
    public MapIslandItemShipData[] Ships { get { return _shipDataArr; } set { _shipDataArr = value; } }

    /// <summary>
    /// 当前渔船级别
    /// </summary>
    public int ShipLevel { get { return _currentlShipLevel; } set { _currentlShipLevel = value; } }

    /// <summary>
    /// 好友信息
    /// </summary>
    public FriendData[] Friends { get { return _friendDataArr; } set { _friendDataArr = value; } }

    /// <summary>
    /// 销毁
    /// </summary>
    public void Destroy()
    {
        // Afterwards Ships and Friends are null, so the entry must not be read again.
        for (int i = 0; i < _shipDataArr.Length; ++i)
        {
            _shipDataArr[i] = null;
        }
        _shipDataArr = null;
        for (int i = 0; i < _friendDataArr.Length; ++i)
        {
            _friendDataArr[i] = null;
        }
        _friendDataArr = null;
    }
}
