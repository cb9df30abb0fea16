/*
 * Boots the game from the start scene. Awake sets the frame rate, keeps this object across scene
 * loads, pre-grows the heap, picks the canvas scaling axis from the screen aspect, starts crash,
 * security, DNS and APM helpers, creates the manager root and preloads the login platform. The
 * Start coroutine then sets up debugging and the server URL, loads the asset bundle manifest and
 * preloaded assets, and starts the update service. It crossfades the splash images and branches on
 * a PlayerPrefs flag. On the first launch it runs login with auto-execution forbidden, fades out
 * and hands off to the movie coroutine. On later launches it goes straight to login and destroys
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StartScene : MonoBehaviour
{
    public Image splash;
    public Image secondSplash;
    public CanvasScaler canvasScaler;

    void Awake()
    {
        UnityEngine.Application.targetFrameRate = Config.TargetFrameRate;
        Object.DontDestroyOnLoad(gameObject);
        InitMemory();

        Vector2 res = ScreenAdaptive.GetResolution();
        // Screens taller than 1.775:1 match width: 1080x2340 gives 2.17, and 1080x1920 gives
        // 1.778, both 0. A 1536x2048 screen gives 1.33 and matches height.
        canvasScaler.matchWidthOrHeight = res.y / res.x > 1.775f ? 0 : 1;

        GameCrashHelper.Instance.GameStart();
        TssGameHelper.GameStart();
        HttpDnsHelper.Instance.Init();

        InitTencentCubeApm();

        // The second splash stays hidden until Start crossfades to it.
        if (secondSplash != null)
        {
            secondSplash.gameObject.SetActive(false);
        }

        CreateManagerRoot();

        // 登陆提前加载
        LoginPlatformManager.Instance.PreloadPlatform();

    }

    // 初始化腾讯魔方
    private void InitTencentCubeApm()
    {
        CubeApmAgent.SetAppId(Config.CubeApmAppID);
        CubeApmAgent.EnableDebugMode();
        CubeApmAgent.InitContext();
    }

    IEnumerator Start()
    {
        SetupDebugger();
        // SetupDebugger runs first, so any custom server host it applies is in place before
        // GetServerUrl is read.
        Global.CgiBaseUrl = GameSettings.Instance.GetServerUrl();
        DOTween.Init();
        yield return AssetBundleManager.loader.LoadManifest();
        yield return Global.assets.PreLoadAssets();
        GameUpdateController.Instance.StartUpdateService();

        if (secondSplash != null)
        {
            // Fades the first splash to transparent over 0.5 s and waits 0.6 s so the tween
            // finishes before continuing.
            Color color = Color.white;
            color.a = 0f;
            secondSplash.gameObject.SetActive(true);
            splash.DOColor(color, 0.5f);
            yield return new WaitForSeconds(0.6f);
        }

        string IsMoviePlayedKey = "CGMoviePlayed";
        // GetInt returns 0 for a missing key, so a fresh install takes the movie branch.
        if (PlayerPrefs.GetInt(IsMoviePlayedKey) != 1)
        {
            CubeApmAgent.MarkLoadlevel("Login");
            yield return LoginMgr.Instance.ChangeToLoginScenePhase1();
            LoginMgr.Instance.ForbidAutoExecute();
            yield return null;
            yield return LoginMgr.Instance.ChangeToLoginScenePhase2(false);
            yield return new WaitForSeconds(1.5f);
            // The flag is saved before the movie plays, so later launches skip this branch.
            PlayerPrefs.SetInt(IsMoviePlayedKey, 1);
            var image = splash;
            if (secondSplash != null) image = secondSplash;
            if (image)
            {
                image.DOColor(Color.black, 0.5f);
                yield return new WaitForSeconds(0.6f);
            }
            // Started through CoroutineProxy rather than this component, because the coroutine
            // destroys this object partway, and coroutines running on a destroyed MonoBehaviour
            // stop.
            CoroutineProxy.StartWithoutStop (PlayMovieAndStartGame (gameObject));
        }
        else
        {
            CubeApmAgent.MarkLoadlevel("Login");
            yield return LoginMgr.Instance.ChangeToLoginScenePhase1();
            LoginMgr.Instance.ShowOrHideLoginSpine(true);
            yield return LoginMgr.Instance.ChangeToLoginScenePhase2(false);
            Destroy(gameObject);
            yield break;
        }
    }

    IEnumerator PlayMovieAndStartGame(GameObject startSceneObj)
    {
        Handheld.PlayFullScreenMovie("cg.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
        LoginMgr.Instance.ShowOrHideLoginSpine(true);
        // Waits one frame after showing the login spine before destroying the start object.
        yield return null;
        Destroy(startSceneObj);
        yield return LoginMgr.Instance.ExecuteSpineAnimation();
    }

    private void InitMemory()
    {
        // Allocates 1024 arrays of 1024 bytes, about 1 MiB, then drops every reference so the
        // managed heap has grown and the arrays become collectable.
        object[] holder = new object[1024];
        for (int i = 0; i < 1024; ++i)
        {
            holder[i] = new byte[1024];
        }
        holder = null;
    }

    private void SetupDebugger()
    {
        Debug.enabled = Application.isEditor ? true : false;
        // The debug button and log command appear only in the editor or on mobile in the dev
        // environment; otherwise GetInstance is still called so the debugger instance exists.
        if (Application.isEditor || (Application.isMobilePlatform && GameSettings.Instance.IsWgDevEnv))
        {
            GameDebuger.GetInstance().CreateDebugButton();
            GameDebuger.ExcuteCommand("@LOG");
        }
        else
            GameDebuger.GetInstance();

        var serverhost = GameCommandCgi.CustomHostOfLocalCache;
        if (!string.IsNullOrEmpty(serverhost))
        {
            GameSettings.Instance.SetCustomServerHost(serverhost);
        }

        // CGIUtil is attached only on mobile builds outside the release environment.
        if (!GameSettings.Instance.IsReleaseEnv && Application.isMobilePlatform)
        {
            GameManager.Instance.gameObject.AddComponent<CGIUtil>();
        }

    }


    void CreateManagerRoot()
    {
        // The root holds GameManager, GameAssets, LoginMgr and the scene's AudioListener; it is
        // not marked DontDestroyOnLoad here.
        GameObject root = new GameObject();
        root.name = "GameManager";
        root.AddComponent<GameManager>();
        root.AddComponent<GameAssets>();
        root.AddComponent<LoginMgr>();
        root.AddComponent<AudioListener>();
    }
}
