/// <summary>
/// Holds string constants whose values each match their own identifier exactly, giving the code one
/// shared spelling for each key. Since they are const, every value is compiled into the code that
/// uses it, so a changed value reaches other assemblies only after they are rebuilt.
/// </summary>
public class GuideClickKeys
{
    /// <summary>
    /// Each value is an ordinary case-sensitive string, so its exact letters are the key.
    /// </summary>
    public const string Wheel = "Wheel";
    public const string BuildButton = "BuildButton";
    public const string BuyBuilding = "BuyBuilding";
    public const string RevengeTab = "RevengeTab";
    public const string AttackFriendsTab = "AttackFriendsTab";
    public const string RevengeButton = "RevengeButton";
    public const string AttackSelect = "AttackSelect";
    public const string ConfirmButton = "ConfirmButton";
    public const string FreeEnergyButton = "FreeEnergyButton";
    public const string InviteFriendButton = "InviteFriendButton";
    public const string RepairButton = "RepairButton";
    public const string HandbookOpenBtn = "HandbookOpenBtn";
    public const string HandbookRewadBtn = "HandbookRewadBtn";
    public const string TaskButton = "TaskButton";
    public const string MainTaskRewardBtn = "MainTaskRewardBtn";
    public const string MainMenuBtn = "MainMenuBtn";
    public const string MainMenuFriendBtn = "MainMenuFriendBtn";
    public const string SendEnergyBtn = "SendEnergyBtn";
    public const string ActivityUnlockBtn = "ActivityUnlockBtn";
    public const string SelectSharkSkill = "SelectSharkSkill";
    /// <summary>
    /// The eight keys from here through PetSecondClose all start with Pet, in both name and value.
    /// </summary>
    public const string PetButton = "PetButton";
    public const string PetCarryArea = "PetCarryArea";
    public const string PetClickPet = "PetClickPet";
    public const string PetCard = "PetCard";
    public const string PetEngery = "PetEngery";
    public const string PetLeveUp = "PetLeveUp";
    public const string PetFirstClose = "PetFirstClose";
    public const string PetSecondClose = "PetSecondClose";
    public const string UnionButton = "UnionButton";
    public const string UIInformConfirmButton = "UIInformConfirmButton";
}
