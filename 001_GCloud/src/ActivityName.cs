/// <summary>
/// Holds the string keys for each in-game activity as compile-time constants, so callers can refer
/// to an activity by name instead of repeating the literal. Several values differ from their member
/// names, for example Union is "family" and AngryBird is "slingshot", and casing is mixed, so a key
/// must be copied as written and never rebuilt from the name.
/// </summary>
public class ActivityName
{
    //累計5日登陸任務
    public const string CumuReward = "CumuReward";
    //登錄
    public const string LoginReward = "loginReward";
    //首儲送鑽
    public const string FirstPay = "firstPay";
    //在線送金
    public const string OlTime = "olTime";
    //每日任務
    public const string DailyTask = "dailyTask";
    //寶箱
    public const string Pic = "pic";
    //VIP狂欢
    public const string Vip = "vip";
    // 聊天有禮
    public const string Chat = "chat";
    // 限時副本
    public const string Dungeon = "dungeon";
    //公會達標
    public const string Union = "family";
    //召回好友
    public const string CallBack = "callBack";
    //限時折扣
    public const string Discount = "discount";
    //超值寶箱
    public const string Box = "box";
    //星級開拓進度獎勵
    public const string StarUp = "starUp";
    //邀請好友獎勵
    public const string Invite = "invite";
    //盟鑽特權
    public const string Privilege = "privilege";
    //超越好友
    public const string BeyondFri = "BeyondFri";
    //憤怒小鳥
    public const string AngryBird = "slingshot";
    // 幻兽坊
    public const string Pet = "pet";
    /// <summary>
    /// The value here is simply the member name in lowercase, unlike entries such as Fish, which
    /// maps to "fisher".
    /// </summary>
    public const string Task = "task";
    /// <summary>
    /// This key follows the same lowercase pattern as Task, so "unlock" is the exact string.
    /// </summary>
    public const string Unlock = "unlock";
    //超級轉盤
    public const string SuperWheel = "superWheel";
    //摸魚
    public const string Fish = "fisher";
    //海底賭石
    public const string Bet = "bet";
    //礦石代幣
    public const string MapGold = "mineShell";
}
