/// <summary>
/// 腾讯分享图的page (用于统计)
/// </summary>
public class TencentSharePicType
{
    /// <summary>
    /// 战报-摧毁
    /// </summary>
    public const string Destroyed = "destroyed";
    /// <summary>
    /// 战报-防守 
    /// </summary>
    public const string Defensed = "defensed";
    /// <summary>
    /// 战报-击伤 
    /// </summary>
    public const string Damaged = "damaged";
    /// <summary>
    /// 发现-岛屿
    /// </summary>
    public const string FindIsland = "findIsland";
    /// <summary>
    /// 悬赏令 - 你接了悬赏令
    /// </summary>
    public const string WantedOrder = "wantedOrder";
    /// <summary>
    /// 悬赏令 - 已入驻
    /// </summary>
    public const string WantedIn = "wantedIn";
    /// <summary>
    ///  发现 - 抢到自选宝箱
    /// </summary>
    public const string StealCK = "stealCk";
    /// <summary>
    /// 发现 - 没抢到自选宝箱 
    /// </summary>
    public const string StealNoCk = "stealNoCk";
    /// <summary>
    /// 发现 - 击杀宝藏Boss
    /// </summary>
    public const string KillBoss = "killBoss";
    /// <summary>
    /// 发现 - 帮她击杀宝藏Boss
    /// </summary>
    public const string HelpKillBoss = "helpKillBoss";
    /// <summary>
    /// 拼图 - 拼图通关
    /// </summary>
    public const string PuzzleFinish = "puzzleFinish";
    /// <summary>
    /// 拼图 - 拼图在线成功
    /// </summary>
    public const string PuzzleOnline = "puzzleOnline";
    /// <summary>
    /// 集船图-抽獎分享
    /// </summary>
    public const string Lottery = "lottery";
    /// <summary>
    /// 集船图-超越好友分享
    /// </summary>
    public const string BeyondFriend = "beyondFriend";
    /// <summary>
    /// 胜者为王-占领岛屿成功分享
    /// </summary>
    public const string CaptureIsland = "captureIsland";
    /// <summary>
    /// 工会分享
    /// </summary>
    public const string UnionReward = "unionReward"; 
    /// <summary>
    /// 图鉴
    /// </summary>
    public const string HandBook = "handBook"; 
    /// <summary>
    /// 航海图鉴
    /// </summary>
    public const string MapAerialView = "mapAerialView";
    /// <summary>
    /// 自选图-头像
    /// </summary>
    public const string Icon = "icon";
    /// <summary>
    /// 自选图-普通
    /// </summary>
    public const string Common = "common";
}
