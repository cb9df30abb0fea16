/*
 * Drives a staged tutorial for new players as a single MonoBehaviour instance. The static
 * Initialize loads and instantiates the guide prefab when the guide step or island calls for it,
 * and Start waits for the "GameStart" event before subscribing to the other game events. The Guide
 * coroutine reads the guide step and runs the matching stage coroutine. Each stage polls flags
 * that other code sets through the static InvokeEvent, shows texts, masks and click or swipe
 * hints, plays voice clips and reports sub-steps through GuideServer.StepChanged. Update
 * separately keeps the click and swipe hints in step with camera, energy and build state, and
 * Reset restores the shared static state when the instance is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Lean;
using UnityEngine;
using Random = UnityEngine.Random;

public class NewbieGuide : MonoBehaviour
{

    /// <summary>
    /// Static input switches that stay alive across instances. Stages turn them off to restrict
    /// input, and Reset and SkipGuide turn the first three back on.
    /// </summary>
    public static bool clickAndSwipeEnabled = true;
    public static bool wheelButtonEnabled = true;
    public static bool buildButtonEnabled = true;
    public static bool skipGuideEnabled = false;

    /// <summary>
    /// Hint targets keyed by name, such as "Wheel", "BuildButton" or "ConfirmButton", registered by
    /// other code through SetClickTarget and SetMaskTarget. Stages index some keys directly, which
    /// throws KeyNotFoundException if the key is absent, so several stages first wait on
    /// ContainsKey.
    /// </summary>
    public static Dictionary<string, GuideClickTarget> clickTargets = new Dictionary<string, GuideClickTarget>();
    public static Dictionary<string, GuideMaskTarget> maskTargets = new Dictionary<string, GuideMaskTarget>();

    public const float wheelAnimationPauseTime = 1f;
    private static float fadeDuration = 0.5f;

    /// 购买建筑提示后是否显示返回建造界面的提示
    private bool isShowClickGoBackBuild = false;

    /// <summary>
    /// Set by Initialize and cleared by Reset. InitMapView, Initialize and InvokeEvent act on it
    /// only according to whether it is null.
    /// </summary>
    private static NewbieGuide mInstance;

    public Canvas canvas;
    public GuideMask mask;
    public GuideText texts;
    public GuideClick click;
    public GuideSwipe swipe;

    public WheelMask wheelMask;
    public GuideMask topMask;
    public RectTransform maskNormalTop; // 盖子后的遮罩顶层

    /// <summary>
    /// Handle of the running Guide coroutine. It is null before a guide starts and after Guide
    /// finishes, and SkipGuide restarts the guide only while it is non-null.
    /// </summary>
    public Coroutine guideCoroutine;
    private Coroutine revengeClickCoroutine;

    /// <summary>
    /// These flags are written only by InvokeEventInternal. Stage coroutines poll them once per
    /// frame.
    /// </summary>
    private bool wheelRotating;
    private bool buildActive;
    private bool buildTweening;
    private bool attackSelectActive;
    private bool attackTabChanging;
    private bool attackInvite;

    /// <summary>
    /// Stays -1 until an AttackTabChanged event reports a tab. GuideRevengeClick and
    /// GuideAttackFriends treat a negative value as "no tab chosen yet".
    /// </summary>
    private int attackTabIndex = -1;

    /// <summary>
    /// A value of -1 means the world canvas distance has not been captured yet. The first
    /// SetWorldCanvasDistance call records it so that later calls can restore it.
    /// </summary>
    private float canvasNearPlane = -1;
    private float canvasFarPlane = 3.8f;

    /// <summary>
    /// Number of wheel clicks, counted after the scripted guide ends, during which Update keeps
    /// pointing at the wheel on island 1.
    /// </summary>
    private int guideWheelCount = 3; // 引导需要转多少次给奖励

    private AttackStatus attackStatus;
    private StealStatus stealStatus;

    private static GameAssetRequest request;

    /// <summary>
    /// A cached value of 0 is treated as "not loaded", so while the stored count is still 0 every
    /// read goes back to UserPrefs.
    /// </summary>
    private int mGuideWheelCount = 0;

    /// <summary>
    /// Backed by a UserPrefs key that includes the user's uid, so each account keeps its own count.
    /// </summary>
    private int GuideWheelCount
    {
        get {
            if (mGuideWheelCount == 0)
                mGuideWheelCount = UserPrefs.GetInt("GuideWheelCount" + Global.userData.uid, 0);

            return mGuideWheelCount;
        }
        set {
            // Writes only when the value changes, which avoids redundant preference writes.
            if (mGuideWheelCount != value) {
                mGuideWheelCount = value;
                UserPrefs.SetInt("GuideWheelCount" + Global.userData.uid, mGuideWheelCount);
            }
        }
    }

    /// <summary>
    /// Handler for "ClickWheelButton". It counts only after the scripted guide has finished (guide
    /// 0). For example, after three clicks the count reaches 3, isNeedGuideWheel turns false, and
    /// Update stops showing the delayed wheel hint.
    /// </summary>
    private void SetGuideWheelCount(object obj)
    {
        if (mInstance != null && Global.userData.guide == 0) {
            mInstance.GuideWheelCount++;
        }
    }

    /// <summary>
    /// 是否需要初始化地图全景
    /// </summary>
    private static bool needMapView {
        // True for step 1, and also for negative steps, since those pass both tests.
        get { return Global.userData.guide != 0 && Global.userData.guide <= 1; }
    }

    /// <summary>
    /// 是否需要引导转盘
    /// </summary>
    private bool isNeedGuideWheel {
        get {
            return GuideWheelCount < guideWheelCount;
        }
    }

    /// <summary>
    /// Runs the camera setup and the overview map scene only while an instance exists and the step
    /// needs the full map view. Otherwise it completes immediately.
    /// </summary>
    public static IEnumerator InitMapView()
    {
        if (mInstance != null && needMapView) {
            yield return Global.camera.InitCameraForNewbieGuide();
            yield return MapManager.Instance.InitMapScene(ToMapType.Overview);
        }
    }

    /// <summary>
    /// Loads the prefab asynchronously only if no instance exists yet and needGuide holds. The
    /// request is kept in a static field so that OnDestroy can unload it.
    /// </summary>
    public static IEnumerator Initialize()
    {
        if (mInstance == null && needGuide) {
            request = GameAssets.LoadAsync<GameObject>("Guide/NewbieGuide");
            yield return request;
            GameObject obj = request.asset as GameObject;
            var go = Instantiate(obj);
            go.name = typeof(NewbieGuide).ToString();
            // The new component's Start runs on a later frame, so callers must not expect its
            // listeners to be registered when this coroutine ends.
            mInstance = go.GetComponent<NewbieGuide>();
        }
    }

    private void Start()
    {
        // Puts the guide canvas on the UI camera under the "Guide" sorting layer so that it draws
        // above the game UI.
        canvas.worldCamera = Global.uiCamera;
        canvas.planeDistance = 0.5f;
        canvas.sortingLayerName = "Guide";
        canvas.gameObject.SetActive(true);

        click.gameObject.SetActive(true);
        swipe.gameObject.SetActive(true);
        texts.gameObject.SetActive(true);

        mask.gameObject.SetActive(false);
        topMask.gameObject.SetActive(false);
        wheelMask.gameObject.SetActive(false);

        // Moves the wheel mask under the world canvas so it renders with world-space content.
        // SetWorldCanvasDistance later pushes that canvas back while the mask is shown.
        wheelMask.transform.SetParent(Global.canvas.world.transform, false);
        // Only "GameStart" is subscribed here. OnGameStart adds the rest once, so no stage reacts
        // before the game is running.
        EventCenter.AddListener("GameStart", OnGameStart);
    }

    private void AddListeners()
    {
        EventCenter.AddListener("CameraStatus", OnCameraStatus);
        EventCenter.AddListener("AttackStatus", OnAttackStatus);
        EventCenter.AddListener("StealStatus", OnStealStatus);
        EventCenter.AddListener("NoEnergy", OnNoEnergy);
        EventCenter.AddListener("NewIsland", OnNewIsland);
        EventCenter.AddListener("ClickWheelButton", SetGuideWheelCount);
    }

    private void RemoveListeners()
    {
        EventCenter.RemoveListener("CameraStatus", OnCameraStatus);
        EventCenter.RemoveListener("AttackStatus", OnAttackStatus);
        EventCenter.RemoveListener("StealStatus", OnStealStatus);
        EventCenter.RemoveListener("NoEnergy", OnNoEnergy);
        EventCenter.RemoveListener("NewIsland", OnNewIsland);
        EventCenter.RemoveListener("ClickWheelButton", SetGuideWheelCount);
    }

    /// <summary>
    /// Unsubscribes first so that no handler runs on a destroyed object, then clears the shared
    /// static state.
    /// </summary>
    private void OnDestroy()
    {
        RemoveListeners();
        Reset();
        request.Unload();
    }

    /// <summary>
    /// Static fields outlive the instance, so they are restored here. The two cached flags go back
    /// to -1 so the next read reloads them from PlayerPrefs, for example for a different uid.
    /// </summary>
    private void Reset()
    {
        clickAndSwipeEnabled = true;
        wheelButtonEnabled = true;
        buildButtonEnabled = true;

        clickTargets = new Dictionary<string, GuideClickTarget>();
        maskTargets = new Dictionary<string, GuideMaskTarget>();

        if (wheelMask != null)
            Destroy(wheelMask);

        mInstance = null;

        mIsGuidedAttackFriends = -1;
        mIsGuidedToBuild = -1;
    }

    /// <summary>
    /// Keeps the click and swipe hints consistent every frame while playing. One branch hides
    /// everything, the guided steps 3 to 10 and the post-guide state (0) pick a hint by camera
    /// view, and the other steps are left to the stage coroutines.
    /// </summary>
    private void Update()
    {
        if (Global.gameStatus == GameStatus.Playing) {
            // Hides hints while a menu is open, input is disabled, the camera is travelling, the
            // player is off island 1 or the island is complete. Swipe is hidden here only at step
            // 11 or 0, so a swipe a stage has shown at another step stays visible.
            if (UIMenu.isShow || !clickAndSwipeEnabled ||
                 cameraStatus == CameraStatus.ToIsland ||
                 cameraStatus == CameraStatus.ToPlay ||
                 cameraStatus == CameraStatus.ToMapGold ||
                 islandId != 1 ||
                 Global.islandData.isCompleted) {
                click.Hide();
                if (guide == 11 || guide == 0) {
                    swipe.Hide();
                }
            } else if ((guide > 2 && guide < 11) || guide == 0) {
                if (cameraStatus == CameraStatus.Play) {
                    if (Global.busy) {
                        swipe.Hide();
                        click.Hide();
                    } else if (((guide > 0) || (islandId == 1 && isNeedGuideWheel)) && Global.wheelData.energy > 0 && wheelButtonEnabled) {
                        if (click.hidden) {
                            click.Show(clickTargets["Wheel"], guide > 0 ? 1f : 5f);
                        }
                        swipe.Hide();
                    } else if (UIIslandUpgrade.CanBuildNum > 0 && !UIMenu.isShow && !(Global.wheelData.energy > 0 && guide == 0)) {
                        if (swipe.hidden) {
                            swipe.Show(true, 1f);
                        }
                        click.Hide();
                    } else {
                        swipe.Hide();
                        click.Hide();
                    }
                } else if (cameraStatus == CameraStatus.Island) {
                    // On the island view, the hint swipes back to play only when nothing is left
                    // to build and there is energy to spend.
                    if (UIIslandUpgrade.CanBuildNum <= 0 && !Global.busy && !UIMenu.isShow && Global.wheelData.energy > 0) {
                        if (swipe.hidden) {
                            swipe.Show(false, 1f);
                        }
                    } else {
                        swipe.Hide();
                    }

                    // The buy hint is suppressed during the build panel tween, and while the game
                    // is busy with the panel closed.
                    if (UIIslandUpgrade.CanBuildNum <= 0 || buildTweening || (!buildActive && Global.busy)) {
                        click.Hide();
                    } else {
                        GuideClickTarget target;
                        // With the panel open it points at the building to buy. With the panel
                        // closed it points at the build button, with no delay while
                        // GuideBackToBuild sets isShowClickGoBackBuild.
                        if (clickTargets.TryGetValue("BuyBuilding", out target)) {
                            if (click.hidden) {
                                if (buildActive) {
                                    click.Show(target, 1f);
                                } else if (Global.buildButtonVisible && mask.hidden) {
                                    click.Show(clickTargets["BuildButton"], (isShowClickGoBackBuild ? 0f : 1f));
                                }
                            }
                        } else {
                            click.Hide();
                        }
                    }
                }
            }
        }
    }

    private void OnGameStart(object args)
    {
        // A one-shot handler: removing it first means a repeated "GameStart" cannot add the
        // listeners twice.
        EventCenter.RemoveListener("GameStart", OnGameStart);
        AddListeners();

        // Step 0 means the scripted guide is over. Only the ambient hints in Update and the friend
        // hint in OnCameraStatus then remain.
        if (guide > 0) {
            if (guide == 1) // 引导时的默认岛屿是第二个岛(主要更换了金矿)，需要第一个岛的被摧毁状态，所以要隐藏
            {
                Global.buildButtonVisible = false;
                // Hides the island without waiting. GuideBuild later shows it again through
                // Global.selfIsland.Show.
                StartCoroutine(Global.selfIsland.Hide(false));
            }

            guideCoroutine = StartCoroutine(Guide());
        }
    }

    /// <summary>
    /// 按服务端记录的引导进度依次执行各阶段引导
    /// </summary>
    private IEnumerator Guide()
    {
        // Each listed step maps to a stage: for example, step 3 runs GuideAttack and then
        // GuideBackToBuild. Steps not listed run nothing and only wait for the step to change. The
        // loop ends once the step is 0 or lower.
        while (guide > 0)
        {
            int oldGuide = guide;
            // 根据guide进度，执行相应阶段的引导
            switch (guide)
            {
                case 1:
                    yield return GuideBuild();
                    break;
                case 3:
                    yield return GuideAttack();
                    yield return GuideBackToBuild();
                    break;
                case 4:
                    yield return GuideShield();
                    break;
                case 6:
                    yield return GuideBeAttacked();
                    break;
                case 8:
                    yield return GuideRevenge();
                    break;
                case 9:
                    yield return GuideSteal();
                    break;
                case 11:
                    yield return FreeEnergy();
                    break;
            }

            // 等待到稳定进度之后开始下一个进度
            while (oldGuide == guide)
            {
                yield return 0;
            }
        }

        // Fired once the whole guide is done.
        EventCenter.Invoke("MainBuyActive", true);
        guideCoroutine = null;
    }

    private IEnumerator WaitForSWip()
    {
        yield return new WaitForSeconds(1.5f);
        if (!swipe.hidden)
            yield break;
        texts.nextButton.SetActive(true);
        var curtTime = 0f;
        while (true)
        {
            curtTime += Time.deltaTime;
            if(Input.GetMouseButtonDown(0))
            {
                StopAudio();
                break;
            }
            else if(curtTime < 1.5 && !swipe.hidden)
            {
                yield return 0;
            }
            else
            {
                break;
            }
        }
        texts.nextButton.SetActive(false);
    }

    /// <summary>
    /// Shows the next button after a fixed 1.5 s, then waits up to delay minus 1.5 s more, or until
    /// a tap, which also stops the voice. For example, with a delay of 6 the wait is 1.5 s plus up
    /// to 4.5 s, and with a delay of 2 it is 1.5 s plus up to 0.5 s.
    /// </summary>
    private IEnumerator WaitForDialog(float delay = 5.5f)
    {
        yield return new WaitForSeconds(1.5f);
        texts.nextButton.SetActive(true);
        var curtTime = 0f;
        while (true)
        {
            curtTime += Time.deltaTime;
            if (Input.GetMouseButtonDown(0))
            {
                StopAudio();
                break;
            }
            else if (curtTime < delay - 1.5f)
            {
                yield return 0;
            }
            else
            {
                break;
            }
        }
        texts.nextButton.SetActive(false);
    }

    /// <summary>
    /// Mirrors its value into Global.locked only when it changes. Direct writes to Global.locked
    /// elsewhere bypass this cached value.
    /// </summary>
    private static bool locked {
        get { return mLocked; }
        set {
            if (mLocked != value) {
                mLocked = value;
                Global.locked = value;
            }
        }
    }

    /// <summary>
    /// 等待动作完成，允许操作
    /// </summary>
    private IEnumerator KeepLock(float time)
    {
        // Locks for the given number of seconds and always ends unlocked, whatever the state was
        // on entry, so a caller that needs the lock afterwards must set it again.
        locked = true;
        yield return new WaitForSeconds(time);
        locked = false;
    }

    private void OnCameraStatus(object args)
    {
        // Any camera change cancels a swipe hint, because its direction belongs to the previous
        // view.
        swipe.Hide();

        // Starts the friend-attack hint after the guide, on the way to an attack, for non-guest
        // players with friends enabled, as long as the per-uid flag does not yet record it as
        // done.
        if (guide == 0 && cameraStatus == CameraStatus.ToAttack && !isGuidedAttackFriends && !Global.isGuest && Config.FriendEnabled) {
            StartCoroutine(GuideAttackFriends());
        }
    }

    private void OnAttackStatus(object args)
    {
        // The payload arrives boxed, so it is unboxed as int and then converted to the enum.
        attackStatus = (AttackStatus)(int)args;
    }

    private void OnStealStatus(object args)
    {
        stealStatus = (StealStatus)(int)args;
    }

    private void OnNoEnergy(object args)
    {
        // Points the player back to the island to build when the wheel runs dry, except during the
        // step 11 free-energy stage.
        if (UIIslandUpgrade.CanBuildNum > 0 && cameraStatus == CameraStatus.Play && guide != 11)
            swipe.Show(true, 1f);
    }

    private void OnNewIsland(object args)
    {
        // Destroying the object runs OnDestroy, which removes the listeners and resets the
        // statics.
        Destroy(mInstance.gameObject);
    }

    private void SetWorldCanvasDistance(bool far)
    {
        var worldCanvas = Global.canvas.GetComponent<Canvas>();

        if (canvasNearPlane < 0) {
            canvasNearPlane = worldCanvas.planeDistance;
        }

        // For example, with an original distance of 1, far=true moves the canvas to 3.8 and
        // far=false restores 1.
        worldCanvas.planeDistance = far ? canvasFarPlane : canvasNearPlane;
    }

    private void PlayAudio(string name)
    {
        GuideAudioPlayer.Instance.PlayAudio(name);
    }

    private void StopAudio()
    {
        GuideAudioPlayer.Instance.StopAudio();
    }

    private IEnumerator PlayWelcomeMap()
    {
        yield return new WaitForSeconds(0.1f);
        PlayAudio("NewGuide_2.mp3");
    }

    /// <summary>
    /// 引导升级
    /// </summary>
    private IEnumerator GuideBuild()
    {
        // 禁用右菜单按钮
        wheelButtonEnabled = false;
        // Steps through the first build: a welcome on the map overview, the island reveal, opening
        // the build panel, buying with a mask over the money display, swiping to play, and then
        // the wheel introduction. Every wait polls state set by events or by the step value.
        buildButtonEnabled = false;
        AudioPlayer.Play("MapView.mp3");

        // 播放语音与2.1动画
        CoroutineProxy.Start(mInstance.PlayWelcomeMap());
        // Reports sub-step 4 for this stage. The other StepChanged calls below report further
        // sub-steps in the same way.
        GuideServer.StepChanged(4);// 进入新手引导，地图缩小到地图全景，引导欢迎
        yield return MapManager.Instance.OverView();

        EventCenter.Invoke("UIMainToggle", true);
        buildButtonEnabled = false;
        Global.camera.locked = true;
        texts.Show(texts.welcome, true);
        yield return KeepLock(1f);

        PlayAudio("NewGuide_3.mp3");
        Global.selfIsland.hideEffectActive = true;

        // About 1.5 s plus up to 4.5 s, or until a tap.
        yield return WaitForDialog(6);

        texts.Hide();
        yield return Global.selfIsland.Show();

        Global.selfIsland.hideEffectActive = false;
        yield return new WaitForSeconds(0.5f);
        texts.Show(texts.introduce, false);

        PlayAudio("NewGuide_4.mp3");

        yield return WaitForDialog(3.2f);

        texts.Hide();
        EventCenter.Invoke("WheelButtonAnimation", false);
        buildButtonEnabled = true;
        Global.buildButtonVisible = true;
        yield return new WaitForSeconds(0.5f);
        click.Show(clickTargets["BuildButton"], 0f);
        PlayAudio("NewGuide_5.mp3");
        // Set by a BuildActive(true) event when the build panel opens.
        while (!buildActive)
        {
            yield return 0;
        }

        locked = true;
        GuideServer.StepChanged(5);// 引导升级，隐藏建造按钮，这里记录5做保险

        click.Hide();
        // Waits out the opening tween so the mask lines up with the panel's final layout.
        while (buildTweening)
        {
            yield return 0;
        }

        buildButtonEnabled = false;
        yield return new WaitForSeconds(0.2f);
        mask.Show(null, true);
        // The top mask highlights the money display above the normal mask while the purchase is
        // explained.
        topMask.target = maskTargets["Money"];
        SetTopMaskActive(true);
        texts.Show(texts.buyBuilding, false);
        yield return KeepLock(0.5f);
        PlayAudio("NewGuide_6_1.mp3");

        yield return WaitForDialog(2f);
        texts.Hide();
        locked = false;
        mask.target = maskTargets["BuyBuilding"];
        click.Show(clickTargets["BuyBuilding"], 1f);
        yield return KeepLock(0.5f);
        PlayAudio("NewGuide_6_2.mp3");
        // Step 1 lasts until the purchase advances the step, so this wait ends with the purchase.
        while (guide == 1)
        {
            yield return 0;
        }

        mask.Hide(false);
        click.Hide();
        locked = true;

        // Waits until the panel has closed and the camera has finished focusing before the build
        // effect plays.
        while (buildActive || Global.camera.focusing)
        {
            yield return 0;
        }

        EventCenter.Invoke("BuildEffect");
        yield return KeepLock(2f);
        PlayAudio("NewGuide_6_3.mp3");

        yield return KeepLock(1f);
        Global.buildButtonVisible = false;
        locked = false;
        Global.camera.locked = false;

        texts.Show(texts.toPlay, true);
        PlayAudio("NewGuide_7.mp3");
        yield return KeepLock(2f);
        swipe.Show(false);
        texts.Hide();
        // Continues only once the camera has started moving to the play view.
        while (cameraStatus != CameraStatus.ToPlay)
        {
            yield return 0;
        }
        StopAudio();
        GuideServer.StepChanged(1);// 回到新进入的岛屿，引导进攻，这里记录的1做保险

        // The wheel is hidden and shown again with the guide animation, and the button is enabled
        // only after the animation ends.
        EventCenter.Invoke("WheelActive", false);
        texts.Hide();
        yield return new WaitForSeconds(1f);
        locked = true;
        EventCenter.Invoke("WheelGuideAnimation", true);
        EventCenter.Invoke("WheelActive", true);
        yield return new WaitForSeconds(4f);
        EventCenter.Invoke("WheelButtonAnimation", true);
        yield return new WaitForSeconds(1f);
        EventCenter.Invoke("WheelGuideAnimation", false);
        wheelButtonEnabled = true;
        locked = false;
        click.Show(clickTargets["Wheel"], 0f);
        yield return KeepLock(0.5f);
        PlayAudio("NewGuide_8.mp3");

        Global.buildButtonVisible = true;
        buildButtonEnabled = true;
        SetTopMaskActive(false);

        // Waits for the wheel hint to become visible before checking the energy condition.
        while (click.hidden)
        {
            yield return 0;
        }

        // All three conditions must hold in the same frame.
        while (!(Global.wheelData.energy == 7 && (guide > 0 || islandId == 1) && wheelButtonEnabled))
        {
            yield return 0;
        }

        yield return new WaitForSeconds(4f);
        PlayAudio("NewGuide_10.mp3");
    }

    /// <summary>
    /// 引导进攻
    /// </summary>
    private IEnumerator GuideAttack()
    {
        // Walks the first attack: explain, pick a target, shoot, confirm and return. Each phase
        // waits for the matching AttackStatus change.
        while (attackStatus != AttackStatus.Ready)
        {
            yield return 0;
        }

        locked = true;
        yield return new WaitForSeconds(1f);

        texts.Show(texts.attack1, true);
        mask.Show(true);
        yield return KeepLock(1f);
        PlayAudio("NewGuide_11.mp3");
        yield return WaitForDialog(2f);
        mask.Hide();
        texts.Hide(false);

        // The select panel reports itself through AttackSelectShow; the hint needs its target to
        // be on screen.
        while (!attackSelectActive)
        {
            yield return 0;
        }

        locked = false;
        click.Show(clickTargets["AttackSelect"]);

        while (attackStatus == AttackStatus.Ready)
        {
            yield return 0;
        }

        click.Hide();
        GuideServer.StepChanged(2);
        yield return KeepLock(3f);
        PlayAudio("NewGuide_14_1.mp3");

        while (attackStatus != AttackStatus.Shooted)
        {
            yield return 0;
        }

        // The confirm button registers its target some time after the shot, so this wait prevents
        // a missing-key exception on the next line.
        while (!clickTargets.ContainsKey("ConfirmButton"))
        {
            yield return 0;
        }

        click.Show(clickTargets["ConfirmButton"], 0.5f);
        yield return KeepLock(0.5f);
        PlayAudio("NewGuide_14_2.mp3");

        while (attackStatus != AttackStatus.Backing)
        {
            yield return 0;
        }

        click.Hide();
        StopAudio();
        GuideServer.StepChanged(0);// 引导进攻后要归0，这里记录归0做保险，
    }

    /// <summary>
    /// 引导回建
    /// </summary>
    private IEnumerator GuideBackToBuild()
    {
        // Skipped when nothing can be built, or when the per-uid flag already records this hint.
        if (UIIslandUpgrade.CanBuildNum <= 0 || isGuidedToBuild)
            yield break;
        wheelButtonEnabled = false;
        locked = true;

        while (cameraStatus != CameraStatus.Play)
        {
            yield return 0;
        }

        GuideServer.StepChanged(1);// 这里移动地图了，所以补记录一个1做保险
        yield return new WaitForSeconds(0.5f);
        texts.Show(texts.moneyEnough, true);
        mask.Show(null, true);
        yield return KeepLock(0.5f);
        PlayAudio("NewGuide_15.mp3");
        yield return WaitForDialog(2.5f);
        // While this flag is true, Update shows the build-button hint with no delay.
        isShowClickGoBackBuild = true;
        locked = false;
        texts.Hide();
        mask.Hide();
        while (cameraStatus != CameraStatus.Island)
        {
            yield return 0;
        }

        isShowClickGoBackBuild = false;
        yield return KeepLock(0.5f);
        PlayAudio("NewGuide_16.mp3");
        GuideServer.StepChanged(2); // 进家截获输入，禁用建造，这里记录的2做保险
        // The build panel's close control is disabled until the player has opened the panel.
        EventCenter.Invoke("BuildCloseActive", false);
        while (!buildActive)
        {
            yield return 0;
        }

        yield return KeepLock(1f);
        PlayAudio("NewGuide_17.mp3");
        GuideServer.StepChanged(3);// 这时已经打开建造界面，记录一个3做保险
        while (buildActive)
        {
            yield return 0;
        }
        GuideServer.StepChanged(4);// 关闭建造界面恢复转盘与建造，记录一个4做保险
        EventCenter.Invoke("BuildCloseActive", true);
        Global.locked = true;

        while (Global.camera.focusing)
        {
            yield return 0;
        }
        PlayAudio("NewGuide_18.mp3");

        yield return new WaitForSeconds(1f);
        Global.locked = false;
        yield return new WaitForSeconds(3f);
        // Persisted before the optional follow-up, so leaving early below does not repeat the
        // stage.
        isGuidedToBuild = true;
        wheelButtonEnabled = true;
        // If the player leaves the island view before opening the panel, the stage ends early, and
        // likewise in the next loop.
        while (!buildActive)
        {
            if (cameraStatus != CameraStatus.Island)
                yield break;
            yield return 0;
        }
        StopAudio();

        // Waits until everything affordable is built and the game is idle on the island.
        while (cameraStatus != CameraStatus.Island || UIIslandUpgrade.CanBuildNum > 0 || Global.busy)
        {
            if (cameraStatus != CameraStatus.Island)
                yield break;
            yield return 0;
        }

        buildButtonEnabled = false;
        yield return KeepLock(1.5f);
        buildButtonEnabled = true;
        PlayAudio("NewGuide_19.mp3");
    }

    /// <summary>
    /// 引导盾
    /// </summary>
    private IEnumerator GuideShield()
    {
        // Waits for the step to leave 4, then for the wheel spin to stop before explaining the
        // shield.
        while (guide == 4)
        {
            yield return 0;
        }
        locked = true;

        while (wheelRotating)
        {
            yield return 0;
        }

        yield return new WaitForSeconds(0.5f);
        texts.Show(texts.shield, true);
        PlayAudio("NewGuide_20.mp3");
        // Shows the wheel mask and pushes the world canvas back together; both are undone after
        // the 2 s explanation.
        wheelMask.Show();
        SetWorldCanvasDistance(true);
        yield return new WaitForSeconds(2f);

        texts.Hide();
        wheelMask.Hide();
        SetWorldCanvasDistance(false);
        locked = false;
    }

    /// <summary>
    /// 引导被打
    /// </summary>
    private IEnumerator GuideBeAttacked()
    {
        // The do-while always yields one frame before reading wheelRotating.
        do
        {
            yield return 0;
        }
        while (wheelRotating);

        locked = true;

        // Ends as soon as the camera is in the play view or the wheel has stopped.
        while (cameraStatus != CameraStatus.Play && Wheel.playing)
        {
            yield return 0;
        }

        yield return new WaitForSeconds(0.5f);
        locked = false;
        GuideServer.SelfBeAttacked();
    }

    /// <summary>
    /// 引导复仇
    /// </summary>
    private IEnumerator GuideRevenge()
    {
        // Hints run in GuideRevengeClick in parallel while the attack is in the Ready state.
        while (attackStatus != AttackStatus.Ready)
        {
            yield return 0;
        }

        // The local copy keeps the handle that StopCoroutine needs even if the field changes.
        var cor = revengeClickCoroutine = StartCoroutine(GuideRevengeClick());

        while (attackStatus == AttackStatus.Ready)
        {
            yield return 0;
        }

        // 防止兼容性问题要先停掉
        StopCoroutine(cor);
        // Waits one frame after stopping before hiding the hints.
        yield return 0;
        texts.Hide(false);
        click.Hide();
        StopAudio();

        GuideServer.StepChanged(5);
        while (attackStatus != AttackStatus.Shooted)
        {
            yield return 0;
        }

        // As in GuideAttack, waits for the confirm target to be registered before indexing it.
        while (!clickTargets.ContainsKey("ConfirmButton"))
        {
            yield return 0;
        }

        click.Hide();
        click.Show(clickTargets["ConfirmButton"], 1f);
        yield return new WaitForSeconds(1f);
        PlayAudio("NewGuide_32.mp3");

        while (attackStatus != AttackStatus.Backing)
        {
            yield return 0;
        }

        click.Hide();
        GuideServer.StepChanged(0);
        // Keeps the voice playing until the next attack screen is ready.
        while (attackStatus != AttackStatus.Ready)
        {
            yield return 0;
        }

        StopAudio();
    }

    /// <summary>
    /// 引导偷东西
    /// </summary>
    private IEnumerator GuideSteal()
    {
        // Walks the steal: explain with the wheel mask, wait for the steal screen, then confirm
        // and return, keyed by StealStatus.
        while (cameraStatus != CameraStatus.ToSteal)
        {
            yield return 0;
        }

        yield return new WaitForSeconds(0.5f);
        locked = true;
        texts.Show(texts.steal, true);
        wheelMask.Show();
        SetWorldCanvasDistance(true);
        PlayAudio("NewGuide_Steal.mp3");
        yield return new WaitForSeconds(2f);

        texts.Hide();
        wheelMask.Hide();
        SetWorldCanvasDistance(false);
        locked = false;
        while (stealStatus != StealStatus.Ready)
        {
            yield return 0;
        }
        yield return KeepLock(0.5f);

        PlayAudio("NewGuide_28.mp3");
        GuideServer.StepChanged(2);
        while (stealStatus == StealStatus.Ready)
        {
            yield return 0;
        }

        // Both the Stole state and the registered confirm target are required before the hint is
        // shown.
        while (!(stealStatus == StealStatus.Stole && clickTargets.ContainsKey("ConfirmButton")))
        {
            yield return 0;
        }

        click.Hide();
        click.Show(clickTargets["ConfirmButton"], 1.5f);
        yield return new WaitForSeconds(3f);
        PlayAudio("NewGuide_30.mp3");

        while (stealStatus != StealStatus.Backing)
        {
            yield return 0;
        }

        click.Hide();
        GuideServer.StepChanged(0);
    }

    /// <summary>
    /// 免费能量
    /// </summary>
    private IEnumerator FreeEnergy()
    {
        // Yields at least one frame, waits for the spin and wheel playback to end, then loads and
        // shows the free-energy UI.
        do
        {
            yield return 0;
        }
        while (wheelRotating);

        locked = true;

        while (Wheel.playing)
        {
            yield return 0;
        }

        locked = false;
        locked = true;

        yield return GuideFreeEnergy.Initialize();
        locked = false;
        GuideFreeEnergy.Show();

        yield return new WaitForSeconds(1f);
        PlayAudio("NewGuide_33_1.mp3");
    }

    private IEnumerator GuideRevengeClick()
    {
        // Never returns on its own; the final loop runs until GuideRevenge stops it.
        yield return KeepLock(0.5f);

        PlayAudio("NewGuide_23.mp3");
        yield return new WaitForSeconds(0.5f);

        click.Show(clickTargets["RevengeTab"]);
        locked = false;

        // The first tab report marks the revenge tab as chosen.
        while (attackTabIndex < 0)
        {
            yield return 0;
        }

        GuideServer.StepChanged(2);
        locked = true;

        click.Hide();

        GuideClickTarget target;
        GuideMaskTarget maskTarget;
        // Waits until the tab change has settled and both revenge button targets exist; the out
        // variable holds the click target afterwards.
        while (attackTabIndex < 0 || attackTabChanging || !clickTargets.TryGetValue("RevengeButton", out target) || !maskTargets.TryGetValue("RevengeButton", out maskTarget))
        {
            yield return 0;
        }

        click.Show(target);
        PlayAudio("NewGuide_24.mp3");
        locked = false;

        // Pressing the revenge button starts a tab change, which advances the sub-steps.
        while (!attackTabChanging)
        {
            yield return 0;
        }

        GuideServer.StepChanged(3);
        click.Hide();
        mask.Hide();
        GuideServer.StepChanged(4);

        // Re-shows the target hint each time the select panel is active with no tab chosen, and
        // hides it otherwise.
        while (true)
        {
            if (attackTabIndex >= 0 || attackTabChanging || !attackSelectActive)
            {
                click.Hide();
            }
            else if (click.hidden)
            {
                click.Show(clickTargets["AttackSelect"], 2f);
                yield return 0;
            }

            yield return 0;
        }
    }

    /// <summary>
    /// 引导进攻朋友
    /// </summary>
    private IEnumerator GuideAttackFriends()
    {
        // Points at the friends tab, then waits for tab 0 or 1, or for the attack screen to leave
        // Ready.
        while (attackStatus != AttackStatus.Ready)
        {
            yield return 0;
        }

        click.Show(clickTargets["AttackFriendsTab"]);
        PlayAudio("GuideAttackFriend.mp3");

        yield return new WaitForSeconds(1f);

        while (attackTabIndex != 1 && attackTabIndex != 0 && attackStatus == AttackStatus.Ready)
        {
            yield return 0;
        }

        click.Hide();

        // Choosing tab 0 also marks the hint as done, so it is not offered again.
        if (attackTabIndex == 0)
        {
            isGuidedAttackFriends = true;
            StopAudio();
            yield break;
        }

        // With no friends (and outside the editor), it points at the invite button until an invite
        // is sent or the tab changes.
        if (!AttackTargetPanel.IshaveFriends() && attackTabIndex == 1 && !Application.isEditor)
        {
            click.Show(clickTargets["InviteFriendButton"]);

            while (!attackInvite && attackTabIndex == 1)
            {
                yield return 0;
            }

            click.Hide();
        }

        // Marked done only if the friends tab is still selected.
        isGuidedAttackFriends = attackTabIndex == 1;
        StopAudio();
    }

    private void InvokeEventInternal(GuideEvent type, params object[] args)
    {
        // Translates events from other UI into the flags that the stages poll.
        switch (type) {
            case GuideEvent.WheelRotating:
                wheelRotating = (bool)args[0];
                break;
            // For example, opening the panel sends BuildActive(true), which sets active and
            // tweening, then BuildActiveComplete(true), which clears tweening. Closing sends
            // BuildActive(false), which sets tweening, then BuildActiveComplete(false), which
            // clears active and tweening, so buildActive stays true during the closing tween.
            case GuideEvent.BuildActive: {
                bool active = (bool)args[0];
                if (active) {
                    buildActive = true;
                }
                buildTweening = true;
                break;
            }
            case GuideEvent.BuildActiveComplete: {
                bool active = (bool)args[0];
                if (!active) {
                    buildActive = false;
                }
                buildTweening = false;
                break;
            }
            case GuideEvent.AttackTabChanged:
                attackTabIndex = (int)args[0];
                break;
            case GuideEvent.AttackTabChanging:
                attackTabChanging = (bool)args[0];
                break;
            case GuideEvent.AttackSelectShow:
                attackSelectActive = true;
                break;
            case GuideEvent.AttackSelectHide:
                attackSelectActive = false;
                break;
            case GuideEvent.AttackInvite:
                attackInvite = true;
                break;
            // Stops the current stage and its helper, restores input and hints, and restarts
            // Guide, which reads the current step again.
            case GuideEvent.SkipGuide:
                if (guideCoroutine != null) {
                    StopCoroutine(guideCoroutine);
                    if (revengeClickCoroutine != null) {
                        StopCoroutine(revengeClickCoroutine);
                        revengeClickCoroutine = null;
                    }
                    locked = false;
                    clickAndSwipeEnabled = true;
                    wheelButtonEnabled = true;
                    buildButtonEnabled = true;
                    texts.Hide(true, 0f);
                    click.Hide();
                    swipe.Hide();
                    guideCoroutine = StartCoroutine(Guide());
                }
                break;
        }
    }

    #region Fade animation

    private void FadeIn(GameObject go, float delay = 0)
    {
        var cg = go.GetComponent<CanvasGroup>();

        if (cg == null) {
            cg = go.AddComponent<CanvasGroup>();
        }

        HOTween.Kill(cg);

        go.SetActive(true);
        cg.alpha = 0;
        HOTween.To(cg, fadeDuration, new TweenParms().Prop("alpha", 1).Delay(delay));
    }

    private void FadeOut(GameObject go, float delay = 0)
    {
        var cg = go.GetComponent<CanvasGroup>();

        if (cg == null) {
            cg = go.AddComponent<CanvasGroup>();
        }

        HOTween.Kill(cg);
        HOTween.To(cg, fadeDuration, new TweenParms().Prop("alpha", 0).Delay(delay).OnComplete(FadeOutComplete, go));
    }

    private void FadeOutComplete(TweenEvent tEvent)
    {
        var go = ((object[])tEvent.parms)[0] as GameObject;

        if (go != null) {
            go.SetActive(false);
        }
    }

    #endregion

    #region Mask

    private void SetTopMaskActive(bool value)
    {
        // The normal mask's top layer switches between the top mask and the regular top, and only
        // one of the two is active at a time.
        mask.top = value ? topMask.transform as RectTransform : maskNormalTop;
        topMask.gameObject.SetActive(value);
        maskNormalTop.gameObject.SetActive(!value);
    }

    #endregion

    #region Static functions

    /// <summary>
    /// Events sent before Initialize, or after destruction, are silently dropped.
    /// </summary>
    public static void InvokeEvent(GuideEvent type, params object[] args)
    {
        if (mInstance == null) {
            return;
        }

        mInstance.InvokeEventInternal(type, args);
    }

    public static void SetMaskTarget(string key, RectTransform rectTransform, Vector2 scale)
    {
        SetMaskTarget(key, rectTransform, scale, Vector3.zero);
    }

    public static void SetMaskTarget(string key, RectTransform rectTransform, Vector2 scale, Vector3 screenOffset)
    {
        // The Vector3 offset is cast to Vector2, so its z component is dropped.
        maskTargets[key] = new GuideMaskTarget(rectTransform, scale, (Vector2)screenOffset);
    }

    public static void SetClickTarget(string key, Transform transform, float scale = 1.5f, Vector3 localOffset = default(Vector3))
    {
        // A null transform unregisters the key, so callers can clear a target by passing null.
        if (transform != null) {
            clickTargets[key] = new GuideClickTarget(transform, scale, localOffset);
        } else if (clickTargets.ContainsKey(key)) {
            clickTargets.Remove(key);
        }
    }

    public static void RemoveClickTarget(string key)
    {
        if (clickTargets.ContainsKey(key)) {
            clickTargets.Remove(key);
        }
    }

    public static bool SwipeValidTest(LeanFinger finger)
    {
        // Decides whether a swipe may move the camera. During the guide, only a right swipe on the
        // island and a left swipe in play are accepted, and a right swipe at step 4 is refused
        // until the back-to-build hint is done. After the guide, everything is allowed except a
        // left swipe on the island while the gold map is closed.
        bool value = false;

        if (guide > 0) {
            if (cameraStatus == CameraStatus.Island && finger.Direction == SwipeDirection.Right) {
                value = guide >= 1 && !(guide == 4 && !isGuidedToBuild);
            } else if (cameraStatus == CameraStatus.Play && finger.Direction == SwipeDirection.Left) {
                value = guide >= 1;
            }
        } else {
            value = !(UIMapGold.opened == false && cameraStatus == CameraStatus.Island && finger.Direction == SwipeDirection.Left);
        }

        return value;
    }

    #endregion

    #region Static properties

    private static int guide {
        get { return Global.userData.guide; }
    }

    private static int islandId {
        get { return Global.islandData.islandId; }
    }

    private static CameraStatus cameraStatus {
        get { return Global.camera.status; }
    }

    private static int mIsGuidedToBuild = -1;

    private static bool isGuidedToBuild {
        get {
            // With uid 0 nothing is loaded and the value stays -1, so the property reads false and
            // retries later. The setter also ignores uid 0.
            if (mIsGuidedToBuild == -1 && Global.userData.uid != 0) {
                string key = "Guide.ToBuild" + Global.userData.uid;
                mIsGuidedToBuild = PlayerPrefs.GetInt(key, 0);
            }

            return mIsGuidedToBuild == 1;
        }
        set {
            if (Global.userData.uid == 0) {
                return;
            }

            mIsGuidedToBuild = value ? 1 : 0;
            string key = "Guide.ToBuild" + Global.userData.uid;
            PlayerPrefs.SetInt(key, mIsGuidedToBuild);
            PlayerPrefs.Save();
        }
    }

    private static int mIsGuidedAttackFriends = -1;

    private static bool isGuidedAttackFriends {
        get {
            if (mIsGuidedAttackFriends == -1 && Global.userData.uid != 0) {
                string key = "Guide.AttackFriend." + Global.userData.uid;
                mIsGuidedAttackFriends = PlayerPrefs.GetInt(key, 0);
            }

            return mIsGuidedAttackFriends == 1;
        }
        set {
            if (Global.userData.uid == 0) {
                return;
            }

            mIsGuidedAttackFriends = value ? 1 : 0;
            string key = "Guide.AttackFriend." + Global.userData.uid;
            PlayerPrefs.SetInt(key, mIsGuidedAttackFriends);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// True while the scripted guide is unfinished, or on island 1, where the post-guide hints
    /// still run.
    /// </summary>
    private static bool needGuide {
        get { return guide != 0 || islandId == 1; }
    }

    private static bool mLocked = false;

    #endregion
}
