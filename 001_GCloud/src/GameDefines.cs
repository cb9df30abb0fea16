/// <summary>
/// Game-wide enums for fun-prop state and kind, jump targets, log severity, popups, shops,
/// stealing, sub-messages, confirmations, main-screen channels and window ids. Every member has an
/// explicit value, so reordering members keeps the integers they map to. These are plain enums, so
/// casting an unlisted int does not fail: for example, 3 cast to FunPropType yields an unnamed
/// value.
/// </summary>
public enum FunPropStatus
{
    None = 0,
    NotInUse = 1,
    Using = 2,
    BeUsed = 3,
    Unavailable = 4,
}

public enum FunPropType
{
    Mercy = 0,
    Police = 1,
    Protect = 2,
}

public enum IslandAssetConfig
{
    ShipDirection = 0,
    WheelColor = 1,
}

public enum JumpFormType
{
    None = 0,
    UnionTask = 1,
    DailyTask = 2,
    TopTip = 3,
}

/// <summary>
/// Starts at 1, so default(JumpType), which is 0, names no jump target. SendEnergy is 10 and
/// HandBookShare is 31.
/// </summary>
public enum JumpType
{
    InviteReward = 1,
    CheckSelfIsland = 2,
    Map = 3,
    UnionTask = 4,
    WorldChat = 5,
    Union = 6,
    DailyTask = 7,
    Island = 8,
    Wheel = 9,
    SendEnergy = 10,
    Lottery = 11,
    GoldIsland = 12,
    Dungeon = 13,
    Puzzle = 14,
    AngryBird = 15,
    Pet = 16,
    Vip = 17,
    BadMan = 18,
    AddFriends = 19,
    BuildIsland = 20,
    HandBook = 21,
    Mercy = 22,
    Police = 23,
    Protect = 24,
    UnionInfo = 25,
    DungeonFriendList = 26,
    FateChat = 27,
    PlayBet = 28,
    CatchFish = 29,
    SuperWheel = 30,
    HandBookShare = 31,
}

/// <summary>
/// Values rise from Log (0) to LogException (6), so a check such as severity &gt;= LogWarning (3)
/// keeps warnings, asserts, errors and exceptions.
/// </summary>
public enum LogSeverity
{
    Log = 0,
    LogDebug = 1,
    LogInfo = 2,
    LogWarning = 3,
    LogAssert = 4,
    LogError = 5,
    LogException = 6,
}

public enum LookIslandType
{
    None = 0,
    UnionInfo = 1,
    UnionMemberInfo = 2,
    UnionRank = 3,
    Leaderboard = 4,
    UnionTaskRank = 5,
}

public enum MOD
{
    DEV = 0,
    TEST = 1,
    PRODUCTION = 2,
}

public enum OperationFailureFeedbackType
{
    Login = 0,
    Pay = 1,
}

public enum Platform
{
    Brarolia = 0,
    Oasis = 1,
    Tencent = 2,
}

public enum PopupType
{
    None = 0,
    Slider = 1,
    Fade = 2,
    Drop = 3,
    Scale = 4,
}

public enum QuitSource
{
    Normal = 0,
    Setting = 1,
    AndroidBackBtn = 2,
}

public enum RemoteModuleEnable
{
    Disable = 0,
    AlwaysEnable = 1,
    ReleaseOnly = 2,
}

public enum RewardSourceType
{
    Default = 0,
    Login = 1,
    System = 2,
    Pay = 3,
}

/// <summary>
/// 3 and 4 are unassigned. Diamond, VIP and FirstPay sit at 100 to 102, apart from the item shops
/// at 1 to 6.
/// </summary>
public enum ShopType
{
    None = 0,
    Money = 1,
    Energy = 2,
    Prop = 5,
    Package = 6,
    Diamond = 100,
    VIP = 101,
    FirstPay = 102,
}

public enum StarUpRewardStatus
{
    No = 0,
    Can = 1,
    Get = 2,
}

public enum StealStatus
{
    Inactive = 0,
    Prepare = 1,
    Ready = 2,
    Stealing = 3,
    Stole = 4,
    Backing = 5,
}

/// <summary>
/// Two numbered blocks, 0 to 7 and 100 to 104. An int between them, such as 50, casts to an unnamed
/// value.
/// </summary>
public enum SubMsgType
{
    Wanted = 0,
    GoldFish = 1,
    ElectricEel = 2,
    Turtle = 3,
    Octopus = 4,
    PetStar = 5,
    Shark = 6,
    Manta = 7,
    MiniShield = 100,
    BeProtectedTakeEffect = 101,
    ProtectFriendTakeEffect = 102,
    MercyTrigger = 103,
    PoliceTrigger = 104,
}

public enum SureQuietMessageType
{
    None = 0,
    SendHeart = 1,
    SendQuiet = 2,
}

public enum TestButtonType
{
    Build = 0,
    Repair = 1,
}

/// <summary>
/// Default is -1, but default(ToMapType) and any unset field are 0, which is Normal, so Default has
/// to be assigned explicitly.
/// </summary>
public enum ToMapType
{
    Default = -1,
    Normal = 0,
    FindNewIsland = 1,
    Overview = 2,
}

public enum UIConfirmResult
{
    Close = 0,
    Confirm = 1,
    Cancel = 2,
}

public enum UIMainActiveChannel
{
    Default = 0,
    Popup = 1,
    Map = 2,
    Dungeon = 3,
    SuperWheel = 4,
    CaptureIsland = 5,
    Attack = 6,
    Steal = 7,
    FindNewIsland = 8,
    Union = 9,
    Seabed = 10,
}

public enum UIMapShipUpgradeItemStatus
{
    Invalid = 0,
    ConditionDissatisfy = 1,
    ConditionSatisfy = 2,
    BeyondIndex = 3,
    Upgraded = 4,
}

/// <summary>
/// Values run from 0 to 25 with no gaps, one per window.
/// </summary>
public enum WinID
{
    UILogin = 0,
    UIUpgrade = 1,
    UIMessageCenter = 2,
    UIProtectFriendList = 3,
    UIProtectPropRules = 4,
    UIHandbook = 5,
    UIHandbookScroll = 6,
    UIFunPropBuy = 7,
    UIFunPropUse = 8,
    UIFunPropUsing = 9,
    UIMercyConfirm = 10,
    UIDisplayReward = 11,
    UIMyNewFriends = 12,
    UIPuzzleRule = 13,
    UIDungeonRule = 14,
    AngryBirdHelpPanel = 15,
    UITaskCenter = 16,
    UIIsland = 17,
    UIConfirmOption = 18,
    UnionGuide = 19,
    UIToShare = 20,
    UIWheelShare = 21,
    PrivateChat = 22,
    GlobalChat = 23,
    UIFucUnlock = 24,
    UIRoomChat = 25,
}

/// <summary>
/// firstDouble jumps to 11, leaving 3 to 10 unnamed.
/// </summary>
public enum saleType
{
    none = 0,
    bestSales = 1,
    bestValue = 2,
    firstDouble = 11,
}
