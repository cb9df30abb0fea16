/// <summary>
/// Guide kinds numbered 0 to 10. GuideID below reuses several of these values by casting.
/// </summary>
public enum GuideType
{
    None = 0,
    PetGuide = 1,
    DungeonGuide = 2,
    MapGuide = 3,
    UnionGuide = 4, //公会新手交案子称号引导
    MapGoldGuide = 5, //大富翁公会开启金色案件引导
    BetGuide = 6, //下注引导
    AttackFriendGuide = 7,//进攻好友 引导
    MiniShieldGuide = 8, //迷你盾触发引导
    HandbookGuide = 9,//百科功能引导
    UseFishExtGuide = 10, //使用修复卡引导
}

/// <summary>
/// The cast members match GuideType, but Bet is 5 and AttackFriend is 6, one below BetGuide (6) and
/// AttackFriendGuide (7). Converting by number between the two enums therefore pairs them
/// differently, for example GuideID 5 becomes MapGoldGuide. Values 11 to 20 exist only here.
/// </summary>
public enum GuideID
{
    None = 0,
    Pet = (int)GuideType.PetGuide,
    Dungeon = (int)GuideType.DungeonGuide,
    Map = (int)GuideType.MapGuide,
    UnionTask = (int)GuideType.UnionGuide,
    Bet = 5,
    AttackFriend = 6,
    OreIsland = 7,
    MiniShield = (int)GuideType.MiniShieldGuide,
    HandBook = (int)GuideType.HandbookGuide,
    UseFishExt = (int)GuideType.UseFishExtGuide,
    Novice = 11,
    NoviceMainTask = 12, //新手 开战和任务引导
    SendEnergy = 13,//赠送引导，游戏和百科共用一个
    FucUnlock = 14, //功能解锁引导
    Union = 15, //公会引导
    SuperWheel = 16, //超级扭蛋开放引导
    Puzzle = 17, //拼图引导
    Usectopus = 18, // 猜章鱼引导
    RoomChat = 19, // 投票室聊天
    HandBookBefore = 20, 
}
