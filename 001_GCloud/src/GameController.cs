/*
 * Keeps one controller object alive across scene loads that sets app-wide options, installs the
 * HTTP hooks and drives the session lifecycle through named events. A login-success event parses
 * the login reply into global state and keeps that reply, and the game-start event later reads it
 * to start chat, activities, the socket client and background preloading, so login must come
 * first. Logout tears the session down, changes scene and destroys this object. Static fields
 * outlive that destruction, so the next instance's Awake sees it is not the first one and resets
 * global state. Pause and resume timing decides between forcing a re-login and refreshing game
 * data.
 */
using LitJson;
using System;
using System.Collections;
using UnityEngine;
using XLua;

/// <summary>
/// 游戏控制类 场景切换
/// </summary>

public class GameController : MonoBehaviour
{

    /// <summary>
    /// Static so it outlives each controller that logout destroys, which means Start builds the
    /// music object only once per process.
    /// </summary>
    static BackgroundMusic backgroundMusic;

    //进入后台的时间
    private DateTime pauseTime;
    /// <summary>
    /// Set by OnLoginSuccess and read by OnGameStart and the tasks it starts; it stays null until a
    /// login-success event arrives.
    /// </summary>
    JsonData loginJson;

    /// <summary>
    /// True only for the first Awake in the process, so every later controller, created after a
    /// logout destroyed the previous one, resets global state first.
    /// </summary>
    static bool firstIn = true;

    /// <summary>
    /// Static backing store for webSocketClient; it keeps the last client after this object is
    /// destroyed, which is what lets Reset disconnect it.
    /// </summary>
    static WebSocketClient cyl;


    /// <summary>
    /// Only this class can assign it, and OnGameStart replaces it with a new client on each game
    /// start.
    /// </summary>
    public static WebSocketClient webSocketClient
    {
        get
        {
            return cyl;
        }
        private set
        {
            cyl = value;
        }
    }

    void Awake()
    {
        CubeApmAgent.MarkLoadlevelCompleted();


        // Reset runs before any setup below, because it clears Global, EventCenter and assets that
        // the following lines fill in again.
        if (!firstIn)
        {
            Reset();
        }

        firstIn = false;

        DontDestroyOnLoad(gameObject);

        //锁定帧率
        Application.targetFrameRate = Config.TargetFrameRate;
        //缓存空间
        Caching.maximumAvailableDiskSpace = Config.MaximumAvailableDiskSpace;
        //不自动休眠
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        //初始化内购
        PayController.Init();

        Language.Initialize();

        Global.userData.Initialize();

        //重置 http 请求出错的重试次数
        HTTPOperation.ResetErrorTimes();

        // 初始化 Bugly 日志
        if (!string.IsNullOrEmpty(Config.BuglyAppId))
        {
            BuglyAgent.ConfigDebugMode(false);
            // The user id comes from PlayerPrefs with "1000" as the fallback when nothing is
            // stored.
            BuglyAgent.ConfigDefault(Language.CurrentLanguage, null, PlayerPrefs.GetString("User.uid", "1000"), 0);
            BuglyAgent.ConfigAutoReportLogLevel(LogSeverity.LogError);
            //不自动关闭；触发后，会另外再次进行初始化
            BuglyAgent.ConfigAutoQuitApplication(false);
            BuglyAgent.RegisterLogCallback(null);
            BuglyAgent.InitWithAppId(Config.BuglyAppId);
        }

        // Every request made through HTTP now passes through these two methods, one to rewrite the
        // URL and form and one to unwrap the reply.
        HTTP.beforeReqeust = GameHTTPBeforeRequest;
        HTTP.beforeCallback = GameHTTPBeforeCallback;

        // Starts the pause clock here, so a resume event that arrives before any pause measures
        // its gap from Awake.
        pauseTime = DateTime.Now;

        InitManager();
    }

    /// <summary>
    /// The managers are components on this persistent object, so they live as long as it does and
    /// are destroyed with it at logout.
    /// </summary>
    private void InitManager()
    {
        gameObject.AddComponent<ResourcePatchMgr>();
        gameObject.AddComponent<FriendSendEnergyMgr>();
        gameObject.AddComponent<MyChatMgr>();
        gameObject.AddComponent<FindNewIsland>();
        gameObject.AddComponent<MessageCenterMgr>();
        gameObject.AddComponent<FunPropMgr>();
        gameObject.AddComponent<AttackMgr>();
        gameObject.AddComponent<RewardMgr>();
        gameObject.AddComponent<FriendMgr>();
        gameObject.AddComponent<RecallMgr>();
        gameObject.AddComponent<FucUnlockMgr>();
        gameObject.AddComponent<RoomChatMgr>();
        gameObject.AddComponent<HandbookMgr>();
    }

    /// <summary>
    /// Coroutine that holds Global.locked true until OnGameStart sets the status to Playing;
    /// WaitUntil re-checks the condition once per frame.
    /// </summary>
    IEnumerator Start()
    {
        if (backgroundMusic ==null)
        {
            GameObject obj = new GameObject(typeof(BackgroundMusic).Name);
            backgroundMusic = obj.AddComponent<BackgroundMusic>();
            DontDestroyOnLoad(obj);
        }

        // The back-button handler is also set up in the editor, and Update forwards Escape to it
        // on every platform.
        if (Utils.IsAndroid() || Application.isEditor)
        {
            AndroidBtnBack.Init();
        }
        AddListeners();
        Global.locked = true;

        yield return new WaitUntil(() =>
        {
            return Global.gameStatus == GameStatus.Playing;
        });


        Global.locked = false;
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            pauseTime = DateTime.Now;
            if (Debug.enabled)
            {
                Debug.Log("Game Pause:" + pauseTime.ToString("HH:mm:ss"));
            }
        }
        else
        {
            // Resume work runs only in a live game with the guide finished (guide == 0); in every
            // other case only the status calls at the end run.
            if (Global.gameStatus == GameStatus.Playing && Global.userData.guide == 0)
            {
                DateTime pasueToReplayTime = DateTime.Now;
                if (Debug.enabled)
                {
                    Debug.Log("Game Replay:" + pasueToReplayTime.ToString("HH:mm:ss"));
                }

                //前台运行时，清除所有Notification
                NativeInterface.DisposePush();

                // The re-login threshold is tested first, so a gap that reaches ReloginTime fires
                // Logout and skips the update, because the else-if only runs below that threshold.
                double totalSeccond = (pasueToReplayTime - pauseTime).TotalSeconds;

                //重新登录
                if (totalSeccond >= Config.ReloginTime)
                {
                    EventCenter.Invoke("Logout", Global.loginType);
                }
                else if (totalSeccond >= Config.UpdateTime)
                {
                    StartCoroutine(UpdateGame());
                }
            }
        }

        // Runs on both pause and resume, outside the Playing check.
        TssGameHelper.SetGameStatus(pause);
        GameCrashHelper.Instance.SetGameStatus(pause);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AndroidBtnBack.OnClick();
        }

        // Because of short-circuiting, remaining time is refreshed every 60 frames while above 120
        // and every 5 frames at or below it; at 60 fps that is once a second versus twelve times a
        // second.
        if (NewDays.remainTime > 120 && Time.frameCount % 60 == 0 && NewDays.UpdateRemainTime() <= 0)
        {
            EventCenter.Invoke("NewDays");
        }
        if (NewDays.remainTime <= 120 && Time.frameCount % 5 == 0 && NewDays.UpdateRemainTime() <= 0)
        {
            EventCenter.Invoke("NewDays");
        }
        //临时处理
        TopTipContext.Instance.WaitNewFriendToptip();
    }

    /// <summary>
    /// 添加全局事件监听
    /// </summary>
    void AddListeners()
    {
        EventCenter.AddListener("LoginSuccess", OnLoginSuccess);
        EventCenter.AddListener("GameStart", OnGameStart);
        EventCenter.AddListener("Logout", OnLogout);
        EventCenter.AddListener("NewbieGuideFinish", OnGuideFinish);
    }

    /// <summary>
    /// Counterpart of AddListeners, called at logout so a destroyed controller receives no more
    /// events.
    /// </summary>
    void RemoveListeners()
    {
        EventCenter.RemoveListener("LoginSuccess", OnLoginSuccess);
        EventCenter.RemoveListener("GameStart", OnGameStart);
        EventCenter.RemoveListener("Logout", OnLogout);
        EventCenter.RemoveListener("NewbieGuideFinish", OnGuideFinish);
    }

    /// <summary>
    /// 从后台返回后更新游戏数据
    /// </summary>
    public IEnumerator UpdateGame()
    {
        if (Global.userData.guide > 0)
        {
            yield break;
        }

        Global.loadingActive = true;

        WWWForm form = null;
        // The form is null here; GameHTTPBeforeRequest still runs on it through the hook.
        HTTPOperation operation = HTTP.Submit("game/update/", form);
        yield return operation;

        JsonData json = operation.GetJsonData();
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            Global.userData.ParseFromUpdateGame(json);
            // The buildings refresh finishes before the auto messages and the GameUpdated event
            // run.
            yield return Global.selfIsland.UpdateBuildings();

            CoroutineProxy.Start(MonoSingleton<MessageCenterMgr>.Instance.ShowAuto());
            EventCenter.Invoke("GameUpdated");
        }

        Global.loadingActive = false;
    }

    /// <summary>
    /// 登录成功
    /// </summary>
    void OnLoginSuccess(object args)
    {

        // The as cast leaves loginJson null if the event argument is not JsonData.
        loginJson = args as JsonData;
        Global.userData.Parse(loginJson); //解析个人信息
        Global.islandData.Parse(loginJson);
        Global.islandData.SetShareReward(JsonUtils.GetJson(loginJson, "nextShareReward"));
        Global.miniShieldData.ParseData(JsonUtils.GetJson(loginJson, "miniProtect"));
        Global.wheelData.Parse(JsonUtils.GetJson(loginJson, "zhuanpan"));
        Global.wheelData.superWheelData.Parse(JsonUtils.GetJson(loginJson, "MagicWheel"));
        Global.AssetBundleBaseUrl = JsonUtils.GetString(loginJson, "APP_ROOT", string.Empty);
        Global.FeedUrl = Global.CgiBaseUrl + JsonUtils.GetString(loginJson, "FEED_URL", "fanspage.html");
        Global.CdnUrl = JsonUtils.GetString(loginJson, "CDN_ROOT", string.Empty);
        Global.QQTargetUrl = JsonUtils.GetString(loginJson, "shareUrl", string.Empty);
        FriendsController.GetInstance().ParseInviteData(JsonUtils.GetJson(loginJson, "inviteNum"));
        FriendsController.GetInstance().SetQuietShareControllerData(JsonUtils.GetJson(loginJson,"defaultShare"));
        UnionManager.Instance.SetUnionAllInfo(JsonUtils.GetInt(loginJson, "family", 0), null);
        UnionManager.Instance.RecordTime = Utils.ConvertUTCDateTimeInt(DateTime.Now);
        Config.TimeZone = JsonUtils.GetInt(loginJson, "timezone", Config.TimeZone);

        Config.InvitableFriendMaxCount = JsonUtils.GetInt(loginJson, "invite_limit", Config.InvitableFriendMaxCount);
        // Rounds the invite limit up to the next multiple of 100: 250 gives (1+2)*100 = 300, 0
        // gives 100, -50 gives -50/100 = 0, clamped to 0, giving 100, and 300 is left as it is.
        if (Config.InvitableFriendMaxCount % 100 != 0 || Config.InvitableFriendMaxCount <= 0)
        {
            Config.InvitableFriendMaxCount = ((1 + Mathf.Max(0, Config.InvitableFriendMaxCount / 100)) * 100);
        }

        ActivityModule.instance.SetOpenDatas(JsonUtils.GetJson(loginJson, "funCondition"));
        //功能解锁数据 json
        StartCoroutine(MonoSingleton<FucUnlockMgr>.Instance.InitData(JsonUtils.GetInt(loginJson, "bit2", 0)));


        var guideInfoJson = JsonUtils.GetJson(loginJson, "guideInfo");
        // The skip flag and guide server setup need guideInfo in the reply, but the finish mark
        // below is applied in all cases.
        if (guideInfoJson != null)
        {
            GuideMgr.Instance.SkipGuideEnabled = JsonUtils.GetInt(loginJson, "skipGuide", 0) != 0;
            GuideServerNew.Instance.InitData(guideInfoJson, JsonUtils.GetString(loginJson, "guidePlanet", string.Empty));
        }
        GuideMgr.Instance.InitGuideFinishData(JsonUtils.GetInt(loginJson, "guideMark", 0));
        InitMidasOnTencentLoginSuccess(loginJson);
        PaymentData.Init();
        NewDays.init();
        StartCoroutine(Pet.RepairSelfIsland(JsonUtils.GetJson(loginJson, "repair")));
        NativeInterface.RegisterNotify();
        NativeInterface.DisposePush();

        //体验礼包按钮
        UINoEarningEntrance.Init(loginJson);

        //Apm 上报登录成功者
        CubeApmAgent.SetUserId(Global.userData.uid.ToString());
        LoginPlatformManager.Instance.AddEventListeners();
        CSharpSingleton<MapModule>.Instance.AddGlobalListeners();
    }

    /// <summary>
    /// Does nothing unless the platform check matches. The zone id defaults to "1" and the debug
    /// flag to false when midasConf or its keys are missing.
    /// </summary>
    private void InitMidasOnTencentLoginSuccess(JsonData loginRetData)
    {
        if (Global.platform != Platform.Tencent)
        {
            return;
        }

        JsonData midasConfJson = JsonUtils.GetJson(loginRetData, "midasConf");
        string zoneId = JsonUtils.GetString(midasConfJson, "zoneId", "1");
        bool midasDebugFlag = JsonUtils.GetBool(midasConfJson, "debug", false);

        //静态url和中台url 包判断
        bool serverEnvIsQC = JsonUtils.GetString(loginRetData, "SERVER_ENV", string.Empty).Equals("qc");
        if (Utils.IsIPhone())
        {
            // On iPhone the offer id is switched before the init call further down, which keeps
            // this order.
            if (serverEnvIsQC)
            {
                IOSNative.UseDevEnvMidasOfferID();
            }
        }

        if (Utils.IsAndroid())
        {
            AndroidNative.MidasInit(zoneId, midasDebugFlag, serverEnvIsQC);
        }
        else if (Utils.IsIPhone())
        {
            IOSNative.InitMidas(zoneId, midasDebugFlag);
        }
    }

    /// <summary>
    /// 进入游戏
    /// </summary>
    void OnGameStart(object args)
    {
        RenderSettings.fog = false;

        EventCenter.RemoveListener("GameStart", OnGameStart);

        Global.gameStatus = GameStatus.Playing;



        //游戏更新公告
        StartCoroutine(FeedbackPanel.InitNotice());

        //聊天
        MyChatMgr.instance.Init(JsonUtils.GetJson(loginJson, "chat"));

        //活动 需要post更新
        StartCoroutine(ActivityCenter.InitData(true));
        CoroutineProxy.Start(ActivityCenter.GetChallengeActivityInfo());
        //喇叭引导
        HornGuide.PlayHornGuide(JsonUtils.GetJson(loginJson, "broad"));
        //下注
        if (BetData.UnlockedMultiple > 1)
        {
            StartCoroutine(UIBet.Initialize());
        }
        //科技金币不可操作 显示水滴和云
        UIMapGold.InitData();
        //岛屿面板建造数
        UIIslandUpgrade.CalculateBuildNum();

        if (Utils.IsAndroid())
        {
            StartCoroutine(DeviceQuality.RecordFPS());
            DeviceQuality.SetAntiAliasing();
        }

        // Overwrites the static client. The previous one is disconnected only by Reset in the next
        // controller's Awake.
        webSocketClient = new WebSocketClient();
        webSocketClient.ConnectDone();
        StartCoroutine(webSocketClient.Heartbeat());
        StartCoroutine(webSocketClient.StartBinaryMsgSenderWorker());

        gameObject.AddComponent<TssGameHelper>();

        //QA崩溃信息用 建议随时开启
        if (!string.IsNullOrEmpty(Config.BuglyAppId))
        {
            BuglyAgent.SetUserId(Global.userData.uid.ToString());
        }
        FriendsController.GetInstance().RequestData();
        // True only when the guide is finished and energy is below 10.
        FriendsController.GetInstance().IsNoTiliTrigger = Global.userData.guide == 0 && Global.userData.Energy.ValueInt < 10;

        Pet.LoadDatas();
        HandbookMgr.LoadData(null);

        UIMainContext.Instance.SetBuyActive(true);
        UIMainContext.Instance.SetActive(true, UIMainActiveChannel.Default);

        // Background preloading runs only on a real device that is on Wi-Fi, and not in the
        // QA environment.
        if (!Application.isEditor && Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork && !GameSettings.Instance.IsQAEnv)
        {
            StartCoroutine(LoadViaWiFi());
        }

        // The stored login reply is passed on, so this also depends on OnLoginSuccess having run
        // first.
        StartCoroutine(new GameStartTask().Start(loginJson));

        CSharpSingleton<MapDataManager>.Instance.ReinitializeOnGameStart();

        LanguageCacheFile languageCacheFile = new LanguageCacheFile();
        languageCacheFile.Init();

        //狂点活动按钮解锁
        AngryBirdContext.Instance.Initialize();
        //海豚
        CoroutineProxy.Start(DolphinMgr.Init());

        UIBrokeProtect.Init(loginJson);

        //聊天气泡
        CoroutineProxy.Start(UIChatTip.Initialize());
    }
    /// <summary>
    /// 完成新手引导之后的后续操作
    /// </summary>
    /// <param name="args"></param>
    void OnGuideFinish(object args)
    {
        Pet.LoadDatas();
    }


    /// <summary>
    /// Two passes that only fill the download cache, since each bundle is unloaded (with true)
    /// right after loading. The first pass takes the next island's island, UI and scene bundles;
    /// for example, on island 3 of 5 it fetches island 4. The second pass walks islands 1 to
    /// maxIslandId and fetches only the island bundle.
    /// </summary>
    IEnumerator LoadViaWiFi()
    {
        int islandId;
        // Skipped when the player is already on the highest island, so preloading goes straight to
        // the full walk.
        if (Global.islandData.islandId < Global.userData.maxIslandId)
        {
            islandId = Global.islandData.islandId + 1;
            IslandAsset islandAsset = AssetBundleManager.GetIslandAsset(islandId);
            string[] bundleInfos = new string[] {
                islandAsset.islandAssetBundle,
                islandAsset.uiIslandAssetBundle,
                AssetBundleManager.GetSceneAsset(MapUtil.GetSceneNumFromIslandNum(islandId)).mainSceneAssetBundle
            };

            foreach (var bundleInfo in bundleInfos)
            {
                if (AssetBundleManager.NeedDownload(bundleInfo))
                {
                    yield return AssetBundleManager.Load(bundleInfo);
                    AssetBundleManager.Unload(bundleInfo, true);
                    // Downloads are spaced apart by these waits. After each one the connection is
                    // checked again, and preloading stops once the device is no longer on
                    // Wi-Fi.
                    yield return new WaitForSeconds(3);

                    if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
                    {
                        yield break;
                    }
                }

                // This 30-second wait runs after every bundle, even one already cached, and the
                // Wi-Fi check is only made after an actual download.
                yield return new WaitForSeconds(30);
            }
        }

        for (islandId = 1; islandId <= Global.userData.maxIslandId; islandId++)
        {
            string islandBundle = AssetBundleManager.GetIslandAsset(islandId).islandAssetBundle;
            if (AssetBundleManager.NeedDownload(islandBundle))
            {
                yield return AssetBundleManager.Load(islandBundle);
                AssetBundleManager.Unload(islandBundle, true);
                // A longer gap between island downloads; the reachability check after it can end
                // the whole coroutine.
                yield return new WaitForSeconds(60);

                if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    yield break;
                }
            }

            // Yields one frame between islands, so a run of cached islands is not checked all in a
            // single frame.
            yield return 0;
        }
    }

    /// <summary>
    /// Event callbacks return void, so the logout sequence runs as a coroutine on this object.
    /// </summary>
    void OnLogout(object args)
    {
        StartCoroutine(Logout(args));
    }

    IEnumerator Logout(object args)
    {
        RemoveListeners();
        Global.gameStatus = GameStatus.Login;
        // A null argument gives -1 for the next automatic login type.
        Global.autoLoginType = args != null ? (int)args : -1;
        // Proxy coroutines are stopped before the scene change, so none of them keep running into
        // the login scene.
        CoroutineProxy.StopAll();
        SymCrypt.CryptBytesDict.Clear();

        CubeApmAgent.MarkLevelFin();
        CubeApmAgent.MarkLoadlevel("Login", 0);

        #region XLua支持
        GameManager.Instance.OnLogOut();
        #endregion

        // Assets are unloaded and this object is destroyed only after the login scene is in place;
        // destroying it also removes every manager added in InitManager.
        yield return LoginMgr.Instance.ChangeToLoginScene(true);

        AssetBundleManager.UnloadIslandAssets();
        GameAssets.UnloadUnusedAssets();
        Destroy(gameObject);
    }

    /// <summary>
    /// 重置
    /// </summary>
    void Reset()
    {
        Wheel.playing = false;

        Global.Reset();

        Popup.Reset();

        EventCenter.RemoveAll();

        Pet.Reset();

        LightmapSetter.RemoveAll();

        var audioPlayer = AudioPlayer.Instance;
        audioPlayer.StopAll();
        audioPlayer.UnloadAll();

        TaskManager.Reset();

        Global.assets.Unload();

        // 释放WS连接
        if(webSocketClient!=null){
            webSocketClient.Disconnect();
        }
    }

    /// <summary>
    /// 游戏HTTP请求前回调
    /// </summary>
    void GameHTTPBeforeRequest(ref string url, ref WWWForm wwwForm)
    {
        if (Debug.enabled)
        {
            Debug.Log("BeforeRequest: " + url);
        }

        wwwForm = NetUtils.AddDefaultFields(wwwForm);
        url = NetUtils.AddCGIBaseURL(url);
    }

    /// <summary>
    /// 游戏HTTP请求后回调
    /// </summary>
    void GameHTTPBeforeCallback(HTTPCallback callback, HTTPOperation operation)
    {
        WWW www = operation.www;
        JsonData json = null;

        bool hasError = false;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.url + " error: " + operation.GetErrorLog());
            hasError = true;
        }
        if (!www.isDone)
        {
            Debug.LogError(www.url + ": Request timeout.");
            hasError = true;
            //WWW被超过1个以上的地方接收会触发这个错误，估计是unity3d的BUG
        }

        if (hasError)
        {
            if (callback != null)
            {
                callback(null);
            }
            return;
        }


        try
        {
            if (operation.IsUseSymCrypt)
            {
                var encryptedBytes = Convert.FromBase64String(www.text);
                var bytes = SymCrypt.DeCrypt(encryptedBytes, operation.SymCryptKey);
                json = JsonMapper.ToObject(System.Text.Encoding.UTF8.GetString(bytes));
            }
            else
            {
                json = JsonMapper.ToObject(www.text);
            }
            if (Debug.enabled)
            {
                Debug.Log(www.url + ": " + json.ToJson());
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(string.Format("exception on parsing json from {0}:{1}\n{2}", www.url, www.text, ex.StackTrace));
        }


        if (callback != null)
        {
            string dataKey = "_d";
            string traceIdKey = "_t";

            // The callback receives only the "_d" member, with "_t" copied into it:
            // {"_d":{"ret":0},"_t":"x"} yields {"ret":0,"_t":"x"}. A reply without "_d" gives
            // null.
            JsonData inner = json != null && json.Keys.Contains(dataKey) ? json[dataKey] : null;
            if (inner != null && json.Keys.Contains(traceIdKey))
            {
                inner[traceIdKey] = json[traceIdKey];
            }
            callback(inner);
        }
        // Fires for every reply that arrived, whether or not parsing worked or a callback was
        // given.
        EventCenter.Invoke("RequestSuccess");
    }

}
