/*
 * Runs a pet screen built from one background panel that hosts a list view and a detail view. All
 * three are held in static fields, so static callers can open, close and query the screen. Show
 * starts a coroutine that loads pet data, moves the camera to the seabed and plays an enter
 * effect. It then creates the background prefab once, slides it up from an off-screen anchor and
 * opens the list view. Hide reverses these steps, closes both views and runs a one-shot callback.
 * MaskAll dims or restores the panel, and a stored record of the open view lets a later Show
 * reopen it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class UIPet : MonoBehaviour
{
  private const string CarryMask = "PET_CARRY_MASK";

  /// <summary>
  /// Off-screen anchor for the background slide: ShowPet snaps the panel here and tweens it to
  /// zero, and HideWithEffect tweens it back here.
  /// </summary>
  private static readonly Vector2 HideAnchorPos = new Vector2(0f, -300f);

  /// <summary>
  /// Static instances shared by every caller; once _uiBG exists, InitializeBG reuses it rather than
  /// loading the prefab again.
  /// </summary>
  private static UIPet _uiBG;
  private static UIPet1st _ui1st;
  private static UIPet2nd _ui2nd;
  private static GameAssetRequest _request;

  private Popup _popUp;

  public static bool active { get { return _uiBG != null && _uiBG.gameObject.activeInHierarchy; } }
  public static bool is2ndActive
  {
    get
    {
      if (_ui2nd == null)
        return false;
      return _ui2nd.active;
    }
  }
  public static bool is1stActive
  {
    get
    {
      if (_ui1st == null)
        return false;
      return _ui1st.active;
    }
  }
  /// <summary>
  /// Gives the detail view's id only while that view is active, otherwise 0.
  /// </summary>
  public static int showingID { get { return is2ndActive ? _ui2nd.id : 0; } }

  /// <summary>
  /// Awake runs during Instantiate and overwrites this with the camera's value, so InitializeBG
  /// copies the camera duration into the popup.
  /// </summary>
  static float UiTweenDuration = 0.8f;

  [SerializeField]
  Text heart;
  [SerializeField]
  Text fish;
  [SerializeField]
  GraphicRaycaster top;
  [SerializeField]
  Transform secondCloseTransForPetGuide;
  [SerializeField]
  Transform heartIcon;
  [SerializeField]
  GameObject[] hide42nd = new GameObject[0];

  /// <summary>
  /// Write-only switch that sets every object in hide42nd to the same active state: true with the
  /// list view, false while the detail view is open.
  /// </summary>
  private bool hideObjsActive
  {
    set
    {
      for (int i = 0, count = hide42nd.Length; i < count; i++)
        hide42nd[i].SetActive(value);
    }
  }

  /// <summary>
  /// maskStatus is the requested mask state, and dimApplied says whether colours are currently
  /// dimmed; the two can differ while the pet guide runs.
  /// </summary>
  private bool maskStatus;
  private bool dimApplied;
  private bool _hasChangedCarryStatus;
  public bool hasChangedCarryStatus { private get { return _hasChangedCarryStatus; } set { _hasChangedCarryStatus = value; } }

  void Awake()
  {
    _popUp = GetComponent<Popup>();
    EventCenter.AddListener("HeartChanged", OnHeartChanged);
    EventCenter.AddListener("FishChanged", OnFishChanged);
    EventCenter.AddListener("GameLocked", OnLockedChange);
    // Fills both counters at once, so the texts are set before any change event arrives.
    OnHeartChanged(null);
    OnFishChanged(null);
    UiTweenDuration = Global.camera.uiTweenDuration;
  }

  public void Set1st(UIPet1st ui1st)
  {
    _ui1st = ui1st;
    _ui1st.transform.SetParent(transform, false);
  }

  public void Set2nd(UIPet2nd ui2nd)
  {
    _ui2nd = ui2nd;
  }

  void OnHeartChanged(object args)
  {
    heart.text = Global.userData.Heart.ValueText;
  }

  void OnFishChanged(object args)
  {
    fish.text = Global.userData.Fish.ValueText;
    EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "pet", "notice", Pet.IsShowActPetRedPoint()));
  }

  void OnLockedChange(object obj)
  {
    // The GameLocked payload is cast to bool, and the top raycaster is enabled exactly when it is
    // true.
    top.enabled = (bool)obj;
  }

  /// <summary>
  /// -1 means nothing recorded, 0 means the list view was open, and a positive value is a pet ID.
  /// ShowPet reopens that pet's detail view only for values above 0, then resets the record to -1.
  /// </summary>
  static int jump2MapRecord = -1;
  public static void SetAutoOpen2nd(int petId)
  {
    jump2MapRecord = petId;
  }

  static System.Action _onHideCallback = null;
  public static void Show(System.Action onHideCallback = null)
  {
    // The callback is stored before the unlock check, so a Show that returns early still replaces
    // any earlier callback.
    _onHideCallback = onHideCallback;
    if (!FucUnlockMgr.Instance.IsActOpen("pet", false)) return;
    CoroutineProxy.Start(ShowPet());
  }

  static IEnumerator ShowPet()
  {
    // Starts a load only when none is running and no IDs are held.
    if (!Pet.isLoading && Pet.GetAllIDs().Count <= 0)
      Pet.LoadDatas();

    Global.locked = true;
    UIMainContext.Instance.SetActive(false, UIMainActiveChannel.Seabed);
    if (Global.camera.status == CameraStatus.Play)
      CoroutineProxy.Start(Global.camera.Play(CameraStatus.Seabed));
    var ie = CoroutineProxy.Start(EnterSeabedEffect.Instance.Show(false));
    // The enter effect keeps playing while this waits for loading and carrying to finish.
    while (Pet.isLoading || Pet.isCarring)
      yield return 0;

    // No pets after loading: wait for the effect and hide it, report via NetUtils.BadNetwork, and
    // return the camera if it is heading to or at the seabed. Then restore the main UI and unlock
    // input.
    if (Pet.GetAllIDs().Count <= 0)
    {
      yield return ie;
      CoroutineProxy.Start(EnterSeabedEffect.Instance.Hide());
      NetUtils.BadNetwork();
      if (Global.camera.status == CameraStatus.ToSeabed || Global.camera.status == CameraStatus.Seabed)
        yield return Global.camera.Play(CameraStatus.Play);
      UIMainContext.Instance.SetActive(true, UIMainActiveChannel.Seabed);
      Global.locked = false;
      yield break;
    }
    yield return Pet.LoadModelPrefabs();

    yield return InitializeBG();

    RectTransform tranBG = _uiBG.transform as RectTransform;
    // Places the panel off-screen before the effect finishes, so it can slide in from there.
    tranBG.anchoredPosition = HideAnchorPos;

    yield return ie;
    CoroutineProxy.Start(EnterSeabedEffect.Instance.Hide());

    yield return new WaitForSeconds(Global.camera.uiTweenDelay);
    tranBG.DOAnchorPos(Vector2.zero, UiTweenDuration);
    CoroutineProxy.Start(UIPet1st.Show(_uiBG));
    _uiBG.hideObjsActive = true;
    yield return _uiBG._popUp.Show();

    // Registers a back entry whose close action runs OnHide.
    var backInfo = new BackInfo(_uiBG.name);
    backInfo.close = OnHide;
    EventCenter.Invoke("WindowChange", backInfo);

    if (GuideMgr.Instance.IsGuideingById(GuideID.Pet))
      GuideMgr.Instance.InvokeEvent(GuideEvent.UIPetShow);

    // The scene camera stays disabled while the panel is open; HideWithEffect turns it back on.
    Global.camera.cameraEnabled = false;
    Global.locked = false;
    if (jump2MapRecord > 0)
      _uiBG.Show2nd(jump2MapRecord);
    CleanJump2MapStatus();
  }

  static void OnHide()
  {
    Hide();
  }

  #region 背景
  static IEnumerator InitializeBG()
  {
    if (_uiBG != null)
    {
      // Reuses the existing panel and calls PreventDestroy on its popup instead of loading again.
      _uiBG._popUp.PreventDestroy();
      yield break;
    }

    _request = GameAssets.LoadAsync<GameObject>("Pet/UI_PetBG");
    yield return _request;

    _uiBG = (Instantiate(_request.asset as GameObject) as GameObject).GetComponent<UIPet>();
    // Popup show and hide take as long as the panel slide.
    _uiBG._popUp.showDuration = _uiBG._popUp.hideDuration = UiTweenDuration;
  }
  void OnDestroy()
  {
    _request.Unload();

    if (_ui2nd != null)
      Destroy(_ui2nd.gameObject);
    EventCenter.RemoveListener("HeartChanged", OnHeartChanged);
    EventCenter.RemoveListener("FishChanged", OnFishChanged);
    EventCenter.RemoveListener("GameLocked", OnLockedChange);
  }
  #endregion

  public static void Hide(bool hideAndToMap = false)
  {
    CoroutineProxy.Start(HideWithEffect(hideAndToMap));
  }

  /// <summary>
  /// With hideAndToMap set, the camera move, sound, effect and delay are skipped, and the popup
  /// hide starts without being awaited.
  /// </summary>
  static IEnumerator HideWithEffect(bool hideAndToMap)
  {
    if (_uiBG == null)
      yield break;

    Global.camera.cameraEnabled = true;
    Coroutine ie = null;

    GuideMgr.Instance.RemoveEvent(GuideEvent.UIPetShow);

    if (!hideAndToMap)
    {
      Global.locked = true;
      AudioPlayer.Play("OpenPetUI.mp3");
      if (Global.camera.status == CameraStatus.Seabed)
        ie = CoroutineProxy.Start(Global.camera.Play(CameraStatus.Play));
      CoroutineProxy.Start(EnterSeabedEffect.Instance.Show(true));

      // Waits 1 second when the camera is in Map status, otherwise the camera's uiHideDelay.
      yield return new WaitForSeconds(Global.camera.status == CameraStatus.Map ? 1f : Global.camera.uiHideDelay);
      RectTransform tranBG = _uiBG.transform as RectTransform;
      tranBG.DOAnchorPos(HideAnchorPos, UiTweenDuration).SetEase(Ease.InSine);
      yield return _uiBG._popUp.Hide();
      Global.locked = false;
    }
    else
      CoroutineProxy.Start(_uiBG._popUp.Hide());

    if (_ui2nd != null)
      _ui2nd.Hide();
    if (_ui1st != null)
      _ui1st.Hide();
    PetCameraController.Instance.ResetCameraState();

    var backInfo = new BackInfo(_uiBG.name);
    EventCenter.Invoke("CloseWindow", backInfo);

    // Sends RequestStatusChange(false) only when the carry status changed during this visit, then
    // clears the flag.
    if (_uiBG.hasChangedCarryStatus)
    {
      Pet.RequestStatusChange(false);
      _uiBG.hasChangedCarryStatus = false;
    }
    // Waits for the camera to return before the main UI comes back.
    if (null != ie)
      yield return ie;
    UIMainContext.Instance.SetActive(true, UIMainActiveChannel.Seabed);
    // The callback is cleared after it runs, so it fires at most once per Show.
    if (null != _onHideCallback)
    {
      _onHideCallback();
      _onHideCallback = null;
    }
  }

  public void OnBtnBackClick()
  {
    // From the detail view, back returns to the list view; presses are ignored while the detail
    // view is still hiding.
    if (is2ndActive)
    {
      if (UIPet2nd.isHiding)
        return;
      StartCoroutine(UIPet1st.Show(this));
      _ui2nd.Hide();
      hideObjsActive = true;
    }
    else
    {
      // The notice flag is true only when the red point applies and no pet can level up.
      EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "pet", "notice", Pet.IsShowActPetRedPoint() && !Pet.PetCanLevelUp()));
      Hide();
    }
  }

  public void Show2nd(int id)
  {
    _ui1st.Hide();
    // The detail coroutine runs on _uiBG and starts from the heart icon's world position.
    _uiBG.StartCoroutine(UIPet2nd.Show(this, heartIcon.position, id));
    hideObjsActive = false;
  }

  public void OnBuyFishClick()
  {
    // Hides the pet render and the carry effect while the quick-buy flow is open; Wait4ShowPet
    // brings them back.
    PetCameraController.Instance.HideDraw(false);
    StartCoroutine(Wait4ShowPet());
    EventCenter.Invoke("PetCarryEffect", false);
    QuickBuyProp.Buy("fish", "pet", string.Empty);
  }

  public void OnBuyHeartClick()
  {
    PetCameraController.Instance.HideDraw(false);
    StartCoroutine(Wait4ShowPet());
    EventCenter.Invoke("PetCarryEffect", false);
    QuickBuyProp.Buy("heart", "pet", string.Empty);
  }

  /// <summary>
  /// Waits 0.5 s, then at least one frame, then until needWait4ShowPet is false. It redraws the
  /// detail pet only if that view is still active and the pet is owned, and always re-enables the
  /// carry effect.
  /// </summary>
  public IEnumerator Wait4ShowPet()
  {
    yield return new WaitForSeconds(0.5f);

    do
      yield return null;
    while (needWait4ShowPet);

    if (is2ndActive && Pet.OwnPet(_ui2nd.id))
    {
      PetCameraController.Instance.DrawPet(_ui2nd.id);
      EventCenter.Invoke("PetRawImg", Utils.Hash("id", _ui2nd.id, "show", true));
    }

    EventCenter.Invoke("PetCarryEffect", true);
  }

  /// <summary>
  /// True while any of these locks, masks, popups or trade states is active.
  /// </summary>
  bool needWait4ShowPet
  {
    get
    {
      return Global.locked || Global.maskActive || QuickBuyProp.Active ||
        UIfriendsGetReward.active || UIfriendsInviteAll.active || UIFriendsInviteList.active || UIFriendsTencent.active
        || UIAssistant.visible || UIVIP.visible || PayController.IsAutoTrading || UIShop.active || TradeController.IsPlayingTradeEffect;
    }
  }

  public static bool isMasking
  {
    get
    {
      if (_uiBG == null)
        return false;
      return _uiBG.maskStatus;
    }
  }
  public void MaskAll(bool isShow)
  {
    // The state is recorded before the guide check, so while the pet guide runs, the mask flag
    // changes but nothing on screen is dimmed. Colours are only scaled when their dimmed state
    // differs from the mask flag, so a later undim never brightens colours that were never dimmed.
    if (maskStatus == isShow || _ui1st == null)
      return;
    maskStatus = isShow;
    if (GuideMgr.Instance.IsGuideingById(GuideID.Pet))
      return;
    _ui1st.tipActive = maskStatus;
    // hide42nd must hold at least one element; its first object is visible only while unmasked.
    hide42nd[0].SetActive(!isShow);

    if (dimApplied != maskStatus)
    {
      MaskObjects(transform);
      MaskObjects(_ui1st.transform);
      dimApplied = maskStatus;
    }

    // The mask registers its own back entry, so a back action first clears the mask through
    // OnAndroidBack2HideMask.
    var backInfo = new BackInfo(CarryMask);
    if (isShow)
    {
      backInfo.close = OnAndroidBack2HideMask;
      EventCenter.Invoke("WindowChange", backInfo);
    }
    else
      EventCenter.Invoke("CloseWindow", backInfo);

    // The top raycaster is disabled while masked.
    top.enabled = !maskStatus;
    // Unmasking lights each card's raw image and scales the sockets back; masking makes each
    // card's image jump instead.
    if (!maskStatus)
    {
      UIPetCard[] childs = _ui1st.GetComponentsInChildren<UIPetCard>();
      foreach (UIPetCard card in childs)
        card.LightRawImg();
      _ui1st.ScaleBackAllSockets();
    }
    else
    {
      UIPetCard[] childs = _ui1st.GetComponentsInChildren<UIPetCard>();
      foreach (UIPetCard card in childs)
        card.JumpRawImg();
    }
  }

  void OnAndroidBack2HideMask()
  {
    MaskAll(false);
  }

  void MaskObjects(Transform trans)
  {
    foreach (Graphic g in trans.GetComponentsInChildren<Graphic>())
    {
      // Graphics and shadows whose names end in "_" keep their colours.
      if (g.name.EndsWith("_"))
        continue;
      Color c = g.color;
      // Dimming multiplies RGB by 0.2 and undimming by 5, so one round trip restores the colour,
      // e.g. 0.6 becomes 0.12 and then 0.6 again. This holds only if every dim is matched by one
      // undim; the dimmed-state check in MaskAll keeps them paired. Alpha is forced to 1 either way.
      c *= maskStatus ? 0.2f : 5;
      c.a = 1;
      g.color = c;
    }
    foreach (var shadow in trans.GetComponentsInChildren<Shadow>())
    {
      if (shadow.name.EndsWith("_"))
        continue;
      Color c = shadow.effectColor;
      c *= maskStatus ? 0.2f : 5;
      c.a = 1;
      shadow.effectColor = c;
    }
  }

  public void OnBGClick()
  {
    // A background click clears the mask, except while the pet guide runs.
    if (isMasking && !GuideMgr.Instance.IsGuideingById(GuideID.Pet))
      MaskAll(false);
  }

  public static UIPetCard FindPetCard(int id)
  {
    if (_ui1st == null)
      return null;
    return _ui1st.FindCard(id);
  }

  public static Transform GetTransForPetGuide(PetGuideTrans trans)
  {
    // Returns null when the owning view is not set or the value matches no case.
    switch (trans)
    {
      case PetGuideTrans.carryArea:
        return (_ui1st == null ? null : _ui1st.Get1stSocket());
      case PetGuideTrans.levelUp:
        return (_ui2nd == null ? null : _ui2nd.levelUpTransForPetGuide);
      case PetGuideTrans.energy:
        return (_ui2nd == null ? null : _ui2nd.energyTransForPetGuide);
      case PetGuideTrans.firstClose:
        return (_ui2nd == null ? null : _ui2nd.firstCloseTransForPetGuide);
      case PetGuideTrans.secondClose:
        return (_uiBG == null ? null : _uiBG.secondCloseTransForPetGuide);
    }
    return null;
  }

  /// <summary>
  /// 记录跳转离开时的界面
  /// </summary>
  public static void RecordJump2Map()
  {
    // The detail check runs second, so its pet ID wins when both views report active.
    if (_ui1st != null && _ui1st.active)
      jump2MapRecord = 0;
    if (_ui2nd != null && _ui2nd.active)
      jump2MapRecord = _ui2nd.id;
  }
  /// <summary>
  /// 出来后清除上一次存储的宠物界面跳转记录
  /// </summary>
  public static void CleanJump2MapStatus()
  {
    jump2MapRecord = -1;
  }
  static void OpenFromMap(object obj)
  {
    // Calls Show with no callback, which clears any stored hide callback.
    Show();
  }
}
