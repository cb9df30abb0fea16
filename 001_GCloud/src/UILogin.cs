using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.SceneManagement;
#endif
using XLua;

[Hotfix]
public class UILogin : UIWin
{

    [SerializeField]
    private LoginSpine _objSpine;//登录动态图

    /// <summary>
    /// 登陆选择按钮，创建于此脚本上
    /// </summary>
    private LoginButtonProxy _loginButton;

    /// <summary>
    /// 加载表现面板，创建于此脚本上
    /// </summary>
    private LoadingProgress _loading;

    private static float s_lastCheckUpgradeTime = 0;

    private static bool s_isFirstOpen = true;

    protected override void OnInit()
    {
        _loginButton = _transform.Find("LoginButtons").GetComponent<LoginButtonProxy>();
        _loading = _transform.Find("LoadingPanel").GetComponent<LoadingProgress>();
        this._loading.gameObject.SetActive(false);
    }
    protected override void OnOpen(object openParams)
    {
        DontDestroyOnLoad(this.gameObject);
    }

    // HOTFIX_BEGIN
    /// <summary>
    /// 设置表现加载面板描述
    /// </summary>
    public void SetLoadingDescribe( string info )
    {
        this._loading.SetDescribe( info );
    }

    /// <summary>
    /// 设置表现加载面板进度
    /// </summary>
    public void SetLoadingProgress( float progress )
    {
        this._loading.SetProgress( progress );
    }

    /// <summary>
    /// 设置表现加载面板进度为 0
    /// </summary>
    public void ResetLoadingProgress()
    {
        this._loading.ResetProgress();
    }

    /// <summary>
    /// 设置表现加载面板完成后由表现对象提供的回调
    /// </summary>
    public void SetLoadingFinishCallback( Action onFinish )
    {
        this._loading.SetFinishCallback( onFinish );
    }

    /// <summary>
    /// 设置登陆选择按钮显示状态
    /// </summary>
    public void ShowLoginButton( bool isShow, bool isCreateIfNeeded = true )
    {
        this._loginButton.gameObject.SetActive( isShow );
        // 如果按钮尚未创建且允许创建，则创建按钮
        if ( isShow && !this._loginButton.IsButtonCreated )
        {
            if ( isCreateIfNeeded )
            {
                StartCoroutine( this._loginButton.CreateLoginButtons() );
            }
        }
    }

    /// <summary>
    /// 设置加载面板显示状态
    /// </summary>
    public void ShowLoading( bool isShow )
    {
        this._loading.gameObject.SetActive( isShow );
    }

    /// <summary>
    /// 在登陆成功后淡出登陆选择界面，但不产生游戏内操作
    /// </summary>
    public void FadeOutOnLoginSuccess()
    {
        // 获取界面上的 CanvasGroup
        var canvasGroup = this.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1f;

        canvasGroup.DOFade( 0, 0.5f ).OnComplete( () =>
        {
            UnityEngine.Object.Destroy( this.gameObject );
        } );
    }

    protected override void OnStart()
    {
        base.OnStart();
        this.ShowLoginButton( false );
        this.ShowLoading( false );
        StartCoroutine( this.Entrance() );
    }

    private IEnumerator Entrance()
    {
        float startTime = Time.time;
        yield return this.CheckIfNeedUpgradeVersion( startTime );
        yield return new WaitUntil(() => Time.time - startTime > 2.0f);

        if ( s_isFirstOpen && !Application.isEditor && Global.autoLoginType == -1 && GameUpdateController.Instance.IsCheckUpdateSuccess
        && LoginMgr.Instance.OverloadProtecter.LoginFailTimes == 0)
        {
            Global.autoLoginType = PlayerPrefs.GetInt( "AutoLoginType", -1 );
        }

        if ( Global.autoLoginType == -1 )
        {
            this.ShowLoginButton( true, false );
            // 异步创建登陆界面按钮
            yield return this._loginButton.CreateLoginButtons();
        }
        else
        {
            this.ShowLoading( true );
            // 自动登录
            LoginMgr.Instance.LoginByType( Global.autoLoginType );
            Global.autoLoginType = -1;
        }
        s_isFirstOpen = false;

        // 检查是否需要封禁
        if ( LoginMgr.Instance.OverloadProtecter.IsNeedToForbidLogin() )
        {
            this._loginButton.SetGreyStatus( true );
            // 等待封禁结束
            yield return LoginMgr.Instance.OverloadProtecter.WaitForForbidden();
            // 恢复登陆按钮可用
            this._loginButton.SetGreyStatus( false );
        }

    }

    /// <summary>
    /// 检查热更相关
    /// </summary>
    private IEnumerator CheckIfNeedUpgradeVersion( float startTime )
    {
        if (s_lastCheckUpgradeTime <= 0 || (startTime - s_lastCheckUpgradeTime) > 180f)
        {
            s_lastCheckUpgradeTime = startTime;
            Coroutine checkVersionCoroutine = StartCoroutine(StartCheckVersionLoading());

            yield return GameUpdateController.Instance.CheckUpdateOnStartUp();

            StopCoroutine(checkVersionCoroutine);
            yield return StopCheckVersionLoading();
            GameManager.Instance.UpdateLauchStatus(LoginMgr.LoginStatus.CheckUpgrade);
        }
    }

    private IEnumerator StartCheckVersionLoading()
    {
        this.ShowLoading(true);
        this._loading.SetProgress(UnityEngine.Random.Range(0.1f, 0.2f));
        this._loading.SetDescribe(Language.GetText("Login.CheckUpdate"));

        while (ResourcePatchMgr.Instance.TotalDownloadCount <= 0)
        {
            yield return null;
        }

        this._loading.SetProgress(0.3f);
        this._loading.SetDescribe(Language.GetText("Login.DownloadResource"));

        while (true)
        {
            this._loading.SetProgress(0.3f + ResourcePatchMgr.Instance.PatchDownloadProgress * 0.7f);
            yield return null;
        }
    }

    public IEnumerator StopCheckVersionLoading()
    {
        bool over = false;

        this._loading.SetFinishCallback( () => 
        {
            over = true;
        } );

        this._loading.SetProgress( 1f );
        yield return new WaitUntil(() => over);
        this._loading.canvasGroup.DOFade( 0, 0.2f );
        yield return new WaitForSeconds( 0.2f );
        this._loading.ResetProgress();
        this.ShowLoading( false );
    }

    // HOTFIX_END

    /// <summary>
    /// fb游客登陆的引导
    /// </summary>
    public void HandleFbGuestLogin(bool hasAccount)
    {
        if (hasAccount)
        {
            StartCoroutine(LeadToUseExistsAccountLogin());
        }
        else
        {
            StartCoroutine(LeadToUseFbAccountLogin());
        }
    }

    //lead to use facebook account login 
    private IEnumerator LeadToUseFbAccountLogin()
    {
        ShowLoginButton(false);
        GameAssetRequest requestTask = GameAssets.LoadAsync<GameObject>("Login/FbRemind");
        yield return requestTask;
        GameObject uiFbRemind = Instantiate(requestTask.asset as GameObject);
        FbRemind script = uiFbRemind.GetComponent<FbRemind>();
        bool is_callback = false;
        script.Show((UIConfirmResult ret) =>
        {
            is_callback = true;
            OnFbGuestLeadConfirm(ret);
        });
        yield return new WaitUntil(() => is_callback);
        requestTask.Unload();
    }

    //lead to use exists account login
    private IEnumerator LeadToUseExistsAccountLogin()
    {
        ShowLoginButton(false);
        var realLoadHandler = GameAssets.LoadAsync<GameObject>("Login/AnotherSavePanel");
        yield return realLoadHandler;
        GameObject uiFbRemind = Instantiate(realLoadHandler.asset as GameObject);
        uiFbRemind.transform.SetParent(transform, false);
        AnotherSavePanel anotherpanel = uiFbRemind.GetComponent<AnotherSavePanel>();
        bool is_callback = false;
        anotherpanel.Show(PlayerPrefs.GetString("Facebook.nick"), PlayerPrefs.GetInt("Facebook.star", 0), (UIConfirmResult ret) =>
        {
            is_callback = true;
            OnFbGuestLeadConfirm(ret);
        });
        yield return new WaitUntil(() => is_callback);
        realLoadHandler.Unload();
    }

    private void OnFbGuestLeadConfirm(UIConfirmResult ret)
    {
        if (ret == UIConfirmResult.Confirm)
        {
            LoginMgr.Instance.LoginByType(1);
        }
        else if (ret == UIConfirmResult.Cancel)
        {
            LoginMgr.Instance.LoginByType(0);
        }
        else
        {
            ShowLoginButton(true);
            ShowLoading(false);
        }
    }

    // get the language key by login type
    private string GetLoginTipKey()
    {
        string key = string.Empty;
        switch (Global.loginType)
        {
            case 3:
                key = "Tencent.connectToQQ";
                break;
            case 4:
                key = "Tencent.connectToWX";
                break;
            case 1:
                key = "Login.connectToFacebook";
                break;
        }
        return key;
    }

    /// <summary>
    /// 根据登录状态更改显示文字
    /// </summary>
    public void ChangeLoginDescribe(LoginMgr.LoginStatus status)
    {
        string key = string.Empty;
        switch (status) {
            case LoginMgr.LoginStatus.PlatformAuth:
                key = GetLoginTipKey();
                break;
            case LoginMgr.LoginStatus.Login:
                key = "Login.prepareLogin";
                break;
            case LoginMgr.LoginStatus.LoadResource:
                key = "Login.loadingResources0";
                break;
            case LoginMgr.LoginStatus.InitializeGame:
                key = "Login.initializeGame";
                break;
            default:
                key = string.Empty;
                break;
        }
        if (string.IsNullOrEmpty(key))
        {
            this._loading.SetDescribe(string.Empty);
        }
        else
        {
            this._loading.SetDescribe(Language.GetText(key));
        }
    }

    public void ShowOrHideLoginSpine(bool isShow)
    {
        if (this._objSpine != null)
        {
            this._objSpine.gameObject.SetActive(isShow);
        }
    }

    // HOTFIX_BEGIN

    public void ForbidAutoExecute()
    {
        if (this._objSpine != null)
        {
            this._objSpine.ForbidAutoExecute = true;
        }
    }

    // HOTFIX_END

    public IEnumerator ExecuteSpineAnimation()
    {
        if (this._objSpine != null)
        {
            yield return this._objSpine.ExecuteAnimationInCoroutine();
        }
    }
}
