/*
 * Runs the game's tutorial guides and the hint gestures shown between them. A single manager
 * component queues guide objects by ID and runs one at a time as a coroutine; LateUpdate and
 * ExitGuide keep pulling the next queued guide once the current one clears. InitData subscribes
 * only to Logout and GameStart, and GameStart attaches the in-game listeners and may start the
 * Novice guide. Finished-guide flags are loaded from a bitmask by InitGuideFinishData and set
 * locally only after the server accepts a report. While no guide runs, Update shows or hides the
 * finger and swipe hints from camera, energy and building state.
 */
using UnityEngine;
using Lean;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;

public class GuideMgr : MonoBehaviour
{
    /// <summary>
    /// Resolved lazily by Instance; after DestroyImmediate in OnLogout, Unity's null check makes
    /// the next Instance access find or create a new manager.
    /// </summary>
    private static GuideMgr _instance;

    /// <summary>
    /// Pending guides keyed by ID, so at most one queued instance per ID; Execute takes whichever
    /// entry the dictionary enumerates first, not necessarily the oldest request.
    /// </summary>
    private Dictionary<GuideID, GuideBase> _guideList = new Dictionary<GuideID, GuideBase>();
    /// <summary>
    /// UI elements registered under string keys so guides and hints can point at them; setting an
    /// existing key replaces the earlier target.
    /// </summary>
    private Dictionary<string, GuideTarget> _targets = new Dictionary<string, GuideTarget>();
    /// <summary>
    /// Per-guide flags written by InvokeEvent; a missing key reads as false, and Execute clears
    /// them all when a new guide starts.
    /// </summary>
    private Dictionary<GuideEvent, bool> _guideEvents = new Dictionary<GuideEvent, bool>();
    /// <summary>
    /// Finish flags by guide ID; an ID with no entry counts as not finished.
    /// </summary>
    private Dictionary<GuideID, bool> _guideFinishList = new Dictionary<GuideID, bool>();
    public static GuideMgr Instance
    {
        get
        {
            // Prefers a manager already in the scene; only a manager created here is marked
            // DontDestroyOnLoad.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GuideMgr)) as GuideMgr;
                if (_instance == null)
                {
                    GameObject obj = new GameObject("GuideMgr");
                    DontDestroyOnLoad(obj);
                    _instance = obj.AddComponent<GuideMgr>();
                }
            }
            return _instance;
        }
    }

    private AttackStatus _attackStatus;
    private StealStatus _stealStatus;

    public float wheelAnimationPauseTime = 1f;
    public bool WheelButtonEnabled = true;
    public bool BuildButtonEnabled = true;
    public bool clickAndSwipeEnabled = true;

    public Sprite IslandRole;

    public bool SkipGuideEnabled;

    /// <summary>
    /// Click threshold for the wheel hint: with 2 recorded clicks the hint may still show, with 3
    /// isNeedGuideWheel turns false.
    /// </summary>
    int guideWheelCount = 3;

    // 是否需要引导领取 wheel
    private bool isNeedGuideWheel
    {
        get
        {
            return GuideWheelCount < guideWheelCount;
        }
    }

    /// <summary>
    /// -1 means not yet loaded from PlayerPrefs; 0 and 1 mirror the stored value for the current
    /// uid.
    /// </summary>
    private int mIsGuidedToBuild = -1;

    // 是否引导过建造建筑
    private bool isGuidedToBuild
    {
        get
        {
            // With uid 0 nothing is loaded, the cache stays -1 and the getter returns false,
            // retrying on the next read.
            if (mIsGuidedToBuild == -1 && Global.userData.uid != 0)
            {
                string key = "Guide.ToBuild" + Global.userData.uid;
                mIsGuidedToBuild = PlayerPrefs.GetInt(key, 0);
            }
            return mIsGuidedToBuild == 1;
        }
        set
        {
            // Writes are dropped for uid 0, because the PlayerPrefs key is built from the uid.
            if (Global.userData.uid == 0)
                return;

            mIsGuidedToBuild = value ? 1 : 0;
            string key = "Guide.ToBuild" + Global.userData.uid;
            PlayerPrefs.SetInt(key, mIsGuidedToBuild);
            PlayerPrefs.Save();
        }
    }

    int mGuideWheelCount;

    /// <summary>
    /// 点击轮盘按钮的次数
    /// </summary>
    int GuideWheelCount
    {
        get
        {
            // Zero doubles as the not-loaded marker, so a stored count of 0 is reread from
            // UserPrefs on every access.
            if (mGuideWheelCount == 0)
            {
                mGuideWheelCount = UserPrefs.GetInt("GuideWheelCount", 0);
            }
            return mGuideWheelCount;
        }
        set
        {
            // Persists only when the value changes, avoiding repeated writes for the same count.
            if (mGuideWheelCount != value)
            {
                mGuideWheelCount = value;
                UserPrefs.SetInt("GuideWheelCount", mGuideWheelCount);
            }
        }
    }

    public bool NeedGuideMainTask
    {
        get
        {
            // True while the daily-task guide mission is unfinished and the player is still on
            // island 1 or lower.
            return DailyTaskModule.IsFinishGuideMission() == false && Global.islandData.islandId <= 1;
        }
    }

    public bool IsNoviceGuide
    {
        get
        {
            if (_curGuide == null)
                return false;
            return _curGuide.GetGuideID() == GuideID.Novice;
        }
    }

    public bool IsNotANoviceGuideing
    {
        get
        {
            if (_curGuide == null)
                return false;
            // True only while a non-Novice guide is running and not completed.
            return _curGuide.GetGuideID() != GuideID.Novice && !_curGuide.IsCompleted;
        }
    }

    public bool IsGuideing
    {
        get
        {
            if (_curGuide == null)
                return false;
            return !_curGuide.IsCompleted;
        }
    }

    public bool NeedGuideSendEnerty
    {
        get
        {
            // Needs the SendEnergy guide unfinished, the main-task guide no longer needed, and
            // energy claimable from the system.
            return IsGuideFinish(GuideID.SendEnergy) == false && NeedGuideMainTask == false && FriendSendEnergyMgr.Instance.canClaimFromSystem;
        }
    }

    public AttackStatus AttackStatu
    {
        get
        {
            return _attackStatus;
        }
    }

    public StealStatus StealStatu
    {
        get
        {
            return _stealStatus;
        }
    }

    /// <summary>
    /// Novice step from user data; the code treats any value above 0 as the novice guide being in
    /// progress and 0 as none.
    /// </summary>
    private int _guide
    {
        get
        {
            return Global.userData.guide;
        }
    }

    private bool needMapView
    {
        get
        {
            // True for steps 1 through 4: step 3 gives true, while 0 or 5 give false.
            return Global.userData.guide != 0 && !(Global.userData.guide > 4);
        }
    }

    private CameraStatus cameraStatus
    {
        get
        {
            return Global.camera.status;
        }
    }


    public IEnumerator InitMapView()
    {
        // Listeners are registered before the optional camera setup, so GameStart is caught even
        // when no map view is needed.
        InitData();
        if (needMapView)
            yield return Global.camera.InitCameraForNewbieGuide();
    }

    public bool GetIsFirstShowGuide()
    {
        // With no guide the answer is true, so callers treat an empty manager as a first showing.
        if (_curGuide == null)
            return true;

        return _curGuide.IsFirstShow;
    }

    public void SetFnishFirstShow()
    {
        if (_curGuide == null)
            return;
        _curGuide.IsFirstShow = false;
    }

    /// <summary>
    /// During the novice guide only a right swipe on Island or a left swipe on Play can pass, and
    /// the right swipe is blocked at step 11 until the build guide is recorded; any other swipe
    /// stays false. Outside it, all swipes pass except during the dungeon or bird force guides, and
    /// a left swipe on Island while UIMapGold is closed.
    /// </summary>
    public bool SwipeValidTest(LeanFinger finger)
    {
        bool swipeValid = false;
        if (_guide > 0)
        {
            // 引导中
            if (cameraStatus == CameraStatus.Island && finger.Direction == SwipeDirection.Right)
            {
                //引导建造 需要引导时，只允许往右滑
                swipeValid = _guide >= 1 && !(_guide == 11 && !isGuidedToBuild);
            }
            else if (cameraStatus == CameraStatus.Play && finger.Direction == SwipeDirection.Left)
            {
                swipeValid = _guide >= 1;
            }
        }
        else
        {
            if (DungeonGuide.IsForceGuiding || AngryBirdGuide.IsForceGuiding)
                return false;

            // 非引导
            if (!(!UIMapGold.opened && cameraStatus == CameraStatus.Island && finger.Direction == SwipeDirection.Left))
                swipeValid = true;
        }
        return swipeValid;
    }

    /// <summary>
    /// 初始化引导逻辑相关数据
    /// </summary>
    public void InitData()
    {
        // Only these two listeners live from start-up; the in-game set is attached by OnGameStart
        // through AddListeners.
        EventCenter.AddListener("Logout", OnLogout);
        EventCenter.AddListener("GameStart", OnGameStart);
    }

    /// <summary>
    /// Must stay in step with RemoveListeners, which Destroy calls to undo exactly this set.
    /// </summary>
    private void AddListeners()
    {
        EventCenter.AddListener("CameraStatus", OnCameraStatus);
        EventCenter.AddListener("AttackStatus", OnAttackStatus);
        EventCenter.AddListener("StealStatus", OnStealStatus);
        EventCenter.AddListener("NoEnergy", OnNoEnergy);

        EventCenter.AddListener("NewIsland", OnNewIsland);

        EventCenter.AddListener("ClickWheelButton", SetGuideWheelCount);

        EventCenter.AddListener("DailyTaskDataLoadFinish", OnDailyTaskDataFinish);
    }

    private void RemoveListeners()
    {
        EventCenter.RemoveListener("CameraStatus", OnCameraStatus);
        EventCenter.RemoveListener("AttackStatus", OnAttackStatus);
        EventCenter.RemoveListener("StealStatus", OnStealStatus);
        EventCenter.RemoveListener("NoEnergy", OnNoEnergy);

        EventCenter.RemoveListener("NewIsland", OnNewIsland);

        EventCenter.RemoveListener("ClickWheelButton", SetGuideWheelCount);

        EventCenter.RemoveListener("DailyTaskDataLoadFinish", OnDailyTaskDataFinish);
    }

    /// <summary>
    ///  启动引导
    /// </summary>
    /// <param name="obj"></param>
    private void OnDailyTaskDataFinish(object obj)
    {
        // ActiveGuide ignores the request itself if NoviceMainTask is already finished or another
        // force guide is active.
        if (NeedGuideMainTask)
        {
            ActiveGuide(GuideID.NoviceMainTask);
        }
    }

    private void SetGuideWheelCount(object obj)
    {
        // 轮盘未开启的情况下，记录点击次数
        if (_guide == 0)
            GuideWheelCount++;
    }

    private void OnNewIsland(object args)
    {
        if (_curGuide == null)
            return;
        if (_curGuide.GetGuideID() == GuideID.Novice)
        {
            UIGuide.Instance.Hide();
        }
    }

    private void OnCameraStatus(object args)
    {
        // Every camera change hides the swipe hint first; the AttackFriend guide then starts only
        // for non-guests outside the novice guide moving to ToAttack.
        if (UIGuide.Instance != null)
            UIGuide.Instance.HideSwipe();

        if (Global.isGuest)
            return;
        if (_guide > 0)
            return;
        if (Global.camera.status != CameraStatus.ToAttack)
            return;

        ActiveGuide(GuideID.AttackFriend);
    }

    private void OnNoEnergy(object args)
    {
        // 未引导过主任务 岛屿建造值大于0 无能量 地图界面并当前未出引导 引导此次为主界面 引导释放完成 出滑动提示
        if (UIIslandUpgrade.CanBuildNum > 0 && Global.camera.status == CameraStatus.Play
            && _guide == 0 && Global.islandData.islandId <= 1 && !IsGuideing && IsGuideFinish(GuideID.NoviceMainTask))
        {
            // Shown through a coroutine so the swipe appears one frame later rather than inside
            // the event callback.
            StartCoroutine(ShowSwipe());
        }
    }

    private IEnumerator ShowSwipe()
    {
        yield return 0;
        if (UIGuide.Instance != null)
            UIGuide.Instance.ShowSwipe(true, 1f);
    }

    private void OnAttackStatus(object args)
    {
        // The event argument must be a boxed int; any other boxed type throws InvalidCastException
        // on unboxing.
        _attackStatus = (AttackStatus)(int)args;
    }

    private void OnStealStatus(object args)
    {
        _stealStatus = (StealStatus)(int)args;
    }

    private void OnGameStart(object args)
    {
        // Unsubscribes itself so the in-game listeners are attached once for this subscription.
        EventCenter.RemoveListener("GameStart", OnGameStart);

        // 游戏内的引导检测
        AddListeners();

        if (_guide > 0)
        {
            // At step 1 the build button and the player's island are hidden before the Novice
            // guide starts.
            if (_guide == 1)
            {
                Global.buildButtonVisible = false;
                StartCoroutine(Global.selfIsland.Hide(false));
            }
            ActiveGuide(GuideID.Novice);
        }
        else
        {
            StartCoroutine(FirstIslandGuide());
        }
    }

    private IEnumerator FirstIslandGuide()
    {
        yield return 0;
    }

    public bool IsContainTargetKey(string key)
    {
        return _targets.ContainsKey(key);
    }

    /// <summary>
    /// Default scale of one; the offset overload below passes imageType as true.
    /// </summary>
    public void SetTarget(string key, Transform rectTransform)
    {
        _targets[key] = new GuideTarget(rectTransform, Vector2.one);
    }

    public void SetTarget(string key, Transform rectTransform, Vector2 scale)
    {
        _targets[key] = new GuideTarget(rectTransform, scale);
    }

    public void SetTarget(string key, Transform rectTransform, Vector2 scale, Vector3 screenOffset)
    {
        _targets[key] = new GuideTarget(rectTransform, scale, screenOffset, true);
    }

    public void SetTarget(string key, Transform rectTransform, Vector2 scale, Vector3 screenOffset, bool imageType)
    {
        _targets[key] = new GuideTarget(rectTransform, scale, screenOffset, imageType);
    }

    public void RemoveTarget(string key)
    {
        if (_targets.ContainsKey(key))
        {
            _targets.Remove(key);
        }
    }

    public GuideTarget GetTarget(string key)
    {
        // A null or empty key behaves like an unknown key and yields null.
        if (string.IsNullOrEmpty(key))
        {
            return null;
        }
        GuideTarget target;
        if (_targets.TryGetValue(key, out target))
            return target;
        return null;
    }

    public void ActiveGuide(GuideID guideId, object[] args = null)
    {
        // While any of these other guides is active the request is dropped, not deferred; callers
        // must ask again later.
        if (AngryBirdGuide.IsForceGuiding || MapGuide.IsForceGuiding || SuperWheelGuide.IsGuiding || DungeonGuide.IsForceGuiding || PuzzleGuide.IsGuiding)
            return;

        if (IsGuideFinish(guideId))
            return;

        // IDs whose case only breaks, and IDs with no case, queue nothing.
        switch (guideId)
        {
            case GuideID.Pet:
                StartGuide(new PetGuide());
                break;

            case GuideID.Dungeon:
                break;

            case GuideID.HandBook:
                StartGuide(new HandbookGuide());
                break;

            case GuideID.Map:
                break;

            case GuideID.MiniShield:
                break;

            case GuideID.Bet:
                break;

            case GuideID.AttackFriend:
                StartGuide(new AttackFriendsGuide());
                break;

            case GuideID.Novice:
                StartGuide(new NoviceGuide());
                break;

            case GuideID.OreIsland:
                break;

            case GuideID.UnionTask:
                StartGuide(new UnionTaskGuide());
                break;

            case GuideID.UseFishExt:
                break;
            case GuideID.NoviceMainTask:
                StartGuide(new NoviceMainTaskGuide());
                break;
            case GuideID.SendEnergy:
                StartGuide(new SendEnergyGuide());
                break;
            case GuideID.FucUnlock:
                StartGuide(new FucUnlockGuide());
                break;
            case GuideID.Union:
                StartGuide(new UnionGuide());
                break;
            case GuideID.Usectopus:
                StartGuide(new UseOctopusGuide());
                break;
            case GuideID.RoomChat:
                StartGuide(new RoomChatGuide());
                break;
            case GuideID.HandBookBefore:
                StartGuide(new HandBookBeforeGuide());
                break;
        }
    }

    private void StartGuide(GuideBase guideItem)
    {
        // A request for the guide already running is ignored, and a second request for a queued ID
        // keeps the first instance.
        if (_curGuide != null && _curGuide.GetGuideID() == guideItem.GetGuideID()) return;
        if (!_guideList.ContainsKey(guideItem.GetGuideID()))
            _guideList.Add(guideItem.GetGuideID(), guideItem);
        // Starts at once only when nothing is running; otherwise LateUpdate or ExitGuide picks it
        // up later.
        if (_curGuide == null)
            Execute();
    }

    private GuideBase _curGuide;

    /// <summary>
    /// Polling here starts a queued guide on the frame after the current one is cleared.
    /// </summary>
    void LateUpdate()
    {
        Execute();
    }

    private void Execute()
    {
        // Only one guide runs at a time, so nothing starts while _curGuide is set.
        if (_curGuide != null || _guideList.Count == 0) return;
        foreach (GuideBase item in _guideList.Values)
        {
            _curGuide = item;
            break;
        }
        if (_curGuide != null)
        {
            UIGuide.CurrentGuide = _curGuide.GetGuideID().ToString();
            _guideEvents.Clear();
            // The guide leaves the queue before it starts: its first step runs at once and may end
            // it, and ExitGuide then starts the next queued one. Clearing the events here means a
            // new guide never sees flags left by the previous one.
            _guideList.Remove(_curGuide.GetGuideID());
            ClearUIGrid();
            // The handle is kept so SkipGuide, ExitGuide and ResetData can stop the guide's
            // coroutine.
            _guideCoroutine = StartCoroutine(_curGuide.StartGuide());
        }
    }

    public void InvokeEvent(GuideEvent type, params object[] args)
    {
        // With no arguments the flag becomes true; otherwise args[0] must be a bool, so
        // InvokeEvent(e, false) stores false and a non-bool throws InvalidCastException.
        bool result = true;
        if (args == null || args.Length == 0)
        {
            result = true;
        }
        else
        {
            result = (bool)args[0];
        }

        // A repeated event overwrites the earlier value instead of adding a duplicate.
        if (_guideEvents.ContainsKey(type))
        {
            _guideEvents[type] = result;
        }
        else
        {
            _guideEvents.Add(type, result);
        }
    }

    public bool GetEventValue(GuideEvent type)
    {
        // Absent and false are indistinguishable to callers.
        if (!_guideEvents.ContainsKey(type))
        {
            return false;
        }
        return _guideEvents[type];
    }

    public void RemoveEvent(GuideEvent type)
    {
        // Removing an event that was never set does nothing.
        if (!_guideEvents.ContainsKey(type))
        {
            return;
        }
        _guideEvents.Remove(type);
    }

    public void SkipGuide()
    {
        // Acts only when a guide coroutine was started; it unlocks input, re-enables both buttons
        // and hides the guide UI.
        if (_guideCoroutine != null)
        {
            StopCoroutine(_guideCoroutine);
            Global.locked = false;
            clickAndSwipeEnabled = true;
            WheelButtonEnabled = true;
            BuildButtonEnabled = true;
            UIGuide.Instance.Hide();
        }
    }

    public bool IsGuideingById(GuideID guideId)
    {
        if (_curGuide == null)
            return false;

        return _curGuide.GetGuideID() == guideId && !_curGuide.IsCompleted;
    }

    public void StopGuide(GuideID id)
    {
        if (_curGuide == null)
            return;
        // Only the running guide is exited; a queued guide with the same ID stays in the queue.
        if (_curGuide.GetGuideID() == id)
        {
            _curGuide.Exit();
        }
    }

    private Coroutine _guideCoroutine;

    private void OnLogout(object obj)
    {
        // Reset runs first so the guide is exited and its coroutine stopped before the object, and
        // with it the listeners via OnDestroy, goes away.
        ResetData();
        DestroyImmediate(this.gameObject);
    }

    private void ResetData()
    {
        if (_curGuide != null)
        {
            // The guide is exited before the queue and flags are cleared.
            _curGuide.Exit();
            _curGuide = null;
        }
        _guideList.Clear();
        _guideEvents.Clear();

        if (_guideCoroutine != null)
        {
            StopCoroutine(_guideCoroutine);
            _guideCoroutine = null;
        }

        WheelButtonEnabled = true;
        BuildButtonEnabled = true;
        // Back to -1 so the next user's build flag is reloaded from PlayerPrefs.
        mIsGuidedToBuild = -1;

        if (UIGuide.Instance != null) UIGuide.Instance.Hide();
    }

    private void OnDestroy()
    {
        Destroy();
    }

    private void Destroy()
    {
        // GameStart is not removed here because OnGameStart removes itself when it fires.
        EventCenter.RemoveListener("Logout", OnLogout);
        RemoveListeners();
    }

    public void ExitGuide()
    {
        // Releases the camera and wheel button, clears the current guide and calls Execute, so the
        // next queued guide starts in the same call.
        Global.camera.locked = false;
        WheelButtonEnabled = true;
        StopCoroutine(_guideCoroutine);
        _guideCoroutine = null;
        _curGuide = null;
        UIGuide.CurrentGuide = string.Empty;
        Execute();
    }

    public void Update()
    {
        // Runs every frame; the hint logic returns early while any guide is current.
        FirstIslandGuideUpdate();
    }

    /// <summary>
    /// 清除操作网格
    /// 1，滑动动画
    /// 2，Finger手指动画
    /// </summary>
    private void ClearUIGrid()
    {
        // Hides the swipe and finger only when shown, so a new guide starts without stale hints.
        if (UIGuide.Instance != null)
        {
            if (!UIGuide.Instance.SwipeHidden())
                UIGuide.Instance.HideSwipe();
            if (!UIGuide.Instance.FingerHidden())
                UIGuide.Instance.HideFinger();
        }
    }

    /// <summary>
    /// 引导手指表现
    /// </summary>
    private void FirstIslandGuideUpdate()
    {
        // Hints apply only when no guide runs, the guide UI exists and the game is Playing.
        if (_curGuide != null) return;
        if (UIGuide.Instance == null) return;

        if (Global.gameStatus == GameStatus.Playing)
        {
            // 打开列表 或者 聊天室时 隐藏提示
            if (UIMenu.isShow || MonoSingleton<RoomChatMgr>.Instance.isShowingChatPanel || !clickAndSwipeEnabled
                || cameraStatus == CameraStatus.ToIsland || cameraStatus == CameraStatus.ToPlay || cameraStatus == CameraStatus.ToMapGold
                || Global.islandData.islandId != 1 || Global.islandData.isCompleted)
            {
                UIGuide.Instance.HideFinger();
                // The finger is always hidden here, but the swipe only while the main-task guide
                // is needed or outside the novice guide.
                if (NeedGuideMainTask || _guide == 0)
                    UIGuide.Instance.HideSwipe();
            }
            else if (_guide == 0)
            {
                if (cameraStatus == CameraStatus.Play)
                {
                    // 没有结算wheel 且 有能量 且 没有引导过 引导Wheel
                    if(Global.busy)
                    {
                        UIGuide.Instance.HideSwipe();
                        UIGuide.Instance.HideFinger();
                    } else if (Global.userData.Energy.ValueInt > 0 && Global.islandData.islandId == 1 && isNeedGuideWheel && WheelButtonEnabled)
                    {
                        // 显示轮盘引导
                        if (UIGuide.Instance.FingerHidden())
                            UIGuide.Instance.ShowFingerSyn("Wheel", 5);
                        //隐藏主界面的引导
                        UIGuide.Instance.HideFinger();
                        UIGuide.Instance.HideSwipe();
                    }
                    else if (UIIslandUpgrade.CanBuildNum > 0 && !UIMenu.isShow && Global.userData.Energy.ValueInt <= 0)
                    {
                        // 无能量 建筑未建满 出滑动提示
                        if (UIGuide.Instance.SwipeHidden())
                            UIGuide.Instance.ShowSwipe(true, 3f);
                        UIGuide.Instance.HideFinger();
                    }
                    else
                    {
                        UIGuide.Instance.HideSwipe();
                        UIGuide.Instance.HideFinger();
                    }
                }
                else if (cameraStatus == CameraStatus.Island)
                {
                    // 建筑已建满 有能量 出滑动提示
                    if (UIIslandUpgrade.CanBuildNum <= 0 && !Global.busy && !UIMenu.isShow && Global.userData.Energy.ValueInt > 0)
                    {
                        if (UIGuide.Instance.SwipeHidden())
                            UIGuide.Instance.ShowSwipe(false, 3f);
                    }
                    else
                        UIGuide.Instance.HideSwipe();

                    // The finger is hidden when nothing can be built, when BuildActiveComplete was
                    // never raised, or when the game is busy without BuildActive.
                    if (UIIslandUpgrade.CanBuildNum <= 0
                        || !GetEventValue(GuideEvent.BuildActiveComplete) //引导未结束
                        || (!GetEventValue(GuideEvent.BuildActive) && Global.busy) //地图编辑已开启且未编辑
                        )
                    {
                        UIGuide.Instance.HideFinger();
                    }
                    else
                    {
                        // The BuyBuilding target must be registered before either finger hint
                        // shows; with BuildActive set it points at BuyBuilding, otherwise at
                        // BuildButton when that button is visible.
                        GuideTarget buyBuilding = GetTarget("BuyBuilding");
                        if (buyBuilding != null)
                        {
                            if (UIGuide.Instance.FingerHidden())
                            {
                                if (GetEventValue(GuideEvent.BuildActive)) // 地图列表已打开时 提示目标
                                    UIGuide.Instance.ShowFinger("BuyBuilding", 1f);
                                else if (Global.buildButtonVisible)
                                    UIGuide.Instance.ShowFinger("BuildButton", 1f); // 否则 提示地图编辑
                            }
                        }
                        else
                        {
                            UIGuide.Instance.HideFinger();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 检测引导是否结束
    /// </summary>
    /// <param name="guideId"></param>
    /// <returns></returns>
    public bool IsGuideFinish(GuideID guideId)
    {
        // Reads the map without adding entries; an unknown ID returns false.
        return (_guideFinishList.ContainsKey(guideId) && _guideFinishList[guideId]);
    }

    /// <summary>
    /// 初始化引导完成状态
    /// </summary>
    /// <param name="bit"></param>
    public void InitGuideFinishData(int bit)
    {
        _guideFinishList.Clear();
        // Covers integer IDs 1 through count-1, reading bit i for ID i+1; for bit = 5 ("101") IDs
        // 1 and 3 are finished, ID 2 is not, and higher IDs read "0".
        int length = Enum.GetValues(typeof(GuideID)).Length;
        char[] charValue = Convert.ToString(bit, 2).ToCharArray();
        for (int i = 0; i < length - 1; i++)
        {
            GuideID guideId = (GuideID)(i + 1);
            _guideFinishList[guideId] = string.Equals(GetBitValue(charValue, i), "1");
        }
    }

    /// <summary>
    /// 获取二进制字符串值
    /// </summary>
    /// <param name="biChars"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private string GetBitValue(char[] biChars, int index)
    {
        // Indexes from the string's end so index 0 is the least significant bit; for "101" index 1
        // reads biChars[1], which is '0', and indexes past the length give "0".
        if (biChars.Length > index)
            return biChars[biChars.Length - index - 1].ToString();
        return "0";
    }

    public void ReportGuide(GuideID guideId)
    {
        // Fire-and-forget; IsGuideFinish stays false for this ID until the server replies
        // successfully.
        StartCoroutine(ReportGuideFinish(guideId));
    }

    /// <summary>
    /// 引导结束发送
    /// </summary>
    /// <param name="guideId"></param>
    /// <returns></returns>
    private IEnumerator ReportGuideFinish(GuideID guideId)
    {
        WWWForm data = new WWWForm();
        data.AddField("pos", (int)guideId);
        HTTPOperation http = HTTP.Submit("guideMark/set", data);
        yield return http;

        JsonData ret = http.GetJsonData();
        // On any non-zero result BadNetwork is called and the local flag is left unchanged.
        if (JsonUtils.GetRequestRet(ret) != 0)
        {
            NetUtils.BadNetwork();
            yield break;
        }

        // Only IDs already loaded by InitGuideFinishData are marked; an ID without an entry stays
        // unfinished locally.
        if (_guideFinishList.ContainsKey(guideId))
            _guideFinishList[guideId] = true;
    }
}
