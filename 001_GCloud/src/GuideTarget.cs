/*
 * Describes how a tutorial step points at a UI object and which steps two guides run: GuideTarget
 * holds the object's transform together with a scale, a screen offset and a mask lookup mode,
 * while GuideTargetkey supplies the string keys used to bind targets dynamically.
 * HandBookBeforeGuide and HandbookGuide subclass GuideBase and define their steps as coroutines.
 * HandBookBeforeGuide shows dialog list 85 and then runs the base steps. HandbookGuide yields only
 * WaitForWheelPlayFinish.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using XLua;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手引导点击目标配置
/// </summary>
public class GuideTarget {
    /// <summary>
    /// 动态引导对象
    /// </summary>
    public Transform transform;

    /// <summary>
    /// Set by an `as` cast in both constructors, so it is null whenever the given transform is not
    /// a RectTransform; callers must check it before use.
    /// </summary>
    public RectTransform rectTransform;
    /// <summary>
    /// 缩放，重置引导界面点击对象缩放到1,1继续引导时设置原有缩放值
    /// </summary>
    public Vector2 scale = Vector2.one;

    /// <summary>
    /// Neither constructor assigns this, so it stays null unless code outside these constructors
    /// sets it.
    /// </summary>
    public Canvas canvas;
    //偏移0,0时在父节点中心
    /// <summary>
    /// 屏幕坐标偏移
    /// </summary>
    public Vector2 screenOffset;
    /// <summary>
    /// 遮罩Image类型，True查找Text，False查找ImageName
    /// </summary>
    public bool maskImageType = true;

    /// <summary>
    /// Leaves screenOffset at zero, which the field comment places at the parent's center, and
    /// keeps maskImageType at its default of true (look up Text).
    /// </summary>
    public GuideTarget(Transform transform, Vector2 scale) {
        this.transform = transform;
        this.rectTransform = transform as RectTransform;
        this.scale = scale;
    }



    /// <summary>
    /// The imageType default of true matches the field initializer, so omitting it gives the same
    /// mask lookup as the two-argument constructor.
    /// </summary>
    public GuideTarget(Transform transform, Vector2 scale, Vector2 offset, bool imageType = true) {
        this.transform = transform;
        this.rectTransform = transform as RectTransform;

        this.scale = scale;
        this.screenOffset = offset;
        this.maskImageType = imageType;
    }
}
/// <summary>
/// 动态绑定key锁
/// </summary>
public class GuideTargetkey {
    public const string Wheel = "Wheel";
    public const string BuildButton = "BuildButton";
    public const string BuyBuilding = "BuyBuilding";
    public const string BuyBuildBg = "BuyBuildBg";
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
    public const string TaskButton = "TaskButton";  //任务中心
    public const string MainTaskRewardBtn = "MainTaskRewardBtn";
    public const string TaskCenterCloseBtn = "TaskCenterCloseBtn";
    public const string MainTaskInfo = "MainTaskInfo";
    public const string MainMenuBtn = "MainMenuBtn";
    public const string MainMenuFriendBtn = "MainMenuFriendBtn";
    public const string SendEnergyBtn = "SendEnergyBtn";
    public const string SendEnergyWiget = "SendEnergyWiget";
    public const string ActivityUnlockBtn = "ActivityUnlockBtn";
    public const string Money = "Money";
    public const string HandbookRole = "HandbookRole";
    public const string HandbookStory = "HandbookStory";
    public const string SelectSharkSkill = "SelectSharkSkill";

    //宠物部分
    public const string PetButton = "PetButton";    //宠物按钮
    public const string PetCarryArea = "PetCarryArea";
    public const string PetClickPet = "PetClickPet";
    public const string PetCard = "PetCard";
    public const string PetEngery = "PetEngery";
    public const string PetEngeryBtn = "PetEngeryBtn";
    public const string PetLeveUp = "PetLeveUp";
    public const string PetFirstClose = "PetFirstClose";
    public const string UnionButton = "UnionButton";
    public const string WheelButtonTarget = "WheelButtonTarget";
    public const string UIInformConfirmButton = "UIInformConfirmButton";
    public const string HandbookReward = "HandbookReward";
    public const string PetSecondClose = "PetSecondClose";
    public const string PetOctopus = "PetOctopus";
    public const string HandbookEntranceInBuild = "HandbookEntranceInBuild";
    /// <summary>
    /// Lookups use the string value, which is "RoomChatChat", not the member name RoomChatBtn.
    /// </summary>
    public const string RoomChatBtn = "RoomChatChat";
    public const string RoomChatList = "RoomChatList";
    public const string RoomChatChange = "RoomChatChange";
    public const string RoomChatAll = "RoomChatAll";
}
public class HandBookBeforeGuide : GuideBase {
    public HandBookBeforeGuide() : base(GuideID.HandBookBefore) {
    }
    /// <summary>
    /// 添加实功能引导步骤
    /// </summary>
    protected override IEnumerator MainGuide() {

        // The dialog list is yielded first, so the base guide steps start only after it completes.
        yield return ShowDialogList(85);
        yield return base.MainGuide();
    }
}
public class HandbookGuide : GuideBase {
    public HandbookGuide() : base(GuideID.HandBook) {
    }
    /// <summary>
    /// 添加实功能引导步骤
    /// </summary>
    protected override IEnumerator MainGuide() {
        // base.MainGuide is never called here, so the inherited steps do not run for this guide.
        yield return WaitForWheelPlayFinish();
    }
}
