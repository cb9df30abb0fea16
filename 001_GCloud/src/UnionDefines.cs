/// <summary>
/// Union enums for apply and approval choices, food sources, member actions, log channels, roles
/// and red-dot kinds. UnionApplyType starts at 1, so its default value 0 is unnamed.
/// </summary>
public enum UnionApplyType
{
    Cancel = 1,
    Agree = 2,
    No = 3,
}

/// <summary>
/// Also starts at 1, so an unset field holds 0, which matches no approval mode.
/// </summary>
public enum UnionApproveType
{
    NeedApprove = 1,
    AnyOne = 2,
    NotAllow = 3,
}

public enum UnionGetFoodType
{
    AftEnergy = 0,
    GoodMood = 1,
    Seasoning = 2,
}

public enum UnionHandleType
{
    None = 0,
    Post = 1,
    Demation = 2,
    Fire = 3,
    Transfer = 4,
    Exit = 5,
    JobChange = 6,
    Join = 7,
    Fireed = 8,
}

public enum UnionLogType
{
    NonUnion = 0,
    UnionUIBase = 1,
    CreateUnion = 2,
    UnionInfo = 3,
    UnionMemberInfo = 4,
    UnionFlag = 5,
    UnionChat = 6,
    UnionRank = 7,
    UnionMessage = 8,
    UnionMemberHandle = 9,
    UnionRequest = 10,
    UnionUIManager = 11,
    UnionRed = 12,
    UnionTaskSkip = 13,
}

public enum UnionMemberType
{
    None = 0,
    Chief = 1,
    Deputy = 2,
    Elder = 3,
    Member = 4,
    Default = 5,
}

public enum UnionRedType
{
    TaskUpdate = 0,
    TaskReward = 1,
    SystemMssage = 2,
    UnionChat = 3,
    ApplyMessage = 4,
}
