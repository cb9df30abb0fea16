/*
 * Runs the login screen from startup until the game starts. At startup it runs the resource update
 * check behind a loading bar and may show a one-time test panel on the Tencent platform. It then
 * logs in automatically with a remembered login type or shows the login buttons. Every guest,
 * Facebook, QQ or WX login that succeeds with the provider ends in StartLogin, which loads the
 * main scene, posts the login request, reads the bundle config, loads the island bundles and
 * initializes game systems in a fixed order. Progress for five stages is kept in one dictionary
 * and combined with fixed weights. Update polls the bundle loads and pushes the weighted total to
 * the bar.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;
using XLua;
using LitJson;
using Holoville.HOTween;
using Msdk;

/// <summary>
/// One instance is kept at a time through mInstance. Failures go through OnLoginFail, which either
/// shows the buttons again or broadcasts Logout and destroys this object.
/// </summary>
public class LoginController : MonoBehaviour
{
	#region 初始化

	/// <summary>
	/// Each stage has a 0 to 1 entry in progress. Its weight in GetProgress fixes how much of the
	/// bar it fills.
	/// </summary>
	public enum ProgressKeys
	{
		Scene,
		Initialize,
		Login,
		AssetBundle,
		AssetBundleInitialize
	}
    /// <summary>
    /// Hashes each key by its integer value, so equal enum values always land in the same bucket.
    /// </summary>
    public struct ProgressKeysComparer : IEqualityComparer<ProgressKeys>
    {
        public bool Equals(ProgressKeys x, ProgressKeys y)
        {
            return x == y;
        }
        public int GetHashCode(ProgressKeys obj)
        {
            return (int)obj;
        }
    }
	/// <summary>
	/// Assigning status through the property updates the describe text and Global.gameStatus. None
	/// is the only value that maps to a non-signing game status.
	/// </summary>
	public enum LoginStatus
	{
		None,
		Facebook,
		QQ,
		WX,
		Login,
		LoadResource,
		InitializeGame
	}

	/// <summary>
	/// Holds the login prefab loaded by LoadScene. It is static so the loaded asset outlives the
	/// instance that the prefab creates, and OnDestroy unloads it.
	/// </summary>
	static GameAssetRequest request;

    private static LoginController mInstance;
	public Transform loadingPanel;
	public LoginButtons loginButtons;
    public Text describe;
    
    /// <summary>
    /// All five keys must exist before GetProgress or Update reads them. Awake adds them, so adding
    /// a key elsewhere would throw on a duplicate.
    /// </summary>
    Dictionary<ProgressKeys, float> progress = new Dictionary<ProgressKeys, float>(new ProgressKeysComparer());
	/// <summary>
	/// Filled together with bundleProgressWeights in StartLoadIslandAssets, so every bundle name in
	/// here also has a weight.
	/// </summary>
	Dictionary<string, AssetBundleOperation> bundleOperations = new Dictionary<string, AssetBundleOperation>();
	Dictionary<string, float> bundleProgressWeights = new Dictionary<string, float>();

    /// <summary>
    /// Below 0 the bar is not driven by Update. StartLogin sets it to 0, and Update stops
    /// recomputing once it reaches 1.
    /// </summary>
    float totalProgress = -1;
    /// <summary>
    /// Becomes true once any loading bundle is not cached. Only then does the describe text show
    /// the loading percentage.
    /// </summary>
    bool needShowProgress = false;

    // 在启动游戏界面指定了自动登录方式
    int autoLoginType = -1;

    /// <summary>
    /// A single WaitForSeconds instance reused as the 0.2 s pause between initialization steps.
    /// </summary>
    WaitForSeconds waitInterval = new WaitForSeconds(0.2f);

    LoadingProgress loading;
    
	/// <summary>
	/// mStatus already defaults to None, so the status assignment below hits the early return and
	/// leaves describe untouched.
	/// </summary>
	void Awake()
	{
        loading = loadingPanel.GetComponent<LoadingProgress>();
		loginButtons.gameObject.SetActive(false);
		progress.Add(ProgressKeys.Scene, 0);
		progress.Add(ProgressKeys.Initialize, 0);
		progress.Add(ProgressKeys.Login, 0);
		progress.Add(ProgressKeys.AssetBundle,0);
		progress.Add(ProgressKeys.AssetBundleInitialize, 0);
		status = LoginStatus.None;
	}
	
	/// <summary>
	/// Static, so only the first Start in the process falls back to the saved AutoLoginType
	/// preference.
	/// </summary>
	private static bool firstIn = true;
	private LoginStatus mStatus;

	IEnumerator Start()//初始化之开始函数
	{
        // Taken before the update check, so the two-second wait below also counts the time the
        // check used.
        float startTime = Time.time;
        yield return StartCoroutine(CheckUpdate());
        // 假加载
        yield return new WaitUntil(delegate () { return Time.time - startTime > 2; });
        // The key is only a flag and its stored value is empty. The panel therefore appears once
        // per install.
        if (Global.platform == Platform.Tencent && !PlayerPrefs.HasKey("HaveShowTencentTest"))
        {
            PlayerPrefs.SetString("HaveShowTencentTest", string.Empty);
            yield return ShowTencentTest();
        }
        if (firstIn)
        {
            // A value already placed in Global.autoLoginType wins. The saved preference is read
            // only when it is -1.
            if (Global.autoLoginType == -1)
                Global.autoLoginType = PlayerPrefs.GetInt("AutoLoginType", -1);
        }
        autoLoginType = Global.autoLoginType;
        // Cleared so a later instance, for example after logout, does not log in automatically
        // unless someone sets the value again.
        Global.autoLoginType = -1;
        // 0 is guest and 1 is Facebook. 3 and 4 are passed unchanged as the Tencent login type.
        // Any other value, including -1, shows the buttons.
        switch (autoLoginType)
        {
            case 0:
                GuestLogin();
                break;
            case 1:
                FBLogin();
                break;
            case 3:
            case 4:
                TencentLogin(autoLoginType);
                break;
            default:
                loginButtons.gameObject.SetActive(true);
                yield return loginButtons.Load();
                break;
        }
        firstIn = false;
	}
	void OnEnable()
	{
        // Listeners are added and removed with enable state, so a disabled controller, such as one
        // disabled by OnLogout, reacts to neither event.
        EventCenter.AddListener("GameStart", OnGameStart);
	    EventCenter.AddListener("Logout", OnLogout);
	}

	void OnDisable()
	{
        EventCenter.RemoveListener("GameStart", OnGameStart);
        EventCenter.RemoveListener("Logout", OnLogout);
	}

	void OnDestroy()
	{
		loginButtons = null;
		loadingPanel = null;
        request.Unload();
    }
    #endregion
    
    /// <summary>
    /// Steps the bar from 0 to a random 0.1 to 0.2 and lets UpdateCheckLoading animate it while the
    /// check runs. It then sets 1 and waits for the bar's finish callback. Last it fades the panel
    /// out, hides it and resets the bar for the login stages.
    /// </summary>
    IEnumerator CheckUpdate()
    {
        loading.SetProgress(0);
        var checkLoading = StartCoroutine(UpdateCheckLoading());
        loading.SetProgress(UnityEngine.Random.Range(0.1f, 0.2f));
        yield return StartCoroutine(UpdatePanel.CheckUpdate(false, false));
        // Stopped before the final value is set, because the looping coroutine would otherwise
        // overwrite the 1 on its next frame.
        StopCoroutine(checkLoading);
        var finish = false;
        loading.SetFinishCallback(() => finish = true);
        loading.SetProgress(1);
        yield return new WaitUntil(() => finish);

        // The wait matches the 0.2 s tween, so the panel is hidden only after it has faded out.
        HOTween.To(loading.canvasGroup, 0.2f, "alpha", 0);
        yield return new WaitForSeconds(0.2f);
        loadingPanel.gameObject.SetActive(false);
        loading.ResetProgress();
    }
    /// <summary>
    /// The first loop waits until any patch download is counted. The second loop maps download
    /// progress onto 0.3 to 1.0, so a patch at 0.5 shows 0.3 + 0.35 = 0.65. It never ends by
    /// itself, and CheckUpdate stops it.
    /// </summary>
    IEnumerator UpdateCheckLoading()
    {
        loadingPanel.gameObject.SetActive(true);
        describe.text = Language.GetText("Login.CheckUpdate");
        while (true)
        {
            if (ResourcePatchMgr.Instance.TotalDownloadCount > 0)
            {
                loading.SetProgress(0.3f);
                describe.text = Language.GetText("Login.DownloadResource");
                break;
            }
            yield return null;
        }

        while (true)
        {
            loading.SetProgress(0.3f + ResourcePatchMgr.Instance.PatchDownloadProgress * 0.7f);
            yield return null;
        }
    }
	void Update()
	{
        // Runs only between StartLogin setting 0 and the weighted total reaching 1.
        if (totalProgress >= 0 && totalProgress < 1)
        {
            if (progress[ProgressKeys.AssetBundle] < 1)
            {
                UpdateBundleLoadingProgress();
            }
            UpdateProgress();
        }  
	}

	/// <summary>
	/// Computes a weight-averaged bundle progress. Weights 2 and 1 with progress 0.5 and 1 give (1
	/// + 1) / 3 ≈ 0.67. A finished load with an error fails the login before progress is written.
	/// </summary>
	void UpdateBundleLoadingProgress()
	{
		float sum = 0;
		float result = 0;
        if (bundleOperations.Count <= 0)
        {
            return;
        }
        using (var enumerator = bundleOperations.GetEnumerator()) {
			while (enumerator.MoveNext()) {
				float weight = bundleProgressWeights[enumerator.Current.Key];
				sum += weight;
				result += bundleOperations[enumerator.Current.Key].progress * weight;
                if (enumerator.Current.Value.isDone)
                {
                    if (!string.IsNullOrEmpty(enumerator.Current.Value.error))
                    {
                        Debug.LogError(string.Format("Login failed: Load Asset Bundle failed. AssetBundle Name:{0}  Error:{1}", enumerator.Current.Key, enumerator.Current.Value.error));
                        OnLoginFail(true);
                        return;
                    }
                }
                if (!needShowProgress)
                {
                    // Any single uncached bundle turns on the percentage display for the rest of
                    // the load.
                    if (!AssetBundleManager.IsCached(enumerator.Current.Key)) needShowProgress = true;
                }
			}
		}
		// Guards against dividing by zero when every weight is 0, in which case result also stays
		// 0.
		if (sum > 0)
			result /= sum;
        progress[ProgressKeys.AssetBundle] = result;
        if (status == LoginStatus.LoadResource && needShowProgress)
            describe.text = string.Format(Language.GetText("Login.loadingResources1"), (int)(result * 100));
	}
	#region 登录按钮事件

	#region Guest Login
	/// <summary>
	/// Instantiates the login prefab into a persistent object, replaces any earlier controller and
	/// loads scene 1 before enabling the new one.
	/// </summary>
	public static IEnumerator LoadScene(bool isLogout)
    {
        request = GameAssets.LoadAsync<GameObject>("Login/Login");
		yield return request;
		GameObject go = Instantiate(request.asset as GameObject);
		DontDestroyOnLoad(go);
		if (mInstance != null)
			Destroy(mInstance.gameObject);
		mInstance = go.GetComponent<LoginController>();
		// Kept disabled until scene 1 has loaded and a frame has passed. Start first runs when the
		// component becomes enabled, so the login flow cannot begin earlier.
		mInstance.enabled = false;
        if (isLogout)
            yield return new WaitForSeconds(0.3f);
        SceneManager.LoadScene(1);
        yield return 0;
        mInstance.enabled = true;
	}
    /// <summary>
    /// Waits until the panel object is destroyed, then unloads its asset. Start does not continue
    /// until this returns.
    /// </summary>
    IEnumerator ShowTencentTest()
    {
        var request = GameAssets.LoadAsync<GameObject>("Common/UI/TencentTestPanel");
        yield return request;
        var go = Instantiate(request.asset as GameObject);
        var popup = go.GetComponentInChildren<Popup>();
        yield return popup.Show(true);
        yield return new WaitWhile(() => go != null);
        request.Unload();
    }
    /// <summary>
    /// 游客登录上面按钮回调
    /// </summary>
    public void OnGuestLogin()
    {
        // A saved Facebook nick leads to the panel that shows the saved character. Otherwise the
        // Facebook reminder is shown. Both panels can still end in a guest or Facebook login.
        if (PlayerPrefs.HasKey("Facebook.nick"))
        {
            StartCoroutine(AnotherSave());
        }
        else
        {
            StartCoroutine(FbRemind());
        }
    }
    #region 分享fb弹窗
    /// <summary>
    /// Wires cancel to guest login, confirm to Facebook login and close back to the buttons. It
    /// waits until the panel is destroyed or deactivated, then unloads the prefab.
    /// </summary>
    IEnumerator FbRemind()
    {
        loginButtons.gameObject.SetActive(false);
        var request = GameAssets.LoadAsync<GameObject>("FBRemind/FbRemind");
        yield return request;
        var go = Instantiate(request.asset as GameObject) as GameObject;
        FbRemind _fbRemind = go.GetComponent<FbRemind>();
        _fbRemind.OnCancel = GuestLogin;
        _fbRemind.OnConfirm = FBLogin;
        _fbRemind.OnClose = ReturnLogin;
        _fbRemind.Show();
        yield return new WaitWhile(() => go != null && go.activeSelf);
        request.Unload();
    }
    #endregion
    /// <summary>
    /// Starts a guest login directly, with no provider step, and sets Global.loginType before
    /// StartLogin reads it.
    /// </summary>
    void GuestLogin()
    {
        loadingPanel.gameObject.SetActive(true);
        loginButtons.gameObject.SetActive(false);
        WWWForm form = new WWWForm();
        form.AddField("loginType", (int)LoginType.Guest);
        Global.loginType = (int)LoginType.Guest;
        StartCoroutine(StartLogin(form));
    }

    #region 保存下角色
    /// <summary>
    /// Unlike FbRemind, this panel is parented under this controller. It shows the saved nick and a
    /// star count that defaults to 0.
    /// </summary>
    IEnumerator AnotherSave()
    {
        loginButtons.gameObject.SetActive(false);
        var request = GameAssets.LoadAsync<GameObject>("Spine3/AnotherSavePanel");
        yield return request;
        var go = Instantiate(request.asset as GameObject) as GameObject;
        go.transform.SetParent(transform, false);
        AnotherSavePanel _fbRemind = go.GetComponent<AnotherSavePanel>();
        _fbRemind.OnCancel = GuestLogin;
        _fbRemind.OnConfirm = FBLogin;
        _fbRemind.OnClose = ReturnLogin;
        _fbRemind.Show(PlayerPrefs.GetString("Facebook.nick"), PlayerPrefs.GetInt("Facebook.star", 0));
        yield return new WaitWhile(() => go != null && go.activeSelf);
        request.Unload();
    }

    #endregion

    #endregion

    #region Facebook Login

    public void OnFBLogin()
    {
        FBLogin();
    }

    /// <summary>
    /// The status setter shows the connecting text. The Facebook result arrives through the two
    /// callbacks below.
    /// </summary>
    void FBLogin()
    {
        loadingPanel.gameObject.SetActive(true);
        loginButtons.gameObject.SetActive(false);
        status = LoginStatus.Facebook;
        Global.loginType = (int)LoginType.Facebook;
        FacebookDelegate.Login(OnFBLoginSuccess, OnFBLoginFail );
    }

    /// <summary>
    /// Sends the Facebook access token together with the fields FacebookDelegate adds.
    /// </summary>
    void OnFBLoginSuccess()
    {
		WWWForm form = new WWWForm();
		form.AddField("loginType", (int)LoginType.Facebook);
        form.AddField("access_token", FacebookDelegate.AccessToken);
        FacebookDelegate.AddFields(form);
		StartCoroutine(StartLogin(form));
    }
    /// <summary>
    /// A cancel only logs, while other errors also log out of Facebook. Both cases return to the
    /// buttons without a game logout.
    /// </summary>
    void OnFBLoginFail(bool cancelled, string error)
    {
        if (cancelled)
        {
            Debug.Log("Login failed: UserCanceled");
        }
        else
        {
            FacebookDelegate.Logout();
        }
        OnLoginFail(false, Language.GetText("Common.connectFBFailed"));
    }
    #endregion

    #region Tencent Login

    public void OnQQLogin()
    {
        TencentLogin((int)LoginType.QQ);
    }
    public void OnWXLogin()
    {
        TencentLogin((int)LoginType.WX);
    }

    void TencentLogin(int loginType)
    {
        // In the editor this override replaces the Tencent login with a guest login.
        if (Application.isEditor && HardCode.Editor_UseGuestOnTencent())
        {
            GuestLogin();
            return;
        }
        Global.loginType = (int)loginType;
        // Any value other than QQ is shown as WX.
        status = loginType == (int)LoginType.QQ ? LoginStatus.QQ : LoginStatus.WX;
        loadingPanel.gameObject.SetActive(true);
        loginButtons.gameObject.SetActive(false);
        TencentDelegate.Instance.Login(loginType, OnTencentLoginSuccess, OnTencentLoginFail);
    }

    void OnTencentLoginSuccess(TencentUserData user)
    {
        // StartLogin runs up to its first yield before the Android Midas initialization below.
        StartCoroutine(StartLogin(TencentDelegate.CreateMsdkLoginForm(user)));
        if (Utils.IsAndroid())
            AndroidNative.MidasInit();
    }

    void OnTencentLoginFail(bool isCancel)
    {
        // The message key depends on Global.loginType, so it needs the value TencentLogin set.
        string text = Global.loginType == (int)LoginType.WX ? "Tencent.WXLoginFailed" : "Tencent.QQLoginFailed";
        if (isCancel)
        {
            text = Global.loginType == (int)LoginType.WX ? "Tencent.WXLoginCanceled" : "Tencent.QQLoginCanceled";
        }
        OnLoginFail(false, Language.GetText(text));
    }
    #endregion
    #endregion
    /// <summary>
    /// The shared login sequence. Its stages fill progress in order: scene, UI, login, bundles and
    /// game init. On success it saves the login type and fires GameStart once the bar finishes.
    /// </summary>
    IEnumerator StartLogin(WWWForm form)
    {
        status = LoginStatus.Login;
        // The half-second delay applies only to a guest login picked by hand outside the Tencent
        // platform.
        if (Global.platform != Platform.Tencent && autoLoginType == -1 && Global.loginType == (int)LoginType.Guest)
        {
            yield return new WaitForSeconds(0.5f);
        }
        // Switching from -1 to 0 starts Update driving the bar.
        totalProgress = 0;
        yield return LoadAssetsAndMainScene();
        // UI initialization runs alongside the login request and is only awaited after the
        // manifest is parsed.
        var reportPerformance= StartCoroutine(InitializeMainUI());
        yield return LoginRequest(form);
        // Login progress stays 0 when LoginRequest gave up. OnLoginFail has already run, so the
        // sequence just stops.
        if (progress[ProgressKeys.Login] != 1)
            yield break;
        
        //加载 Manifest 文件
        status = LoginStatus.LoadResource;
        yield return AssetBundleManager.ParseIslandAssets(Global.userData.assetBundlesConfig);
        yield return Wheel.Download_SuperWheelConfig();
        // Both the island config and the manifest must be ready before bundles can be named and
        // loaded.
        if (!AssetBundleManager.isInitialized)
        {
            Debug.LogError("Login failed: Load config or manifest failed.");
            ReportLogin("LoginFailed", "manifest");
            OnLoginFail(true);
            yield break;
        }
        GuideServer.ReportForLogin(2);
        yield return reportPerformance;
        StartLoadIslandAssets();
        // Waits for the weighted bundle progress to reach exactly 1. A bundle error destroys this
        // object through OnLoginFail, which also ends this coroutine.
        while (progress[ProgressKeys.AssetBundle] != 1)
        {
            yield return null;
        }
        GuideServer.ReportForLogin(3);
        status = LoginStatus.InitializeGame;
        yield return InitGameLogic();
        // Saved so the next first Start can log in the same way automatically.
        PlayerPrefs.SetInt("AutoLoginType", Global.loginType);
        // GameStart fires only after the bar finishes animating to its last value.
        loading.SetFinishCallback(
            () => { EventCenter.Invoke("GameStart", null); });
    }

    private void OnLogout(object args)
    {
        // Disabling stops Update and, through OnDisable, removes both event listeners.
        enabled = false;
    }

    /// <summary>
    /// Preloads audio and assets, loads scene 2 and builds the Background object under
    /// Global.mainScene before marking the scene stage done.
    /// </summary>
    IEnumerator LoadAssetsAndMainScene()
    {
        AudioPlayer.Instance.Preload();
        yield return Global.assets.LoadAssets();
        yield return SceneManager.LoadSceneAsync(2);
        GameObject bgGo = new GameObject("Background");
        bgGo.transform.SetParent(Global.mainScene);
        Background bg = bgGo.AddComponent<Background>();
        yield return bg.Initialize();
        progress[ProgressKeys.Scene] = 1;
        yield return null;
    }

    /// <summary>
    /// Initializes the two main UI parts with short pauses, then marks the Initialize stage done.
    /// </summary>
    IEnumerator InitializeMainUI()
    {
        yield return waitInterval;
        UIMain.Initialize();
        yield return waitInterval;
        UIMenu.Initialize();
        yield return waitInterval;
        progress[ProgressKeys.Initialize] = 1;
    }

	//读了Manifest就可以开始加载AB了
	void StartLoadIslandAssets()
	{
        int islandId = Global.islandData.islandId;
        IslandAsset islandAsset = AssetBundleManager.islandAssets[islandId];
        ScenesAssets scenesAssets = AssetBundleManager.scenesAssets[MapModel.GetSceneNumFromIslandNum(islandId)];
        // Four bundles load at once: island, island UI, wheel, and the main scene for this
        // island's scene number.
        string[] bundleNames = new string[] { islandAsset.islandAssetBundle, islandAsset.uiIslandAssetBundle, islandAsset.wheelAssetBundle, scenesAssets.mainSceneAssetBundle };
        foreach (string bundleName in bundleNames)
        {
            // Dictionary.Add throws if two of these names are equal.
            bundleProgressWeights.Add(bundleName, AssetBundleManager.GetWeight(bundleName));
            bundleOperations.Add(bundleName, AssetBundleManager.Load(bundleName));
        }
	}
    /// <summary>
    /// Each step is awaited in order, with short pauses between them. The AssetBundleInitialize
    /// stage is set only at the very end.
    /// </summary>
    IEnumerator InitGameLogic()
    {
        yield return NewbieGuide.Initialize();
        yield return NewbieGuide.InitMapView();

        yield return waitInterval;
        yield return UILeftPanel.Initialize();
        yield return Wheel.Initialize();

        yield return waitInterval;
        Global.selfIsland.data = Global.islandData;
        yield return Global.selfIsland.CreatIsland();
        yield return waitInterval;
        yield return UIIslandUpgrade.Initialize();

        yield return waitInterval;
        yield return BigMapScene.Init();
        yield return waitInterval;

        yield return SharkAssistant.Init();
        yield return waitInterval;
        
        //先加载BigMap和预加载其他ui后再加载活动中心
        yield return ActivityCenter.Initialize();
        yield return waitInterval;

        if(Global.userData.beyondFriend != null)
        {
            // Started without waiting, so game init can finish before this button is ready.
            StartCoroutine(BeyondFriendButton.Initialize());
            yield return waitInterval;
        }
        progress[ProgressKeys.AssetBundleInitialize] = 1;
    }

    IEnumerator LoginRequest(WWWForm form)
    {
        // Device and platform fields are added to whatever form the login path built.
        form.AddField("deviceToken", Global.userData.UserDeviceToken);
        form.AddField("deviceModel", SystemInfo.deviceModel);
        form.AddField("openudid", NativeInterface.deviceUniqueIdentifier);
        form.AddField("assetBundlesFolder", Utils.GetPlatformFolder());
        if (Global.platform == Platform.Tencent)
        {
            form.AddField("RegChannel", WGPlatform.Instance.WGGetRegisterChannelId());
            form.AddField("LoginChannel", WGPlatform.Instance.WGGetChannelId());
            form.AddField("TelecomOper", AndroidNative.GetOperatorName());
            form.AddField("Network", AndroidNative.GetNetworkType());
        }
        string errorMsg = null;
        int retryCount = 0;
        // Tries at most two times. A successful reply breaks out, and a second failure ends the
        // coroutine through OnLoginFail.
        for (; ; )
        {
            HTTPOperation request = HTTP.Submit("game/login/", form);
            yield return request;
            JsonData data = request.GetJsonData();
            // A reply without ret reads as int.MinValue and counts as a failure.
            if (JsonUtils.GetInt(data, "ret", int.MinValue) != 0)
            {
                JsonData ret = JsonUtils.GetJson(data, "ret");
                if (!string.IsNullOrEmpty(request.error))
                {
                    ReportLogin("LoginFailed", request.error);
                    Debug.LogError("Login request failed: " + request.GetErrorLog());
                }
                else if (ret != null)
                {
                    int result = JsonUtils.ToInt(ret);
                    if (result == -10001)
                    {
                        //屏蔽
                        errorMsg = JsonUtils.GetString(data, "msg", string.Empty).Replace("\r", " ").Replace("\n", " ");
                    }
                    else if (result == 1)
                    {
                        // ret 1 also logs out of Facebook before the failure is reported.
                        FacebookDelegate.Logout();
                    }
                    ReportLogin("LoginFailed", "ret:" + result);
                    Debug.LogError("Login request failed: ret=" + result);
                }
                else if (!string.IsNullOrEmpty(request.text))
                {
                    Debug.LogError("Login request failed: " + request.text);
                    ReportLogin("LoginFailed", request.text);
                }
                else
                {
                    Debug.LogError("Login request failed:  unknown error.");
                    ReportLogin("LoginFailed", "unknown error");
                }
                if (++retryCount == 2)
                {
                    // The tips panel, rather than the top tip, is used only when the last reply's
                    // ret was -10001.
                    OnLoginFail(true, errorMsg, ret != null && JsonUtils.ToInt(ret) == -10001);
                    yield break;
                }                
			}
            else
            {
                // Only a reply with ret 0 gets here. LoginSuccess listeners receive the full JSON
                // reply.
                PushDelegate.SetBackgroundStatus(JsonUtils.GetInt(data, "isOPush", int.MinValue));
                EventCenter.Invoke("LoginSuccess", data);
                break;
            }
        }
        GuideServer.ReportForLogin(1);
        progress[ProgressKeys.Login] = 1;

        TssGameHelper.LoginSuccess();
    }

    void UpdateProgress()
    {
        // The bar is updated only when the weighted total changes.
        float tP = GetProgress();
        if (tP != totalProgress)
        {
            totalProgress = tP;
            loading.SetProgress(totalProgress);
        }
    }

    /// <summary>
    /// The weights add up to 1. With scene, UI and login done and bundles at half, the total is
    /// 0.15 + 0.15 + 0.2 + 0.15 = 0.65.
    /// </summary>
    float GetProgress()
    {
        return
             0.15f * progress[ProgressKeys.Scene] +
             0.15f * progress[ProgressKeys.Initialize] +
             0.2f * progress[ProgressKeys.Login] +
             0.3f * progress[ProgressKeys.AssetBundle] +
             0.2f * progress[ProgressKeys.AssetBundleInitialize];
    }

    void OnGameStart(object args)
    {
        Global.camera.cameraEnabled = true;
        // Started through CoroutineProxy instead of StartCoroutine on this component.
        CoroutineProxy.Start(FadeOutLoading());
    }

    /// <summary>
    /// Fades this object's CanvasGroup from 1 to 0 over one second, then destroys the object.
    /// </summary>
    IEnumerator FadeOutLoading()
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1;
        var anim = HOTween.To(canvasGroup, 1, new TweenParms().Prop("alpha", 0));
        while (!anim.isComplete)
        {
            yield return null;
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Shows the given message, or the generic login failure text when it is null or empty.
    /// needLogout broadcasts Logout and destroys this object. Otherwise the buttons are shown
    /// again.
    /// </summary>
    void OnLoginFail(bool needLogout, string message = null, bool showTipsPanel = false)
    {
        if (showTipsPanel)
        {
            TipsPanel.Show(string.IsNullOrEmpty(message) ? Language.GetText("Common.loginFail") : message, null);
        }
        else
        {
            TopTip.Show(string.IsNullOrEmpty(message) ? Language.GetText("Common.loginFail") : message);
        }
        if (needLogout)
        {
            EventCenter.Invoke("Logout", null);
            Destroy(gameObject);
        }
        else
        {
            ReturnLogin();
        }
        // Resets to None last, which also sets Global.gameStatus back to None and clears describe.
        status = LoginStatus.None;
    }

    /// <summary>
    /// Used by both the failure path and the close callbacks of the two reminder panels.
    /// </summary>
    void ReturnLogin()
    {
        loginButtons.gameObject.SetActive(true);
        loadingPanel.gameObject.SetActive(false);
        StartCoroutine(loginButtons.Load());
    }

    LoginStatus status
    {
        get { return mStatus; }
        set
        {
            // Repeated assignments of the same value change neither the text nor
            // Global.gameStatus.
            if (mStatus == value)
                return;
            mStatus = value;
            Global.gameStatus = mStatus == LoginStatus.None ? GameStatus.None : GameStatus.Signing;
            switch (mStatus)
            {
                case LoginStatus.Facebook:
                    describe.text = Language.GetText("Login.connectToFacebook");
                    break;
                case LoginStatus.QQ:
                    describe.text = Language.GetText("Tencent.connectToQQ");
                    break;
                case LoginStatus.WX:
                    describe.text = Language.GetText("Tencent.connectToWX");
                    break;
                case LoginStatus.Login:
                    describe.text = Language.GetText("Login.prepareLogin");
                    break;
                case LoginStatus.LoadResource:
                    describe.text = Language.GetText("Login.loadingResources0");
                    break;
                case LoginStatus.InitializeGame:
                    describe.text = Language.GetText("Login.initializeGame");
                    break;
                default:
                    describe.text = string.Empty;
                    break;
            }
        }
    }

    /// <summary>
    /// Sends a loginProgress report without waiting for the reply. The error field is left out when
    /// it is empty.
    /// </summary>
    void ReportLogin(string subType, string error = "")
    {
        WWWForm form = new WWWForm();
        form.AddField("type", "loginProgress");
        form.AddField("subType", subType);
        if (!string.IsNullOrEmpty(error))
        {
            form.AddField("error", error);
        }
        HTTP.Submit("report/info/", form);
    }
}
