/// <summary>
/// Holds string constants naming kinds of feed entries, each value a fixed literal. C# string
/// equality is case-sensitive, so SpinSent and PuzzleSent, which are capitalized unlike the
/// camelCase rest, must be matched exactly. Some values differ from their field names: WantedAttack
/// holds wantedShare and ReCall holds recall.
/// </summary>
public class FeedType
{
    //普通类型
    public const string Common = "common";
    //偷取动态被抢
    public const string Steal = "steal";
    //攻击动态被挡
    public const string Defensed = "defensed";
    //被攻击未被偷
    public const string Damaged = "damaged";
    //被拆除
    public const string Destroyed = "destroyed";
    //被通缉
    public const string Wanted = "wanted";
    //通缉令进行中
    public const string WantedIn = "wantedIn";
    //通缉令进行中攻击
    public const string WantedAttack = "wantedShare";
    //好友等级领先
    public const string ExceedFriend = "exceedFriend";
    //偷取好友晚上的数值
    public const string olTime = "olTime";
    //发送转盘能量
    public const string SpinSent = "SpinSent";
    //召回 动态类型
    public const string ReCall = "recall";
    //拼图能量
    public const string PuzzleSent = "PuzzleSent";
    //副本邀请
    public const string DungeonInvite = "dungeonInvite";
    //副本击飞他人
    public const string DungeonDefeat = "dungeonDefeat";
    //副本放生弓箭攻击他人
    public const string MercyAttack = "mercyAttack";
    //副本救助
    public const string Mercy = "mercy";
    //副本报警
    public const string Police = "police";
    //副本保护罩
    public const string Protect = "protect";
    //找岛大富翁
    public const string FindIsland = "findIsland";
    //超越好友转盘赠送能量
    public const string BeyondFriend = "beyondFriend";
    
}
