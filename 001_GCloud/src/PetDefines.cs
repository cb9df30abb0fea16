public enum PetGuideTrans
{
    energy = 0,
    levelUp = 1,
    firstClose = 2,
    secondClose = 3,
    carryArea = 4,
}

public enum PetSkillType
{
    active = 0,
    passive = 1,
}

/// <summary>
/// carry is 0, so an unset PetStatus reads as carry, not notOwn.
/// </summary>
public enum PetStatus
{
    carry = 0,
    rest = 1,
    notOwn = 2,
    // Owned and in use, as the server's "st" reports it, and as the carry guide waits for it.
    using_ = carry,
    Locked = carry,
}

public enum PetUseScene
{
    attack = 0,
    steal = 1,
}

public enum motionType
{
    idle = 0,
    happy = 1,
    swim = 2,
    skill = 3,
    special = 4,
}
