/*
 * Drives the whole login flow as a MonoBehaviour singleton. First it opens UILogin and switches to
 * the login scene. On a login request it checks for updates, authenticates through the platform
 * from LoginPlatformManager, and posts the login form to the game server. It then loads assets,
 * the main scene, island assets and game modules. Progress goes into a GameLoadingProgress, whose
 * slots the stages fill and which Update copies to the UI each time it changes. Every failure goes
 * through ProcessLoginFail, and ChangeToLoginScenePhase1 must run before any status change,
 * because ChangeLoginStatus uses _loginUI.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
using System.Text;
using UnityEngine.SceneManagement;

/// <summary>
/// 游戏开始时的一切启动项
/// </summary>
public class LoginMgr : MonoBehaviour
{
    //游戏加载的每个阶段，每个阶段分配的加载进度比重不同
    public enum LoginStatus
    {
        None,
        CheckUpgrade,       //MarkPageAndSDK,在passportsdk调起账户登录界面，并上报点
        PlatformAuth,       //三方平台认证
        Login,              //登陆到game server，若未注册则新建角色
        LoadResource,       //加载ab包中的数据及进入岛屿场景
        InitializeGame,     //绘制界面，初始化模块/脚本
    }

    /// <summary>
    /// Starts at None, the enum's default, so the ChangeLoginStatus call in Awake returns early and
    /// does not touch _loginUI, which is still null at that point.
    /// </summary>
    private LoginStatus _status;
    private UILogin _loginUI;
    private AssetsLoaderOnLogin _assetLoader = new AssetsLoaderOnLogin();
    private GameLoadingProgress _loadProgress;
    private IslandAssetsLoader _islandAssetsLoader;

    /// <summary>
    /// Carries LoginRequest's success back to LoginToGameServer, since a coroutine cannot return a
    /// value.
    /// </summary>
    private CoroutineResult _coroutineRet = new CoroutineResult();
    /// <summary>
    /// Server reply kept from a successful login; LoginToGameServer later reads the AssetBundles
    /// and ActionBundles settings from it.
    /// </summary>
    private JsonData _loginJson;

    //获取LoginMgr单例，方便其它脚本访问
    public static LoginMgr Instance { get; private set; }

    //防止过度登录
    public ForbidLogin OverloadProtecter { get; private set; }

    private void Awake()
    {
        Instance = this;
        ChangeLoginStatus(LoginStatus.None);

        OverloadProtecter = new ForbidLogin();
    }

    //把UILogin从AssetBundle中下载下来 
    public IEnumerator ChangeToLoginScenePhase1()
    {
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UILogin, null, null);
        _loginUI = MonoSingleton<UIManager>.Instance.GetWinInstance(WinID.UILogin) as UILogin;
        // The window script stays disabled until phase 2 has loaded the login scene.
        _loginUI.enabled = false;
    }

    public IEnumerator ChangeToLoginScenePhase2(bool isLogout)
    {
        if (isLogout)
        {
            yield return new WaitForSeconds(0.3f);
        }

        SceneManager.LoadScene((int)SceneType.Login);
        // Waits one frame so the scene loaded by LoadScene is in place before UILogin is enabled
        // again.
        yield return null;

        _loginUI.enabled = true;
    }

    public IEnumerator ChangeToLoginScene(bool isLogout)
    {
        // Phase 1 assigns _loginUI, so ShowOrHideLoginSpine only reaches the window when called
        // after it.
        yield return ChangeToLoginScenePhase1();
        //修改业务逻辑放在Login.cs OnLoginSceneActivated
        ShowOrHideLoginSpine(true);

        yield return ChangeToLoginScenePhase2(isLogout);
    }

    public void LoginByType(int loginType)
    {
        // In the editor a hard-coded switch forces guest login and skips the update check.
        if (Application.isEditor && HardCode.Editor_UseGuestOnTencent())
        {
            Login(LoginType.Guest);
            return;
        }

        // A guest login on the Oasis platform is handed to the login UI, which is told whether a
        // Facebook nickname is stored in PlayerPrefs.
        if (loginType == LoginType.Guest && Global.IsOasisPlatform)
        {
            _loginUI.HandleFbGuestLogin(PlayerPrefs.HasKey("Facebook.nick"));
        }
        else
        {
            if (GameUpdateController.Instance.IsCheckUpdateSuccess)
            {
                Login(loginType);
            }
            else
            {
                // The update check is sent again, with the loading view shown. If it still fails,
                // ProcessLoginFail(false) brings the login button back without logging out.
                ChangeLoginUIElements(true);
                //添加检查更新
                StartCoroutine(GameUpdateController.Instance.SendCheckUpdateRequest(verInfo =>
                {
                    if (!GameUpdateController.Instance.IsCheckUpdateSuccess)
                    {
                        ProcessLoginFail(false);
                        return;
                    }
                    Login(loginType);
                })
                );
            }
        }
    }

    private void Login(int loginType)
    {
        ChangeLoginUIElements(true);

        Global.loginType = loginType;
        ChangeLoginStatus(LoginStatus.PlatformAuth);

        // When SwitchPlatform returns null, no login callback follows.
        ILoginPlatform platform = LoginPlatformManager.Instance.SwitchPlatform(loginType);
        if (platform != null)
        {
            platform.Login(OnPlatformLoginSuccess, OnPlatformLoginFail, false);
        }
    }

    private void OnPlatformLoginFail(bool isCancel, string error)
    {
        // A cancel skips the platform cleanup and the failure feedback. Both paths show a tip
        // chosen by isCancel and return to the login button without logging out.
        if (!isCancel)
        {
            LoginPlatformManager.Instance.CurrentLoginPlatform.PostProcessLoginFail();
            new OperationFailureFeedbackController(OperationFailureFeedbackType.Login);
        }
        ProcessLoginFail(false, Language.GetText(LoginPlatformManager.Instance.CurrentLoginPlatform.GetLoginFailTipsKey(isCancel)));
    }

    private void OnPlatformLoginSuccess(LoginUserDataBase userData)
    {
        StartCoroutine(LoginToGameServer(LoginPlatformManager.Instance.CurrentLoginPlatform.CreateLoginForm(userData)));
    }

    private IEnumerator LoginToGameServer(WWWForm form)
    {
        ChangeLoginStatus(LoginStatus.Login);
        // Each server login attempt gets a fresh progress tracker, which the later stages fill
        // slot by slot.
        _loadProgress = new GameLoadingProgress();

        _coroutineRet.SetResult(false, null);
        yield return LoginRequest(form);
        if (!_coroutineRet.result)
        {
            yield break;
        }

        ChangeLoginStatus(LoginStatus.LoadResource);
        yield return _assetLoader.LoadAssetsAndGoToMainScene(_loadProgress);
        yield return _assetLoader.LoadAndInitializeMainUI(_loadProgress);
        
        // Missing keys fall back to empty strings, and ParseIslandAssets is given them that way.
        string assetBundleConfig = JsonUtils.GetString(_loginJson, "AssetBundles", string.Empty);
        string actionBundleConfig = JsonUtils.GetString(_loginJson, "ActionBundles", string.Empty);
        yield return AssetBundleManager.ParseIslandAssets(assetBundleConfig, actionBundleConfig);
        if (!AssetBundleManager.isInitialized)
        {
            Debug.LogError("Login failed: Load config or manifest failed.");
            // A failure from here on counts as a failed login and logs the player out.
            ProcessLoginFail(true);
            yield break;
        }

        yield return Wheel.Download_SuperWheelConfig();
        GuideServerNew.ReportForLogin((int)LoginResourceProgressItem.ComponentsAndData);
        _islandAssetsLoader = new IslandAssetsLoader(Global.islandData.islandId, OnIslandLoadingProgress);
        yield return _islandAssetsLoader;
        if (!string.IsNullOrEmpty(_islandAssetsLoader.Error))
        {
            Debug.LogError(_islandAssetsLoader.Error);
            ProcessLoginFail(true);
            yield break;
        }
        // Clearing the loader makes OnIslandLoadingProgress ignore any later callbacks.
        _islandAssetsLoader = null;

        GuideServerNew.ReportForLogin((int)LoginResourceProgressItem.Island);
        ChangeLoginStatus(LoginStatus.InitializeGame);
        yield return _assetLoader.LoadAndInitGameModules(_loadProgress);


        // Guests are not saved as the automatic login type.
        if (!Global.isGuest)
        {
            PlayerPrefs.SetInt("AutoLoginType", Global.loginType);
        }

        // The game starts only when the login UI reports that its loading has finished, through
        // StartGameOnLoginFinish.
        _loginUI.SetLoadingFinishCallback(StartGameOnLoginFinish);

        OverloadProtecter.LoginFailTimes = 0;      //避免外面一直登录又失败会计数到30次进入危险状态
    }

    /// <summary>
    /// On success, sets _coroutineRet to true. On failure, this coroutine returns without setting
    /// it, so the caller clears it before.
    /// </summary>
    private IEnumerator LoginRequest(WWWForm form)
    {
        form.AddField("deviceToken", Global.userData.UserDeviceToken);
        form.AddField("deviceModel", SystemInfo.deviceModel);
        form.AddField("openudid", NativeInterface.deviceUniqueIdentifier);
        form.AddField("assetBundlesFolder", Utils.GetPlatformFolder());     //android/ios
        form.AddField("clientOS", SystemInfo.operatingSystem);
        form.AddField("clientMac", NativeInterface.deviceUniqueIdentifier);

        try
        {
            //CST表示China Standard Time ；标准字符名称
            form.AddField("clientZone", TimeZone.CurrentTimeZone.StandardName);
        }
        catch (Exception e)
        {
            Debug.LogError("System.TimeZone.CurrentTimeZone exception:" + e);
        }

        LoginPlatformManager.Instance.CurrentLoginPlatform.FulfilLoginRequestForm(form);

        // Only noService retries. The first noService makes retryTimes 1, which is not 2, so the
        // form is sent again. The second makes it 2, ending in OnPlatformLoginFail without a
        // logout. So there are at most two submissions.
        int retryTimes = 0;
        while (true)
        {

            // On a retry the same form, with every field above, is submitted again.
            HTTPOperation operation = HTTP.Submit("game/login/", form);
            yield return operation;

            JsonData json = operation.GetJsonData();
            int code = JsonUtils.GetRequestRet(json);
            if (code == (int)HTTPRequestCode.rcOK)
            {
                _loginJson = json;
                EventCenter.Invoke("LoginSuccess", json);
                GuideServerNew.ReportForLogin((int)LoginResourceProgressItem.CheckVersionAndLogin);
                // Slot 2 records the server login stage.
                _loadProgress.SetSubProgress(2, 1.0f);
                TssGameHelper.LoginSuccess();
                _coroutineRet.SetResult(true, null);

                break;
            }

            string error = string.Format("ret: {0}, error:{1}", code, operation.error);
            string message = JsonUtils.GetString(json, "msg", string.Empty);
            bool showTipPanel = false;
            if (!string.IsNullOrEmpty(message))
            {
                // Line breaks become spaces, so the server message shows on one line.
                message = message.Replace("\r", " ").Replace("\n", " ");
                showTipPanel = true;
            }

            Debug.LogError(error);
            //退出后再进入游戏
            if (code == (int)HTTPRequestCode.reLoggedByOtherOne)
                LoginPlatformManager.Instance.CurrentLoginPlatform.Logout();
            if (code == (int)HTTPRequestCode.noService)
            {
                if (++retryTimes != 2)
                    continue;
                OnPlatformLoginFail(false, error);
            }
            else
                ProcessLoginFail(true, message, showTipPanel);

            break;
        }
    }

    public void SetupDownloadProcess(float progress, string msg)
    {
        // An empty msg keeps the current loading text.
        if (!string.IsNullOrEmpty(msg))
        {
            _loginUI.SetLoadingDescribe(msg);
        }

        // A progress of zero resets the bar instead of setting it.
        if (Mathf.Approximately(progress, 0))
        {
            _loginUI.ResetLoadingProgress();
        }
        else
        {
            _loginUI.SetLoadingProgress(progress);
        }
    }

    private void Update()
    {
        // Polled every frame, but the UI is only written when the tracker reports a change, and
        // the flag is cleared afterwards.
        if (null != _loginUI && _loadProgress != null && _loadProgress.IsAnyUpdate)
        {
            _loginUI.SetLoadingProgress(_loadProgress.CurProgress);
            _loadProgress.ResetUpdateFlag();
        }
    }

    private void OnIslandLoadingProgress(float progress)
    {
        // Progress is ignored before the UI exists and after the island loader has been cleared.
        if (null == _loginUI || _islandAssetsLoader == null)
        {
            return;
        }

        // Slot 3 tracks island loading. The percentage text only shows during LoadResource when a
        // download is needed. For example, 0.456 shows as 45.
        _loadProgress.SetSubProgress(3, progress);

        if (_status == LoginStatus.LoadResource && _islandAssetsLoader.NeedDownload)
        {
            _loginUI.SetLoadingDescribe(string.Format(Language.GetText("Login.loadingResources1"), (int)(progress * 100f)));
        }
    }

    private void StartGameOnLoginFinish()
    {
        EventCenter.Invoke("GameStart", null);
        Global.camera.cameraEnabled = true;
        _loginUI.FadeOutOnLoginSuccess();
        // With the tracker dropped, Update stops pushing progress to the login UI.
        _loadProgress = null;
    }

    private void ProcessLoginFail(bool needLogout, string message = null, bool showTipPanel = false)
    {
        // An empty message falls back to the generic Common.loginFail text.
        message = (!string.IsNullOrEmpty(message) ? message : Language.GetText("Common.loginFail"));
        if (showTipPanel)
        {
            TipsPanel.Show(new TipsPanel.Param(message));
        }
        else
        {
            TopTip.Show(message, 2.0f, null);
        }

        // With a logout, the time and the failure count are recorded on OverloadProtecter, the
        // login window is closed, and Logout is raised. Without one, only the login button comes
        // back. Both cases reset the status to None.
        if (needLogout)
        {
            OverloadProtecter.LastLoginTicks = System.DateTime.Now.Ticks;
            OverloadProtecter.LoginFailTimes += 1;
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UILogin, null);
            EventCenter.Invoke("Logout", null);
        }
        else
        {
            ChangeLoginUIElements(false);
        }
        ChangeLoginStatus(LoginStatus.None);
    }

    private void ChangeLoginStatus(LoginStatus status)
    {
        // Setting the same status again does nothing, so the UI description is not refreshed.
        if (status == _status)
        {
            return;
        }

        _status = status;
        // None maps to GameStatus.Login and every other stage maps to Loading.
        Global.gameStatus = _status == LoginStatus.None ? GameStatus.Login : GameStatus.Loading;
        GameManager.Instance.UpdateLauchStatus(_status);
        _loginUI.ChangeLoginDescribe(status);
    }

    private void ChangeLoginUIElements(bool isLogining)
    {
        // While logging in, the login button is hidden and the loading view is shown; false
        // reverses both.
        _loginUI.ShowLoginButton(!isLogining, true);
        _loginUI.ShowLoading(isLogining);
    }


    public void SetLoginUiVisibility(bool visible)
    {
        _loginUI.ShowLoading(visible);
    }


    public void ShowOrHideLoginSpine(bool isShow)
    {
        if (_loginUI != null)            //因为DestroyAllWin(null,true)，切换回登录界面后UILogin要等一会儿才能调到
        {
            _loginUI.ShowOrHideLoginSpine(isShow);
        }
    }

    //强制未来的登录界面不自动执行动骨，用于在loading界面“进入”后直接点Profile进入登录界面的需求
    public void ForbidAutoExecute()
    {
        if (_loginUI != null)
        {
            _loginUI.ForbidAutoExecute();
        }
    }

    public IEnumerator ExecuteSpineAnimation()
    {
        // Ends at once when the login window has not been found.
        if (_loginUI != null)
        {
            yield return _loginUI.ExecuteSpineAnimation();
        }
    }
}
