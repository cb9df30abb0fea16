using UnityEngine;

/// <summary>
/// Explicit 0 at the start, then 0 to 14 in declared order.
/// </summary>
public enum GuideEvent
{
    WheelRotating = 0,              //!< wheel is rotating
    WheelPlaying,                   //!< 摇到中间 开始计时
    BuildActive,                    //!< build active
    BuildActiveComplete,            //!< build active finish
    AttackTabChanged,               //!< 切换攻击颜色 tab changed
    AttackTabChanging,              //!< 攻击颜色 tab changing
    AttackSelectShow,               //!< the show of attack select
    AttackSelectHide,               //!< the hide of attack select
    SkipGuide,                      //!< skip the guide
    AttackInvite,                   //!< 攻击邀请
    MainTaskRewadFinish,            //!< 新手主线任务引导完成
    MainMenuShow,                   //!< 左下角菜单按钮显示了
    UINewPetShow,                   //!< 新手教学：宠物显示
    UISkillSelectorShow,            //!< 新手教学：技能选择面板显示
    UIPetShow,                      //!< 新手教学：宠物显示了
};
