/*
 * Unity coroutines that walk the player through the pet feature one step at a time. Pet 4 is
 * granted, and the player is led to spin the wheel. NotifyWheelPlay is called from outside to
 * report the spin result in the static wheelRequestResult. Only a "steal" result goes on to the
 * skill-select, steal and pet-panel steps, which end in feeding, level-up and closing the panels.
 * Global.locked is set true around several waits and lookups and cleared after each one. The
 * feeding step waits on the public static feedingFinished flag.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 章鱼哥教学
/// </summary>
public class PetGuide : GuideBase
{

  /// <summary>
  /// Passes GuideID.Pet to the base, the same id isGuiding uses to ask GuideMgr whether this guide
  /// is running.
  /// </summary>
  public PetGuide() : base(GuideID.Pet) { }

  //神秘礼物请求处理结果
  private enum WheelRequestResult
  {
    None = 0,
    Success = 1,
    Fail = 2,
    Wrong = 3
  }

  /// <summary>
  /// Stays None until NotifyWheelPlay writes it; GuideNewPetNew polls it after the wheel finishes.
  /// </summary>
  private static WheelRequestResult wheelRequestResult = WheelRequestResult.None;
  //记录UI进场遮罩/手指特效是否显示
  public static bool uiEnterEffectShow = false;
  //喂食引导是否完成
  public static bool feedingFinished = false;

  //升级引导是否完成
  public static bool levelUpFinished = false;

  // True while this guide runs.
  public static bool isGuiding { get { return GuideMgr.Instance.IsGuideingById(GuideID.Pet); } }

  protected override IEnumerator MainGuide()
  {
    yield return Gudie();
  }

  IEnumerator Gudie()
  {
    yield return WaitForCanAtiveGuide();
    yield return GuideNewPetNew();
  }

  IEnumerator GuideNewPetNew()
  {
    // The loop polls every frame until the new-pet UI event is set, so this flag makes GainPet(4)
    // run once, not once per frame.
    bool gainPet = true;
    while (!GuideMgr.Instance.GetEventValue(GuideEvent.UINewPetShow))
    {
      if (gainPet)
      {
        Pet.GainPet(4);
        gainPet = false;
      }
      yield return null;
    }
    yield return WaitForGuideEvent(GuideEvent.UINewPetShow);
    yield return ShowFinger("Wheel", "WheelButtonTarget", "PetGuide_KeepClickWheel.mp3");
    yield return WaitForWheelPlayFinish();
    while (wheelRequestResult == WheelRequestResult.None)
    {
      yield return 0;
    }
    // Fail has no case, so the coroutine just ends without calling Exit; Wrong exits; only Success
    // continues.
    switch (wheelRequestResult)
    {
      case WheelRequestResult.Wrong:
        Exit();
        break;
      case WheelRequestResult.Success:
        // Stays locked until the camera reaches Steal, then unlocks before the skill-selector
        // step.
        Global.locked = true;
        yield return WaitForCameraStatus(CameraStatus.Steal);
        Global.locked = false;
        yield return UseOctopusNew();
        break;
    }
  }

  IEnumerator UseOctopusNew()
  {
    Global.locked = true;
    yield return WaitForGuideEventTrue(GuideEvent.UISkillSelectorShow);
    yield return WaitForTime(0.5f);
    Global.locked = false;
    // Option 4 is the skill the finger points at; if the selector has no such option, the guide
    // exits.
    Transform shark = UISkillSelector.GetOptionByID(4);
    if (shark == null)
    {
      Exit();
    }
    else
    {
      // The finger targets the option's first child, with the highlight scaled by 1.2.
      shark = shark.GetChild(0);
      GuideMgr.Instance.SetTarget("SelectSharkSkill", shark, 1.2f * Vector2.one);
      yield return ShowFingerWithMask("SelectSharkSkill", null, 30);
      PlayAudio("PetGuide_CashKingUnderOctopus.mp3");
      yield return WaitForStealStatus(StealStatus.Stole);
      yield return WaitForFingerTargetRegister("ConfirmButton");
      yield return WaitForTime(0.3f);
      PlayAudio("NewGuide_14_2.mp3");
      yield return WaitForCameraStatus(CameraStatus.ToPlay);
      yield return GuideCheckPetNew();
    }
  }

  IEnumerator GuideCheckPetNew()
  {
    // The wheel button stays disabled from here on while the pet panel is guided.
    GuideMgr.Instance.WheelButtonEnabled = false;
    Global.locked = true;
    yield return WaitForCameraStatus(CameraStatus.Play);
    Global.locked = false;
    yield return CheckPetNew(4);
  }

  /// <summary>
  /// The id is passed on to the carry and secondary-panel steps, though CarryPetRect and
  /// Wait4CarryNew use pet 4 directly.
  /// </summary>
  IEnumerator CheckPetNew(int id)
  {
    Global.locked = true;
    var btn = ActivityCenter.mInstance.GetActButton("pet");
    Global.locked = false;
    GuideMgr.Instance.SetTarget("PetButton", btn, new Vector2(1.5f, 1f), Vector3.zero);
    yield return ShowFingerWithMask("PetButton", null, 31);
    yield return WaitForGuideEvent(GuideEvent.UIPetShow);
    yield return Guide2CarryNew(id);
    yield return GuideToSecondaryPanelNew(id);
  }

  IEnumerator Guide2CarryNew(int id)
  {
    while (!UIPet.is1stActive)
    {
      yield return null;
    }
    var rect = UIPet.GetTransForPetGuide(PetGuideTrans.carryArea) as RectTransform;
    // This yield break ends only this step; CheckPetNew still goes on to GuideToSecondaryPanelNew.
    if (rect == null)
      yield break;
    yield return Wait4ClickSocketNew(rect);
    rect = UIPet.FindPetCard(id).transform as RectTransform;
    yield return Wait4CarryNew(rect);
    rect = CarryPetRect();
    yield return new WaitForSeconds(.7f);
    GuideMgr.Instance.SetTarget("PetClickPet", rect, Vector2.one, Vector3.zero, false);
    yield return ShowFingerWithMask("PetClickPet", "PetGuide_keepClickPet.mp3");
  }

  IEnumerator Wait4CarryNew(RectTransform rect)
  {
    GuideMgr.Instance.SetTarget("PetClickPet", rect, Vector2.one, Vector3.zero, false);
    yield return ShowFingerWithMask("PetClickPet", "PetGuide_ClickPet.mp3");
    var data = Pet.GetData(4);
    // Polls pet 4's own data each frame, whatever card rect was shown, until its status becomes
    // Locked.
    while (data.status != PetStatus.Locked)
    {
      yield return 0;
    }
  }

  IEnumerator Wait4ClickSocketNew(RectTransform rect)
  {
    GuideMgr.Instance.SetTarget("PetCarryArea", rect, Vector2.one, Vector3.zero, false);
    yield return ShowDialogListOnMask(new int[] { 32 });
    yield return ShowFingerWithMask("PetCarryArea", "PetGuide_ClickPei.mp3");
  }

  public IEnumerator GuideToSecondaryPanelNew(int id)
  {
    while (!UIPet.is2ndActive)
    {
      yield return 0;
    }
    yield return GuidePetInfoNew(id);
  }

  IEnumerator GuidePetInfoNew(int id)
  {
    Transform feedTrans = null;
    Transform levelUpTrans = null;
    feedTrans = UIPet.GetTransForPetGuide(PetGuideTrans.energy);
    // First targets the "btnFeed" sibling of the energy transform; after feeding, the same
    // variable is reused for the level-up button.
    levelUpTrans = UIPet.GetTransForPetGuide(PetGuideTrans.energy).parent.FindChild("btnFeed");
    GuideMgr.Instance.SetTarget("PetEngery", feedTrans, 1.2f * Vector2.one);
    GuideMgr.Instance.SetTarget("PetEngeryBtn", levelUpTrans, 2f * Vector2.one);
    yield return ShowFinger("PetEngeryBtn", "PetEngery", "PetGuide_feed.mp3", 33);
    Global.locked = true;
    // Input stays locked until feedingFinished turns true.
    while (!feedingFinished)
    {
      yield return 0;
    }
    Global.locked = false;
    levelUpTrans = UIPet.GetTransForPetGuide(PetGuideTrans.levelUp);
    GuideMgr.Instance.SetTarget("PetLeveUp", levelUpTrans, 1.2f * Vector2.one);
    yield return ShowFingerWithMask("PetLeveUp", "PetGuide_LevelUp.mp3", 34);
    yield return WaitForTime(0.2f);
    Transform closeTrans = null;
    closeTrans = UIPet.GetTransForPetGuide(PetGuideTrans.firstClose);
    GuideMgr.Instance.SetTarget("PetFirstClose", closeTrans, 2f * Vector2.one);
    yield return ShowFingerWithMask("PetFirstClose", string.Empty);
    yield return WaitForTime(0.5f);
    closeTrans = UIPet.GetTransForPetGuide(PetGuideTrans.secondClose);
    GuideMgr.Instance.SetTarget("PetSecondClose", closeTrans);
    // Not awaited: the finger is shown and the next line at once starts waiting for the first left
    // mouse or touch press, which hides it.
    ShowFingerOutMaskSyn("PetSecondClose", string.Empty);
    yield return CloseComponentsWhenTouch();
    // The same event ForceFinishGuide raises, so listeners see one finish signal either way.
    EventCenter.Invoke("PetGuideFinish", null);
    DailyTaskModule.RecordMainMission("unLock", 1, "pet");
  }

  IEnumerator CloseComponentsWhenTouch()
  {
    while (!Input.GetMouseButtonDown(0))
    {
      yield return 0;
    }
    HideFinger();
  }

  /// <summary>
  /// A nonzero code gives Fail whatever rewardType is. Code 0 with "steal" gives Success, and code
  /// 0 with any other type (e.g. "coin") gives Wrong.
  /// </summary>
  public static void NotifyWheelPlay(int code, string rewardType)
  {
    if (code != 0)
    {
      wheelRequestResult = WheelRequestResult.Fail;
    }
    else if (rewardType != "steal")
    {
      wheelRequestResult = WheelRequestResult.Wrong;
    }
    else
    {
      wheelRequestResult = WheelRequestResult.Success;
    }
  }

  private void StopAudio()
  {
    GuideAudioPlayer.Instance.StopAudio();
  }

  /// <summary>
  /// 获取携带宠物卡片所在rect
  /// </summary>
  /// <returns></returns>
  private RectTransform CarryPetRect()
  {
    return UIPet.FindPetCard(4).transform as RectTransform;
  }

  // 跳过所有步骤
  public void ForceFinishGuide()
  {
    // Only raises the finish event; it does not stop the running coroutines or set any of the
    // static flags.
    EventCenter.Invoke("PetGuideFinish", null);
  }
}
