/*
 * Holds game-wide state in static fields and properties: login data, the current islands, server
 * addresses, platform flags and cached scene objects. Cameras and the canvas are found by
 * GameObject name on first access and cached until Reset or a setter replaces them. Input blocking
 * uses counters: locked, maskActive, loadingActive and interactable each count nested requests.
 * Each change to them recomputes touch input, and the lock and interactable setters also update
 * canvas raycasts, from all counters together.
 */
using UnityEngine;
using DG.Tweening;
using Lean;

public class Global
{
    /// <summary>
    /// Reset replaces userData, wheelData and islandData with new objects, so a reference kept
    /// elsewhere still points at the old data.
    /// </summary>
    public static UserData userData = new UserData();
	public static TencentUserData tencentUserData = new TencentUserData();
    public static WheelData wheelData = new WheelData();
    public static IslandData islandData = new IslandData();
	public static MiniShieldData miniShieldData = new MiniShieldData();
    public static Island selfIsland = null;
    public static Island friendIsland = null;
    public static Island attackIsland = null;
    public static StealController stealController = null;
    public static Island[] stealIslands = null;
    public static bool mainUIVisible = false;
    public static bool buildButtonVisible = true;
    public static bool activityVisible = true;
    public static string CgiBaseUrl = null;
    public static string CdnUrl = null;
    public static string AssetBundleBaseUrl = null;
    public static string FeedUrl = null;
    public static string UpdateUrl = null;
    public static GameStatus gameStatus = GameStatus.Login;
    public static float seaPlaneY = -7.4844F;
    public static int autoLoginType = -1;
    public static int loginType = -1;
    private static GameCamera mCamera = null;
    private static Lean.LeanTouch mTouch = null;
    private static Camera mUICamera = null;
    private static Camera mUIEffectCamera = null;
    private static GameCanvas mCanvas = null;
    private static GameObject loading = null;
    private static GlobalAssets mAssets = null;
    private static Transform mMainScene = null;
    public static MainSceneStaticAssets mainSceneStaticAssets = null;
    public static bool isFindingNewIsland = false;
    public static bool needPetGuide = false;
    public static PhotoHeadData currentFriendsHeadData = new PhotoHeadData();
    public static Platform platform = Platform.Tencent;
    public static bool IsAppStoreVerify = false;
    public static bool IsHideShareEntry = false;
    public static string QQTargetUrl = string.Empty;
    public static bool OpenCustomerServiceEntrance = false;
    public static bool IsEnableSymCrypt = true;
    public static readonly string SymVersion = "1.0";
    public static readonly string SymKey = "YOUR_SYM_KEY";
    public static bool IsTencentPlatform{ get { return Platform.Tencent == platform;} }
    public static bool IsOasisPlatform{ get{ return Platform.Oasis == platform;} }
    public static bool GuestOpenWanted = true;
    public static bool newFriendInviteOtherScene = false;

    private static int lockTimes = 0;
    private static bool _isGuide = false;

    /// <summary>
    /// Returns shared state to its pre-login values. The four input counters are zeroed directly,
    /// so outstanding requests are dropped without raising events or recomputing canvas and touch
    /// flags. The camera and canvas caches are cleared and will be found by name again; the UI
    /// cameras, touch component and assets stay cached.
    /// </summary>
    public static void Reset()
    {
        userData = new UserData();
        wheelData = new WheelData();
        islandData = new IslandData();
        loginType = -1;
        gameStatus = GameStatus.Login;
        lockTimes = 0;
        maskActiveTimes = 0;
        loadingActiveTimes = 0;
        interactableTimes = 0;
        selfIsland = null;
        friendIsland = null;
        stealIslands = null;
        mCamera = null;
        mCanvas = null;
        mainUIVisible = false;
        buildButtonVisible = true;
        activityVisible = true;
        isFindingNewIsland = false;
    }

    /// <summary>
    /// Searches for "Main Camera" only while the cache is null; if nothing is found, null is
    /// returned and the search repeats on the next read. A destroyed camera also compares equal to
    /// null and triggers a new lookup.
    /// </summary>
    public static GameCamera camera
    {
        get
        {
            if (mCamera == null)
            {
                GameObject go = GameObject.Find("Main Camera");
                if (go != null)
                {
                    mCamera = go.GetComponent<GameCamera>();
                }
            }
            return mCamera;
        }
        set { mCamera = value; }
    }

    private static Lean.LeanTouch touch
    {
        get
        {
            if (mTouch == null && camera != null)
            {
                mTouch = camera.GetComponent<Lean.LeanTouch>();
            }
            return mTouch;
        }
    }

    /// <summary>
    /// Touch is enabled only with no lock held, no mask active and nothing blocking interaction;
    /// e.g. lockTimes 0 and maskActiveTimes 1 leave it disabled.
    /// </summary>
    private static void UpdateTouchEnable()
    {
        if (touch != null)
        {
            touch.enabled = !locked && !maskActive && interactable;
        }
    }

    public static Camera uiCamera
    {
        get
        {
            if (mUICamera == null)
            {
                GameObject go = GameObject.Find("UI Camera");
                if (go != null)
                {
                    mUICamera = go.GetComponent<Camera>();
                }
            }
            return mUICamera;
        }
        set { mUICamera = value; }
    }

    public static Camera uiEffectCamera
    {
        get
        {
            if (mUIEffectCamera == null)
            {
                GameObject go = GameObject.Find("UI Effect Camera");
                if (go != null)
                {
                    mUIEffectCamera = go.GetComponent<Camera>();
                }
            }
            return mUIEffectCamera;
        }
        set { mUIEffectCamera = value; }
    }

    /// <summary>
    /// The counter setters skip the raycast update while no canvas is found.
    /// </summary>
    public static GameCanvas canvas
    {
        get
        {
            if (mCanvas == null)
            {
                GameObject go = GameObject.Find("Canvas");
                if (go != null)
                {
                    mCanvas = go.GetComponent<GameCanvas>();
                }
            }
            return mCanvas;
        }
        set { mCanvas = value; }
    }

    public static bool isPopup
    {
        get { return Popup.popupActive; }
    }

    /// <summary>
    /// Reference-counted: true adds a hold, false releases one, and the game stays locked while any
    /// hold remains. Example: two trues then one false leave the count at 1, so locked reads true.
    /// A release with no hold clamps at 0 and skips the canvas update and the GameLocked event,
    /// whose argument is true when unlocked.
    /// </summary>
    public static bool locked
    {
        get { return lockTimes > 0; }
        set
        {
            lockTimes += value ? 1 : -1;
            if(lockTimes < 0)
            {
                lockTimes = 0;
            }
            else if(canvas != null)
            {
                canvas.blocksRaycasts = !locked && interactable;
                EventCenter.Invoke("GameLocked", !locked);
            }
            UpdateTouchEnable();
        }
    }

    public static bool IsGuide
    {
        get { return _isGuide; }
        set { _isGuide = value; }
    }

    public static bool busy
    {
        get {
            return maskActive || locked || isPopup || (camera != null && camera.focusing) || Wheel.playing || BetGuide.inGuide;
        }
    }
    /// <summary>
    /// Stricter than busy: it also needs a camera in Play status, the guide, inform and bet-guide
    /// flags to allow the button, and no reward display window. A null camera returns false before
    /// any later check runs.
    /// </summary>
    public static bool wheelButtonEnabled
    {
        get
        {
            return camera != null && camera.status == CameraStatus.Play && !maskActive && !locked && !isPopup && !camera.focusing && GuideMgr.Instance.WheelButtonEnabled && UIInform.wheelButonEnabled && BetGuide.wheelButtonEnabled
                && !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIDisplayReward);
        }
    }

    static int maskActiveTimes = 0;

    /// <summary>
    /// Counted like locked, but it leaves canvas raycasts alone; it only updates touch and raises
    /// InternalMaskActive. An underflow clamps to 0 and raises nothing.
    /// </summary>
    public static bool maskActive
    {
        get { return maskActiveTimes > 0; }
        set
        {
            maskActiveTimes += value ? 1 : -1;
            if (maskActiveTimes < 0)
            {
                maskActiveTimes = 0;
            }
            else
            {
                UpdateTouchEnable();
                EventCenter.Invoke("InternalMaskActive", maskActive);
            }
        }
    }

    static int loadingActiveTimes = 0;

    /// <summary>
    /// Each loading request also takes a lock by passing value to locked, so unmatched releases
    /// leave input blocked. The loading object is created from assets.loadingPrefab on the first
    /// activation after the canvas exists. It is parented under the canvas and moved last so it
    /// draws above other UI; later changes only toggle it.
    /// </summary>
    public static bool loadingActive
    {
        get { return loadingActiveTimes > 0; }
        set
        {
            loadingActiveTimes += value ? 1 : -1;
            if (loadingActiveTimes < 0)
            {
                Debug.LogError("GameLoading is not active.");
                loadingActiveTimes = 0;
            }
            else
            {
                locked = value;
                if (loading != null)
                {
                    loading.SetActive(loadingActive);
                }
                else if (loadingActive && canvas != null && assets != null)
                {
                    loading = GameObject.Instantiate(assets.loadingPrefab);
                    loading.transform.SetParent(canvas.transform, false);
                    loading.transform.SetAsLastSibling();
                }
            }
        }
    }

    static int interactableTimes = 0;

    /// <summary>
    /// Counts the opposite way: false adds a block, true removes one, and interaction is allowed
    /// only at zero. Example: false, false, true leaves 1, so interactable reads false.
    /// </summary>
    public static bool interactable
    {
        get { return interactableTimes == 0; }
        set
        {
            interactableTimes += value ? -1 : 1;
            if (interactableTimes < 0)
            {
                interactableTimes = 0;
            }
            else if (canvas != null)
            {
                canvas.blocksRaycasts = !locked && interactable;
            }
            UpdateTouchEnable();
        }
    }

    /// <summary>
    /// Created once and never cleared by Reset; its fields stay null until its load coroutines have
    /// run.
    /// </summary>
    public static GlobalAssets assets
    {
        get
        {
            if (mAssets == null)
            {
                mAssets = new GlobalAssets();
            }
            return mAssets;
        }
    }

    public static Transform mainScene
    {
        get
        {
            if (mMainScene == null)
            {
                GameObject go = new GameObject("Main Scene");
                mMainScene = go.transform;
            }
            return mMainScene;
        }
    }
    public static bool isGuest
    {
        get { return loginType == (int)LoginType.Guest || isTencentGuest; }
    }
    public static bool isTencentGuest
    {
        get { return (int)LoginType.iOSGuestTencent == loginType; }
    }

    public static bool isWeiXin
    {
        get { return loginType == (int)LoginType.WX; }
    }

    public static bool isQQ
    {
        get { return loginType == (int)LoginType.QQ; }
    }

    /// <summary>
    /// Head ids are 1-based and wrap over the loaded sprites; ids of 1 or less give the first.
    /// Example: 10 sprites, head 12 gives (12 − 1) % 10 = 1.
    /// </summary>
    public static Sprite GetHead(int head)
    {
        int index = Mathf.Max(0, head - 1) % assets.heads.Length;
        return assets.heads[index];
    }

    /// <summary>
    /// Flag ids are 1-based and wrap: with 6 flags, flag 7 gives (7 − 1) % 6 = 0.
    /// </summary>
    public static Sprite GetUnionFlag(int flag)
    {
        int index = (flag - 1) % assets.unionFlags.Length;
        return assets.unionFlags[index];
    }

    private static string mVersion = null;
    private static string mFullVersion = null;

    /// <summary>
    /// Cached once non-empty. On Android the configured debug version is used only when its code
    /// from Utils.GetVersionCode is higher than the application's.
    /// </summary>
    public static string version
    {
        get
        {
            if (string.IsNullOrEmpty(mVersion))
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
					mVersion = IOSNative.GetVersion();
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    if (Utils.GetVersionCode(Config.AndroidDebugVersion) > Utils.GetVersionCode(Application.version))
                    {
                        mVersion = Config.AndroidDebugVersion;
                    }
                    else
                    {
                        mVersion = Application.version;
                    }
                }
                else
                {
                    mVersion = Application.version;
                }
            }
            return mVersion;
        }
    }

    public static string fullVersion
    {
        get
        {
            if (string.IsNullOrEmpty(mFullVersion))
            {
                mFullVersion = version + "." + GameSettings.Instance.versionCode;
            }
            return mFullVersion;
        }
    }

    /// <summary>
    /// Refreshes UIIslandUpgrade.CanBuildNum first, then returns true only on island 1 or 2 while
    /// at least one building can be built.
    /// </summary>
    public static bool isShowQuitPreEvent
    {
        get
        {
            UIIslandUpgrade.CalculateBuildNum(null);
            if(Global.islandData.islandId != 1 && Global.islandData.islandId != 2)
            {
                if (Global.camera.status != CameraStatus.Play)
                    return false;
            }
            
            if((Global.islandData.islandId == 1 || Global.islandData.islandId == 2) && UIIslandUpgrade.CanBuildNum>0)
            {
                return true;
            }
            return false;
        }
    }
}
