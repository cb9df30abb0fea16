/*
 * Declares a request-callback delegate and the game's shared enums; none hold logic, so their
 * meaning lies in the code that switches on them.
 */
using System.Collections.Generic;

/// <summary>
/// Carries the result string, the recipient ids and the request id back to whoever started the app
/// request.
/// </summary>
public delegate void AppRequestCallback(string result, IEnumerable<string> to, string requestId);
public enum ChooseStatus
{
    gou,
    canBuy,//钻石模式才需要
    canNotBuy,//钻石模式才需要
    lackOfLevel,
    freeBuy,
}

public enum ControlType
{
    mouseControl,
    touchControl,
}

public enum FBRequestType
{
    Invite,
    Nudge,
    Recall,
    SendSpins,
}

public enum FishyieldColor
{
    buying,
    bought
}

public enum LoginTaskNames
{
    None,
    Attack,
    Steal,
    FBConnectReward,
    SystemReward,
    Message
}

internal enum MapControlStatus
{
    none,
    ToMap,
    Map,
    ToIsland,
    Island
}

public enum MapShipGuideStatus
{
    Hide,
    UIMenu,
    ToMap,
    SeaArea,
    UIShip,
    FishCollect,
    PetEntrance,
    Destroy
}

/// <summary>
/// Values are explicit and grouped into numeric ranges with gaps, 105 for example, so any integer
/// converted to this enum must match these exact numbers, and renumbering a member changes its
/// meaning.
/// </summary>
internal enum MessageType
{
    wantedFinish = 1,
    AttackNone = 2,
    AttackBroken = 3,
    AttackDamage = 4,
    Steal = 5,
    SystemMessage = 6,
    WantedByOther = 7,
    SomeOneHelpWante = 8,
    FriendsWanted = 9,
    PetRepair = 10,

    InviteReward = 101,
    SystemReward1 = 102,
    SystemReward2 = 103,
    RecallReward = 104,
    CanEditReward = 106,
    Pet = 201,

    DungonInvite = 400,//有邀请功能
    DungonReward = 401,//无邀请功能
    ExchangeDungeon = 402,

    Ask = 1001
}

public enum RecallGiftBoxStatus
{
    CannotGet,
    CanGet,
    Got,
}

public enum ShipStatus
{
    blackandwhite,
    colour,
}

public enum UserPropertyType
{
    Default,
    Login,
    System,
    Pay
}
