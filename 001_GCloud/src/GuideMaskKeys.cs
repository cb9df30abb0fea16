/// <summary>
/// Groups string constants, one for each guide-related element such as buttons, tabs and pet or
/// handbook items, so callers can refer to them by a compile-time name. Every value is identical to
/// its field name except RevengeTab, whose value is "AttackFriendsTab", so code matching on the
/// string must use that text. Being const, the values are copied into referencing code at compile
/// time, so changing one requires recompiling those callers.
/// </summary>
public class GuideMaskKeys
{
    public const string Money = "Money";
    public const string BuildButton = "BuildButton";
    public const string BuyBuilding = "BuyBuilding";
    public const string RevengeTab = "AttackFriendsTab";
    public const string RevengeButton = "RevengeButton";
    public const string RepairButton = "RepairButton";
    public const string AttackSelect = "AttackSelect";
    public const string HandbookOpenBtn = "HandbookOpenBtn";
    public const string HandbookRewadBtn = "HandbookRewadBtn";
    public const string HandbookRole = "HandbookRole";
    public const string HandbookStory = "HandbookStory";
    public const string TaskButton = "TaskButton";
    public const string MainTaskRewardBtn = "MainTaskRewardBtn";
    public const string MainMenuBtn = "MainMenuBtn";
    public const string MainMenuFriendBtn = "MainMenuFriendBtn";
    public const string SendEnergyBtn = "SendEnergyBtn";
    public const string ActivityUnlockBtn = "ActivityUnlockBtn";
    public const string SelectSharkSkill = "SelectSharkSkill";
    public const string Wheel = "Wheel";
    public const string PetButton = "PetButton";
    public const string PetCarryArea = "PetCarryArea";
    public const string PetClickPet = "PetClickPet";
    public const string PetCard = "PetCard";
    public const string PetEngery = "PetEngery";
    public const string PetLeveUp = "PetLeveUp";
    public const string PetFirstClose = "PetFirstClose";
    public const string UnionButton = "UnionButton";
    public const string WheelButtonTarget = "WheelButtonTarget";
    public const string UIInformConfirmButton = "UIInformConfirmButton";
    public const string HandbookReward = "HandbookReward";
}
