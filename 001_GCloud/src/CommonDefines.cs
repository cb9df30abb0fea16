/*
 * Shared enums for privilege entry source, VIP tier, login progress stages and share kinds. All
 * but the share kinds take implicit values starting at 0, and in TencentLoginStatus, Max (7)
 * equals the number of members before it.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

public enum PrivilegeEnter
{
    none,
    qq,
    wc
}

public enum QQVipType
{
    none,
    vip,
    sVip
}

public enum TencentLoginStatus
{
    Init,
    AutoAuth,
    LocalAuth,
    Auth,
    FetchInfo,
    Finish,
    Failed,
    Max
}

public enum TencentShareType
{
    None = 0,
    /// <summary>
    /// Common is 8, so Destroyed is 9 and MapAerialView is 28. Values 1 to 7 are unnamed, and
    /// inserting a member here shifts every later value.
    /// </summary>
    Common = 8,
    Destroyed,
    Defensed,
    Damaged,
    FindIsland,
    WantedOrder,
    WantedIn,
    StealCK,
    StealNoCk,
    KillBoss,
    HelpKillBoss,
    PuzzleFinish,
    PuzzleOnline,
    Lottery,
    BeyondFriend,
    CaptureIsland,
    UnionReward,
    HandBook,
    PuzzleSend,
    WheelShare,
    MapAerialView
}
