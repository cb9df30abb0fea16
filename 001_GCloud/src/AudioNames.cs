/*
 * Gives sound file names to string constants and gathers a hand-picked subset of them into the
 * SmallList array. Each constant's value is its own identifier followed by an extension: .mp3 for
 * all but three .wav names. Because they are const, the values are fixed at compile time and
 * copied into every place that uses them. That is also why SmallList may refer to constants
 * declared after it. SmallList is the only state here, and any code can replace it or change its
 * elements.
 */
using UnityEngine;

/// <summary>
/// Static class, so it can't be instantiated; every member is reached through the type name, such
/// as AudioNames.UIClick.
/// </summary>
public static class AudioNames
{
    /// <summary>
    /// Each value repeats its identifier exactly, spelling and letter case included, then adds the
    /// extension. Renaming an identifier leaves its string unchanged, and editing a string leaves
    /// its identifier unchanged, so the two must be kept in step by hand. In this first group,
    /// ActContorller, AngryBirdGuideIntroduction, AngryBirdGuideAward, AngryBirdDragonBoom and
    /// AngryBirdUseMagicStick are left out of SmallList; the other nine are in it.
    /// </summary>
    public const string ActContorller = "ActContorller.mp3";
    public const string AngryBirdFriendBubble = "AngryBirdFriendBubble.mp3";
    public const string AngryBirdGuideIntroduction = "AngryBirdGuideIntroduction.mp3";
    public const string AngryBirdGuideAward = "AngryBirdGuideAward.mp3";
    public const string AngryBirdHitDragon = "AngryBirdHitDragon.mp3";
    public const string AngryBirdDragonBoom = "AngryBirdDragonBoom.mp3";
    public const string AngryBirdLoadBird = "AngryBirdLoadBird.mp3";
    public const string AngryBirdRewardMoney = "AngryBirdRewardMoney.mp3";
    public const string AngryBirdRewardProp = "AngryBirdRewardProp.mp3";
    public const string AngryBirdRewardUserProp = "AngryBirdRewardUserProp.mp3";
    public const string AngryBirdShot = "AngryBirdShot.mp3";
    public const string AngryBirdUseMagicStick = "AngryBirdUseMagicStick.mp3";
    public const string AngryBirdWindbellHit = "AngryBirdWindbellHit.mp3";
    public const string AngryBirdWrapperBack = "AngryBirdWrapperBack.mp3";

    /// <summary>
    /// Filled by the type's static initializer before the array is first read. Since every entry is
    /// a const, no entry can come out null however the declarations are ordered. Membership follows
    /// neither alphabet nor prefix: only DungeonGuide_1 of the DungeonGuide set is present, for
    /// example. Every entry is an .mp3 name and none appears twice. The field is public, static and
    /// not readonly, so any code can swap the whole array or overwrite single elements, and every
    /// later reader sees that change.
    /// </summary>
    public static string[] SmallList =
    {
        AngryBirdFriendBubble, AngryBirdHitDragon, AngryBirdLoadBird, AngryBirdRewardMoney, AngryBirdRewardProp, AngryBirdRewardUserProp,
        AngryBirdShot, AngryBirdWindbellHit,
        AngryBirdWrapperBack,
        AttackBoom, AttackCannonShoot, AttackCannonWhistle, AttackPerfect, AttackReturn, AttackShieldCrack, AttackSparkBlowOut, BadmanResultShow,
        BetRotate, Bet_ChangeMultiple, Bet_WheelChange, BrokenProtect, BuildDestoryed, ButtonDown, ButtonUp, CannonRage, CashKingBarChange,
        ClickList, ClickPuzzleGiftBox, cong, DoubleDamageNoPerfect, DoubleDamagePerfect, DungeonGuide_1, EmojiAppear, EmojiDisappear, FouthDamageNoPerfect,
        FouthDamagePerfect, GuideDialogShow, HandbookChange,
        HandbookClose, InsetBoard, IslandButtonHide, IslandButtonShow, IslandHide, IslandShow, IslandToPlay, IslandUp, MapCollectFish, MapGoldCollect,
        MapGoldGuide_claim, MapGoldGuide_levelUpgrade, Meau,
        NewGuide_14_2, NewGuide_ClickHere,
        NoviceGuide_34_1, NoviceGuide_34_2, NoviceGuide_34_3, NoviceGuide_34_4,
        NoviceGuide_4, NoviceGuide_5, NoviceGuide_6, NoviceGuide_7,
        NoviceGuide_8_2, olTimeItem, PanelHide,
        PanelShow, PetCarry, petDetailHideTime, PetGuide_ClickSure, PetMantaBreak, PetMantaMiss, PetSharkSkill, pet_1_3, pet_3_2, pet_3_3, pet_5_1,
        PieceGet, PlayToIsland, RewardsBox_ShowReward, ShieldBreakWhenAttackOthers, ShieldFly, ShieldToFrame, ShiledGainSucces, ShowFucUnlockAni,
        SpinEnd1a, StarGain,
        StealCashBounce, StealIslandZoom, SuperWheel_Guide_3, SuperWheel_Guide_FillPower, Superwheel_on_normalwheelRotateFinish, Superwheel_on_normalwheelshow,
        Superwheel_on_showfinish, TopMenuHide,
        TopMenuShow, TopPanelHide, TopPanelShow, UIClick, UIClickOn, UnderAttack,
        unionTask_foodFly, unionTask_gaizi, unionTask_Refresh, unionTask_topFly, UpgradeBuy, WheelButtonPressFail, WheelEnergyUse,
        WheelStarEffect, WheelStarShow, WheelWinShield, Wheel_bet_guide_clickBet, Wheel_bet_money, Wheel_bet_star
    };

    /// <summary>
    /// Of the Attack names, AttackBoss and its three numbered forms, AttackCannonRotate and
    /// AttackSparkLoop are outside SmallList; the remaining seven are in it.
    /// </summary>
    public const string AttackBoom = "AttackBoom.mp3";
    public const string AttackBoss = "AttackBoss.mp3";
    public const string AttackBoss_1 = "AttackBoss_1.mp3";
    public const string AttackBoss_2 = "AttackBoss_2.mp3";
    public const string AttackBoss_3 = "AttackBoss_3.mp3";
    public const string AttackCannonRotate = "AttackCannonRotate.mp3";

    public const string AttackCannonShoot = "AttackCannonShoot.mp3";

    public const string AttackCannonWhistle = "AttackCannonWhistle.mp3";

    public const string AttackPerfect = "AttackPerfect.mp3";

    public const string AttackReturn = "AttackReturn.mp3";

    public const string AttackShieldCrack = "AttackShieldCrack.mp3";

    public const string AttackSparkBlowOut = "AttackSparkBlowOut.mp3";

    public const string AttackSparkLoop = "AttackSparkLoop.mp3";

    public const string AvatarShow = "AvatarShow.mp3";

    /// <summary>
    /// BackgroundMusic, like DungeonBackgroundMusic further down, is not part of SmallList.
    /// </summary>
    public const string BackgroundMusic = "BackgroundMusic.mp3";

    public const string BadgeEffect = "BadgeEffect.mp3";

    public const string BadmanResultShow = "BadmanResultShow.mp3";

    /// <summary>
    /// BetRotate, Bet_ChangeMultiple and Bet_WheelChange are all in SmallList, but only two share
    /// the Bet_ prefix, so a search on Bet_ alone would miss BetRotate.
    /// </summary>
    public const string BetRotate = "BetRotate.mp3";

    public const string Bet_ChangeMultiple = "Bet_ChangeMultiple.mp3";

    public const string Bet_WheelChange = "Bet_WheelChange.mp3";

    public const string Beyondfriend = "Beyondfriend.mp3";

    public const string BeyondFriendAnimation = "BeyondFriendAnimation.mp3";

    public const string BeyondFriendTop = "BeyondFriendTop.mp3";

    public const string BossDeafeat = "BossDeafeat.mp3";

    public const string BossWeak = "BossWeak.mp3";

    public const string BrokenProtect = "BrokenProtect.mp3";

    public const string BuildDestoryed = "BuildDestoryed.mp3";

    public const string BuildEffect = "BuildEffect.mp3";

    public const string ButtonDown = "ButtonDown.mp3";

    public const string ButtonUp = "ButtonUp.mp3";

    public const string CannonRage = "CannonRage.mp3";

    public const string CashKingBarChange = "CashKingBarChange.mp3";

    public const string CashkingEffect = "CashkingEffect.mp3";

    public const string ClickList = "ClickList.mp3";

    public const string ClickPuzzleGiftBox = "ClickPuzzleGiftBox.mp3";

    public const string CollectFish = "CollectFish.mp3";

    public const string cong = "cong.mp3";

    public const string CumuReward = "CumuReward.mp3";

    public const string dailyTask = "dailyTask.mp3";

    public const string Digging = "Digging.mp3";

    /// <summary>
    /// Both DoubleDamage names and both FouthDamage names below are in SmallList.
    /// </summary>
    public const string DoubleDamageNoPerfect = "DoubleDamageNoPerfect.mp3";

    public const string DoubleDamagePerfect = "DoubleDamagePerfect.mp3";

    public const string DungeonAttackMiss = "DungeonAttackMiss.mp3";

    public const string DungeonBackgroundMusic = "DungeonBackgroundMusic.mp3";

    public const string DungeonBossChaofeng = "DungeonBossChaofeng.mp3";

    public const string DungeonBossSleep = "DungeonBossSleep.mp3";

    /// <summary>
    /// Only DungeonGuide_1 of the numbered set 0 to 4 is in SmallList; the Invite and Summon
    /// variants and the other Dungeon names, EnterDungeon included, are not.
    /// </summary>
    public const string DungeonGuide_0 = "DungeonGuide_0.mp3";

    public const string DungeonGuide_1 = "DungeonGuide_1.mp3";

    public const string DungeonGuide_2 = "DungeonGuide_2.mp3";

    public const string DungeonGuide_3 = "DungeonGuide_3.mp3";

    public const string DungeonGuide_4 = "DungeonGuide_4.mp3";

    public const string DungeonGuide_Invite_0 = "DungeonGuide_Invite_0.mp3";

    public const string DungeonGuide_Invite_1 = "DungeonGuide_Invite_1.mp3";

    public const string DungeonGuide_Invite_2 = "DungeonGuide_Invite_2.mp3";

    public const string DungeonGuide_Invite_3 = "DungeonGuide_Invite_3.mp3";

    public const string Dungeon_Guide_Summon = "Dungeon_Guide_Summon.mp3";

    public const string Dungeon_Guide_Summon2 = "Dungeon_Guide_Summon2.mp3";

    public const string EmojiAppear = "EmojiAppear.mp3";

    public const string EmojiDisappear = "EmojiDisappear.mp3";

    public const string EnterDungeon = "EnterDungeon.mp3";

    public const string Fireworks = "Fireworks.mp3";

    public const string FlyToOtherIsland = "FlyToOtherIsland.mp3";

    public const string FouthDamageNoPerfect = "FouthDamageNoPerfect.mp3";

    public const string FouthDamagePerfect = "FouthDamagePerfect.mp3";

    public const string FunProp_Mercy_Effect = "FunProp_Mercy_Effect.mp3";

    public const string FunProp_Police_Effect = "FunProp_Police_Effect.mp3";

    public const string FunProp_Protect_Effect = "FunProp_Protect_Effect.mp3";

    public const string GainReward = "GainReward.mp3";

    public const string GuideAttackFriend = "GuideAttackFriend.mp3";

    public const string GuideDialogShow = "GuideDialogShow.mp3";

    public const string GuideSpineCG1 = "GuideSpineCG1.mp3";

    public const string GuideSpineCG2 = "GuideSpineCG2.mp3";

    /// <summary>
    /// HandbookChange and HandbookClose are in SmallList, but HandbookOpen is not.
    /// </summary>
    public const string HandbookChange = "HandbookChange.mp3";

    public const string HandbookClose = "HandbookClose.mp3";

    public const string HandbookOpen = "HandbookOpen.mp3";

    public const string InsetBoard = "InsetBoard.mp3";

    public const string Invite = "Invite.mp3";

    /// <summary>
    /// All six Island names are in SmallList, as is PlayToIsland; FlyToOtherIsland and the three
    /// NewIsland names are not.
    /// </summary>
    public const string IslandButtonHide = "IslandButtonHide.mp3";

    public const string IslandButtonShow = "IslandButtonShow.mp3";

    public const string IslandHide = "IslandHide.mp3";

    public const string IslandShow = "IslandShow.mp3";

    public const string IslandToPlay = "IslandToPlay.mp3";

    public const string IslandUp = "IslandUp.mp3";

    public const string LoginSpine = "LoginSpine.mp3";

    /// <summary>
    /// MapCollectFish is in SmallList but CollectFish is not. Of the MapGold names, MapGold and
    /// MapGoldGuide_levelUpgradeEnsure are left out, and no MapGuide name is listed.
    /// </summary>
    public const string MapCollectFish = "MapCollectFish.mp3";

    public const string MapGold = "MapGold.mp3";

    public const string MapGoldCollect = "MapGoldCollect.mp3";

    public const string MapGoldGuide_claim = "MapGoldGuide_claim.mp3";

    public const string MapGoldGuide_levelUpgrade = "MapGoldGuide_levelUpgrade.mp3";

    public const string MapGoldGuide_levelUpgradeEnsure = "MapGoldGuide_levelUpgradeEnsure.mp3";

    public const string MapGuide_collectFish = "MapGuide_collectFish.mp3";

    public const string MapGuide_fishValue = "MapGuide_fishValue.mp3";

    public const string MapGuide_goFishing = "MapGuide_goFishing.mp3";

    public const string MapGuide_petEntrance = "MapGuide_petEntrance.mp3";

    public const string MapGuide_welcome = "MapGuide_welcome.mp3";

    public const string MapShipLevelUp = "MapShipLevelUp.mp3";

    public const string MapView = "MapView.mp3";

    public const string Meau = "Meau.mp3";

    /// <summary>
    /// These three values end in .wav, the only ones in the class that do, so code that adds or
    /// strips an assumed .mp3 ending gets the wrong name for them; none of the three is in
    /// SmallList.
    /// </summary>
    public const string MiniShield_FlyInUI = "MiniShield_FlyInUI.wav";

    public const string MiniShield_Inset = "MiniShield_Inset.wav";

    public const string MiniShield_Island_Show = "MiniShield_Island_Show.wav";

    /// <summary>
    /// The NewGuide names form a separate set from the NoviceGuide names below; only NewGuide_14_2
    /// and NewGuide_ClickHere are in SmallList.
    /// </summary>
    public const string NewGuide_14_2 = "NewGuide_14_2.mp3";

    public const string NewGuide_21 = "NewGuide_21.mp3";

    public const string NewGuide_27 = "NewGuide_27.mp3";

    public const string NewGuide_33_1 = "NewGuide_33_1.mp3";

    public const string NewGuide_8 = "NewGuide_8.mp3";

    public const string NewGuide_ClickHere = "NewGuide_ClickHere.mp3";

    public const string NewGuide_Steal = "NewGuide_Steal.mp3";

    public const string NewGuide_Steal_36 = "NewGuide_Steal_36.mp3";

    public const string NewIslandBuildRoad = "NewIslandBuildRoad.mp3";

    public const string NewIslandSky = "NewIslandSky.mp3";

    public const string NewIslandUI = "NewIslandUI.mp3";

    public const string NewPet = "NewPet.mp3";

    /// <summary>
    /// The numbered names run in text order, not numeric order, so NoviceGuide_10 through
    /// NoviceGuide_19 sit before NoviceGuide_2, and NoviceGuide_34_1 before NoviceGuide_4. The
    /// order has no effect on any value. SmallList takes only NoviceGuide_4 to NoviceGuide_7,
    /// NoviceGuide_8_2 and the four NoviceGuide_34 names.
    /// </summary>
    public const string NoviceGuide_1 = "NoviceGuide_1.mp3";

    public const string NoviceGuide_10 = "NoviceGuide_10.mp3";

    public const string NoviceGuide_11 = "NoviceGuide_11.mp3";

    public const string NoviceGuide_12 = "NoviceGuide_12.mp3";

    public const string NoviceGuide_13 = "NoviceGuide_13.mp3";

    public const string NoviceGuide_14 = "NoviceGuide_14.mp3";

    public const string NoviceGuide_15 = "NoviceGuide_15.mp3";

    public const string NoviceGuide_16 = "NoviceGuide_16.mp3";

    public const string NoviceGuide_17 = "NoviceGuide_17.mp3";

    public const string NoviceGuide_18 = "NoviceGuide_18.mp3";

    public const string NoviceGuide_19 = "NoviceGuide_19.mp3";

    public const string NoviceGuide_2 = "NoviceGuide_2.mp3";

    public const string NoviceGuide_20 = "NoviceGuide_20.mp3";

    public const string NoviceGuide_21 = "NoviceGuide_21.mp3";

    public const string NoviceGuide_22 = "NoviceGuide_22.mp3";

    public const string NoviceGuide_23 = "NoviceGuide_23.mp3";

    public const string NoviceGuide_24 = "NoviceGuide_24.mp3";

    public const string NoviceGuide_25 = "NoviceGuide_25.mp3";

    public const string NoviceGuide_3 = "NoviceGuide_3.mp3";

    public const string NoviceGuide_34_1 = "NoviceGuide_34_1.mp3";

    public const string NoviceGuide_34_2 = "NoviceGuide_34_2.mp3";

    public const string NoviceGuide_34_3 = "NoviceGuide_34_3.mp3";

    public const string NoviceGuide_34_4 = "NoviceGuide_34_4.mp3";

    public const string NoviceGuide_4 = "NoviceGuide_4.mp3";

    public const string NoviceGuide_5 = "NoviceGuide_5.mp3";

    public const string NoviceGuide_6 = "NoviceGuide_6.mp3";

    public const string NoviceGuide_7 = "NoviceGuide_7.mp3";

    public const string NoviceGuide_8 = "NoviceGuide_8.mp3";

    public const string NoviceGuide_8_1 = "NoviceGuide_8_1.mp3";

    public const string NoviceGuide_8_2 = "NoviceGuide_8_2.mp3";

    public const string NoviceGuide_8_3 = "NoviceGuide_8_3.mp3";

    public const string NoviceGuide_9 = "NoviceGuide_9.mp3";

    /// <summary>
    /// olTime is not in SmallList while olTimeItem is. The same split holds for petDetailShowTime
    /// and petDetailHideTime, where only the hide name is listed.
    /// </summary>
    public const string olTime = "olTime.mp3";

    public const string olTimeItem = "olTimeItem.mp3";

    public const string OnlineAttacked = "OnlineAttacked.mp3";

    public const string OnlineDestoryed = "OnlineDestoryed.mp3";

    public const string OnlineStealed = "OnlineStealed.mp3";

    public const string OpenPetUI = "OpenPetUI.mp3";

    public const string PanelHide = "PanelHide.mp3";

    public const string PanelShow = "PanelShow.mp3";

    public const string PetCarry = "PetCarry.mp3";

    public const string petDetailHideTime = "petDetailHideTime.mp3";

    public const string petDetailShowTime = "petDetailShowTime.mp3";

    public const string PetEelBomb = "PetEelBomb.mp3";

    public const string PetEelSkill1 = "PetEelSkill1.mp3";

    public const string PetEelSkill2 = "PetEelSkill2.mp3";

    public const string petFeed = "petFeed.mp3";

    public const string PetGoldFishSkill = "PetGoldFishSkill.mp3";

    /// <summary>
    /// Of the fourteen PetGuide names, only PetGuide_ClickSure is in SmallList.
    /// </summary>
    public const string PetGuide_CashKingUnderOctopus = "PetGuide_CashKingUnderOctopus.mp3";

    public const string PetGuide_ClickPei = "PetGuide_ClickPei.mp3";

    public const string PetGuide_ClickPet = "PetGuide_ClickPet.mp3";

    public const string PetGuide_ClickSure = "PetGuide_ClickSure.mp3";

    public const string PetGuide_ClickWheelButton = "PetGuide_ClickWheelButton.mp3";

    public const string PetGuide_EnergyEnough4Octopus = "PetGuide_EnergyEnough4Octopus.mp3";

    public const string PetGuide_feed = "PetGuide_feed.mp3";

    public const string PetGuide_introMana = "PetGuide_introMana.mp3";

    public const string PetGuide_keepClickPet = "PetGuide_keepClickPet.mp3";

    public const string PetGuide_KeepClickWheel = "PetGuide_KeepClickWheel.mp3";

    public const string PetGuide_LevelUp = "PetGuide_LevelUp.mp3";

    public const string PetGuide_newPet = "PetGuide_newPet.mp3";

    public const string PetGuide_skillinfo = "PetGuide_skillinfo.mp3";

    public const string PetGuide_toUIPet = "PetGuide_toUIPet.mp3";

    public const string PetLvUp = "PetLvUp.mp3";

    /// <summary>
    /// PetMantaBreak and PetMantaMiss are in SmallList, and the two PetMantaMove names are not;
    /// PetSharkSkill is listed too.
    /// </summary>
    public const string PetMantaBreak = "PetMantaBreak.mp3";

    public const string PetMantaMiss = "PetMantaMiss.mp3";

    public const string PetMantaMove1 = "PetMantaMove1.mp3";

    public const string PetMantaMove2 = "PetMantaMove2.mp3";

    public const string PetOctopusSkill1 = "PetOctopusSkill1.mp3";

    public const string PetOctopusSkill2 = "PetOctopusSkill2.mp3";

    public const string PetSharkSkill = "PetSharkSkill.mp3";

    public const string PetStarFishAppear = "PetStarFishAppear.mp3";

    public const string PetStarFishHappy = "PetStarFishHappy.mp3";

    public const string PetStarFishRepair = "PetStarFishRepair.mp3";

    public const string PetTurtleSkill = "PetTurtleSkill.mp3";

    /// <summary>
    /// Each pet_ name is pet_ followed by two numbers joined by an underscore. The counts per first
    /// number are uneven: 1_1 to 1_4, for example, but 4_1 to 4_5. Only pet_1_3, pet_3_2, pet_3_3
    /// and pet_5_1 are in SmallList.
    /// </summary>
    public const string pet_1_1 = "pet_1_1.mp3";

    public const string pet_1_2 = "pet_1_2.mp3";

    public const string pet_1_3 = "pet_1_3.mp3";

    public const string pet_1_4 = "pet_1_4.mp3";

    public const string pet_2_1 = "pet_2_1.mp3";

    public const string pet_2_2 = "pet_2_2.mp3";

    public const string pet_2_3 = "pet_2_3.mp3";

    public const string pet_2_4 = "pet_2_4.mp3";

    public const string pet_3_1 = "pet_3_1.mp3";

    public const string pet_3_2 = "pet_3_2.mp3";

    public const string pet_3_3 = "pet_3_3.mp3";

    public const string pet_4_1 = "pet_4_1.mp3";

    public const string pet_4_2 = "pet_4_2.mp3";

    public const string pet_4_3 = "pet_4_3.mp3";

    public const string pet_4_4 = "pet_4_4.mp3";

    public const string pet_4_5 = "pet_4_5.mp3";

    public const string pet_5_1 = "pet_5_1.mp3";

    public const string pet_5_2 = "pet_5_2.mp3";

    public const string pet_5_3 = "pet_5_3.mp3";

    public const string pet_6_1 = "pet_6_1.mp3";

    public const string pet_6_2 = "pet_6_2.mp3";

    public const string pet_6_3 = "pet_6_3.mp3";

    public const string pet_6_4 = "pet_6_4.mp3";

    public const string pet_7_1 = "pet_7_1.mp3";

    public const string pet_7_2 = "pet_7_2.mp3";

    public const string pet_7_3 = "pet_7_3.mp3";

    public const string pic = "pic.mp3";

    public const string PieceGet = "PieceGet.mp3";

    public const string PlayToIsland = "PlayToIsland.mp3";

    public const string PremiumCash = "PremiumCash.mp3";

    public const string PremiumSpins = "PremiumSpins.mp3";

    public const string PuzzleFinish = "PuzzleFinish.mp3";

    public const string PuzzleUse = "PuzzleUse.mp3";

    /// <summary>
    /// RewardsBox_ShowReward is in SmallList; RewardsBox_OpenBox is not.
    /// </summary>
    public const string RewardsBox_OpenBox = "RewardsBox_OpenBox.mp3";

    public const string RewardsBox_ShowReward = "RewardsBox_ShowReward.mp3";

    public const string RoomChatGuide_BeginChat = "RoomChatGuide_BeginChat.mp3";

    public const string RoomChatGuide_ChangeRoom = "RoomChatGuide_ChangeRoom.mp3";

    public const string RoomChatGuide_ChaterList = "RoomChatGuide_ChaterList.mp3";

    public const string RoomChatGuide_Welcome = "RoomChatGuide_Welcome.mp3";

    public const string SendTili = "SendTili.mp3";

    /// <summary>
    /// Four of these are in SmallList, and ShiledGainFail is the one left out. Shiled and Shield
    /// are separate prefixes as written, so a prefix match on one misses the other.
    /// </summary>
    public const string ShieldBreakWhenAttackOthers = "ShieldBreakWhenAttackOthers.mp3";

    public const string ShieldFly = "ShieldFly.mp3";

    public const string ShieldToFrame = "ShieldToFrame.mp3";

    public const string ShiledGainFail = "ShiledGainFail.mp3";

    public const string ShiledGainSucces = "ShiledGainSucces.mp3";

    public const string ShopBuild = "ShopBuild.mp3";

    public const string ShowFucUnlockAni = "ShowFucUnlockAni.mp3";

    public const string SpinBarFill = "SpinBarFill.mp3";

    /// <summary>
    /// The SpinEnd names pair a number with a letter: 1a, 2b, 3a, 4b and 5b. A name built from the
    /// number with a fixed letter therefore matches only some of them. Only SpinEnd1a is in
    /// SmallList.
    /// </summary>
    public const string SpinEnd1a = "SpinEnd1a.mp3";

    public const string SpinEnd2b = "SpinEnd2b.mp3";

    public const string SpinEnd3a = "SpinEnd3a.mp3";

    public const string SpinEnd4b = "SpinEnd4b.mp3";

    public const string SpinEnd5b = "SpinEnd5b.mp3";

    public const string StarAppear = "StarAppear.mp3";

    public const string StarGain = "StarGain.mp3";

    public const string starUp = "starUp.mp3";

    /// <summary>
    /// StealCashBounce and StealIslandZoom are in SmallList; the two StealTrumpets names are not.
    /// </summary>
    public const string StealCashBounce = "StealCashBounce.mp3";

    public const string StealIslandZoom = "StealIslandZoom.mp3";

    public const string StealTrumpetsBroken = "StealTrumpetsBroken.mp3";

    public const string StealTrumpetsPositive = "StealTrumpetsPositive.mp3";

    public const string SummonBoss = "SummonBoss.mp3";

    /// <summary>
    /// The Superwheel_ and SuperWheel_ prefixes differ only in letter case, so a case-sensitive
    /// prefix match on one misses the other. The attack, money and tili sets each have hide, loop,
    /// rotateFinish, show_effect and show_word names, and none of the fifteen is in SmallList.
    /// </summary>
    public const string Superwheel_attack_hide = "Superwheel_attack_hide.mp3";

    public const string Superwheel_attack_loop = "Superwheel_attack_loop.mp3";

    public const string Superwheel_attack_rotateFinish = "Superwheel_attack_rotateFinish.mp3";

    public const string Superwheel_attack_show_effect = "Superwheel_attack_show_effect.mp3";

    public const string Superwheel_attack_show_word = "Superwheel_attack_show_word.mp3";

    public const string SuperWheel_FullEffect = "SuperWheel_FullEffect.mp3";

    /// <summary>
    /// Only SuperWheel_Guide_3 and SuperWheel_Guide_FillPower are in SmallList;
    /// SuperWheel_FullEffect and the other guide numbers are not.
    /// </summary>
    public const string SuperWheel_Guide_1 = "SuperWheel_Guide_1.mp3";

    public const string SuperWheel_Guide_2 = "SuperWheel_Guide_2.mp3";

    public const string SuperWheel_Guide_3 = "SuperWheel_Guide_3.mp3";

    public const string SuperWheel_Guide_4 = "SuperWheel_Guide_4.mp3";

    public const string SuperWheel_Guide_5 = "SuperWheel_Guide_5.mp3";

    public const string SuperWheel_Guide_FillPower = "SuperWheel_Guide_FillPower.mp3";

    public const string Superwheel_money_hide = "Superwheel_money_hide.mp3";

    public const string Superwheel_money_loop = "Superwheel_money_loop.mp3";

    public const string Superwheel_money_rotateFinish = "Superwheel_money_rotateFinish.mp3";

    public const string Superwheel_money_show_effect = "Superwheel_money_show_effect.mp3";

    public const string Superwheel_money_show_word = "Superwheel_money_show_word.mp3";

    /// <summary>
    /// Three of the four Superwheel_on names are in SmallList; Superwheel_on_normalwheelhide is
    /// left out.
    /// </summary>
    public const string Superwheel_on_normalwheelhide = "Superwheel_on_normalwheelhide.mp3";

    public const string Superwheel_on_normalwheelRotateFinish = "Superwheel_on_normalwheelRotateFinish.mp3";

    public const string Superwheel_on_normalwheelshow = "Superwheel_on_normalwheelshow.mp3";

    public const string Superwheel_on_showfinish = "Superwheel_on_showfinish.mp3";

    public const string Superwheel_tili_hide = "Superwheel_tili_hide.mp3";

    public const string Superwheel_tili_loop = "Superwheel_tili_loop.mp3";

    public const string Superwheel_tili_rotateFinish = "Superwheel_tili_rotateFinish.mp3";

    public const string Superwheel_tili_show_effect = "Superwheel_tili_show_effect.mp3";

    public const string Superwheel_tili_show_word = "Superwheel_tili_show_word.mp3";

    public const string TiliAugment = "TiliAugment.mp3";

    /// <summary>
    /// The TopMenu and TopPanel show and hide names are all in SmallList, like PanelShow and
    /// PanelHide.
    /// </summary>
    public const string TopMenuHide = "TopMenuHide.mp3";

    public const string TopMenuShow = "TopMenuShow.mp3";

    public const string TopPanelHide = "TopPanelHide.mp3";

    public const string TopPanelShow = "TopPanelShow.mp3";

    public const string Transition = "Transition.mp3";

    public const string UIClick = "UIClick.mp3";

    public const string UIClickOn = "UIClickOn.mp3";

    public const string UnderAttack = "UnderAttack.mp3";

    public const string UnderStole = "UnderStole.mp3";

    public const string UnionGuide_tips1 = "UnionGuide_tips1.mp3";

    public const string UnionGuide_tips2 = "UnionGuide_tips2.mp3";

    /// <summary>
    /// Every unionTask name except unionTask_tiao is in SmallList. The UnionGuide names above are
    /// not, and the two prefixes differ in letter case.
    /// </summary>
    public const string unionTask_foodFly = "unionTask_foodFly.mp3";

    public const string unionTask_gaizi = "unionTask_gaizi.mp3";

    public const string unionTask_Refresh = "unionTask_Refresh.mp3";

    public const string unionTask_tiao = "unionTask_tiao.mp3";

    public const string unionTask_topFly = "unionTask_topFly.mp3";

    /// <summary>
    /// UpgradeBuildDone1 to UpgradeBuildDone5 carry their number with no underscore, unlike most
    /// numbered names here. None of them is in SmallList, while UpgradeBuy is.
    /// </summary>
    public const string UpgradeBuildDone1 = "UpgradeBuildDone1.mp3";

    public const string UpgradeBuildDone2 = "UpgradeBuildDone2.mp3";

    public const string UpgradeBuildDone3 = "UpgradeBuildDone3.mp3";

    public const string UpgradeBuildDone4 = "UpgradeBuildDone4.mp3";

    public const string UpgradeBuildDone5 = "UpgradeBuildDone5.mp3";

    public const string UpgradeBuy = "UpgradeBuy.mp3";

    public const string WaterSplash = "WaterSplash.mp3";

    public const string WheelButtonPressFail = "WheelButtonPressFail.mp3";

    public const string WheelChange = "WheelChange.mp3";

    public const string WheelEnergyUse = "WheelEnergyUse.mp3";

    /// <summary>
    /// None of the seven WheelGold names is in SmallList.
    /// </summary>
    public const string WheelGoldExcellent = "WheelGoldExcellent.mp3";

    public const string WheelGoldGood = "WheelGoldGood.mp3";

    public const string WheelGoldGreat = "WheelGoldGreat.mp3";

    public const string WheelGoldLarge = "WheelGoldLarge.mp3";

    public const string WheelGoldMed = "WheelGoldMed.mp3";

    public const string WheelGoldNormal = "WheelGoldNormal.mp3";

    public const string WheelGoldSmall = "WheelGoldSmall.mp3";

    public const string WheelReward = "WheelReward.mp3";

    public const string WheelRewardShark = "WheelRewardShark.mp3";

    public const string WheelShow = "WheelShow.mp3";

    public const string WheelSpinEnd = "WheelSpinEnd.mp3";

    public const string WheelSpinLoop = "WheelSpinLoop.mp3";

    /// <summary>
    /// WheelStarEffect and WheelStarShow are in SmallList; WheelStarCoin and WheelStarx100 are not.
    /// </summary>
    public const string WheelStarCoin = "WheelStarCoin.mp3";

    public const string WheelStarEffect = "WheelStarEffect.mp3";

    public const string WheelStarShow = "WheelStarShow.mp3";

    public const string WheelStarx100 = "WheelStarx100.mp3";

    /// <summary>
    /// Of the four WheelWin names, only WheelWinShield is in SmallList.
    /// </summary>
    public const string WheelWinAttack = "WheelWinAttack.mp3";

    public const string WheelWinShield = "WheelWinShield.mp3";

    public const string WheelWinSpins = "WheelWinSpins.mp3";

    public const string WheelWinSteal = "WheelWinSteal.mp3";

    /// <summary>
    /// The Wheel_bet_ names put an underscore after Wheel, so a Wheel prefix match without it
    /// misses them. clickBet, money and star are in SmallList, while energyCost, finish and unlock
    /// are not.
    /// </summary>
    public const string Wheel_bet_guide_clickBet = "Wheel_bet_guide_clickBet.mp3";

    public const string Wheel_bet_guide_energyCost = "Wheel_bet_guide_energyCost.mp3";

    public const string Wheel_bet_guide_finish = "Wheel_bet_guide_finish.mp3";

    public const string Wheel_bet_guide_unlock = "Wheel_bet_guide_unlock.mp3";

    public const string Wheel_bet_money = "Wheel_bet_money.mp3";

    public const string Wheel_bet_star = "Wheel_bet_star.mp3";
}
