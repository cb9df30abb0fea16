/*
 * Enters and leaves the map view: a singleton that loads the map UI and the map world as game
 * assets, moves the camera between statuses, and tears both down again. EnterMap blocks
 * overlapping loads and runs EnterMapInCoroutine, which starts three MapDataManager requests in
 * parallel, waits for camera transitions to settle, builds the UI, then instantiates the world and
 * waits for it. ExitMap, called by the event handlers, reverses this: it pops the Android back
 * entry, moves the camera to Sky, destroys the world and the UI, plays the target status and
 * releases assets. _mapWorld and _uiMapMain are the shared state these paths check to tell whether
 * a map is open.
 */
using System.Collections;
using UnityEngine;
using XLua;

[LuaCallCSharp]
public class MapModule : CSharpSingleton<MapModule>
{
    /// <summary>
    /// Holds the loaded Map/UIMapMain and Map/MapWorld assets; ReleaseGameAssets destroys it on
    /// logout and at the end of the exit paths.
    /// </summary>
    private GameAssetsRequestHolder _gameAssetsRequestHolder = new GameAssetsRequestHolder();

    private UIMapMain _uiMapMain;
    private MapWorld _mapWorld;
    /// <summary>
    /// Read only by OnGoBackToMainSceneClick; it is separate from the UI's own goback flag, which
    /// stays off while loading.
    /// </summary>
    private bool _gobackEnabled = true;
    /// <summary>
    /// True from EnterMap until EnterMapTrackedInCoroutine finishes; EnterMap's guard reads it.
    /// </summary>
    private bool _isEnteringMap;

    /// <summary>
    /// The Logout and LoginSuccess listeners are added once per instance; the map event listeners
    /// are added here and again on each LoginSuccess.
    /// </summary>
    public MapModule()
    {
        EventCenter.AddListener("Logout", OnLogout);
        EventCenter.AddListener("LoginSuccess", OnLoginSuccess);
        AddGlobalListeners();
    }

    public void SetGobackEnabled(bool enabled)
    {
        _gobackEnabled = enabled;
    }

    private void OnLoginSuccess(object arg0)
    {
        AddGlobalListeners();
    }

    public void AddGlobalListeners()
    {
        // Runs at each login, when a map load of the last session has been stopped.
        _isEnteringMap = false;
        EventCenter.AddListener(MapInnerEvent.GoBackToMainSceneClick, OnGoBackToMainSceneClick);
        EventCenter.AddListener(MapInnerEvent.GoToMinerIslandClick, OnGoToMinerIslandClick);
        EventCenter.AddListener(MapInnerEvent.GoToMainSceneBuild, OnGoToMainSceneBuild);
        EventCenter.AddListener(MapInnerEvent.PlayCollectFishSucceedAnimationAfterRequest, OnPlayCollectFishSucceedAnimationAfterRequest);
    }

    private void OnLogout(object arg)
    {
        ReleaseGameAssets();
    }

    private void OnGoToMainSceneBuild(object arg0)
    {
        // The callback runs as soon as the exit coroutine ends, so it waits for the camera to
        // reach Island before opening the upgrade UI.
        ExitMap(CameraStatus.Island, TryOpenBuildAfterCameraReady);
    }

    private void TryOpenBuildAfterCameraReady()
    {
        CoroutineProxy.Start(TryOpenBuildAfterCameraReadyInCoroutine());
    }

    private IEnumerator TryOpenBuildAfterCameraReadyInCoroutine()
    {
        while (Global.camera.status != CameraStatus.Island) yield return null;
        if (Global.camera.status == CameraStatus.Island)
            UIIslandUpgrade.Show();
    }

    private void OnGoToMinerIslandClick(object arg0)
    {
        ExitMap(CameraStatus.MapGold, TryOpenMinerIslandAfterCameraReady);
    }

    private void TryOpenMinerIslandAfterCameraReady()
    {
        CoroutineProxy.Start(TryOpenMinerIslandAfterCameraReadyInCoroutine());
    }

    private IEnumerator TryOpenMinerIslandAfterCameraReadyInCoroutine()
    {
        PearlController.Instance.ToGold(new[] { CameraStatus.Sky, CameraStatus.Map }, null);
        yield return null;
    }

    private void OnGoBackToMainSceneClick(object arg0)
    {
        // backStatus is the camera status the map returns to; clicks are ignored after
        // SetGobackEnabled(false).
        if (_gobackEnabled)
            ExitMap(Global.camera.backStatus);
    }

    private void ReleaseGameAssets()
    {
        _gameAssetsRequestHolder.Destroy();
    }
    
    public void EnterMap(ToMapType toMapType = ToMapType.Normal)
    {
        // Starts loading only when no load is running and neither the world nor the UI exists, so
        // repeated calls while the map is open or still loading do nothing.
        if (!_isEnteringMap && _mapWorld == null && _uiMapMain == null)
        {
            _isEnteringMap = true;
            // Goes through the tracked wrapper so that _isEnteringMap is cleared once the whole
            // load ends, including its early exits.
            CoroutineProxy.Start(EnterMapTrackedInCoroutine(toMapType));
        }
    }

    private IEnumerator EnterMapTrackedInCoroutine(ToMapType toMapType)
    {
        yield return EnterMapInCoroutine(toMapType);
        _isEnteringMap = false;
    }

    public UIMapMain UiMapMain
    {
        get
        {
            return _uiMapMain;
        }
    }

    public IEnumerator EnterMapInCoroutine(ToMapType toMapType = ToMapType.Normal)
    {
        // When the world already exists, only the camera flies back to Map, with Global.locked set
        // for the length of the play.
        if (_mapWorld != null)
        {
            Global.locked = true;
            yield return Global.camera.Play(CameraStatus.Map);
            Global.locked = false;
            yield break;
        }

        Coroutine r1,r2,r3,r4;

        {
            // A UI left without a world is destroyed so that a fresh one is loaded below.
            if (_uiMapMain != null)
            {
                Object.Destroy(_uiMapMain.gameObject);
                _uiMapMain = null;
            }

            CSharpSingleton<MapDataManager>.Instance.Initialize();
            // The requests run alongside the camera move and asset loads and are awaited only at
            // the end of this stage.
            r1 = CoroutineProxy.Start(CSharpSingleton<MapDataManager>.Instance.RequestShipConfig());
            r2 = CoroutineProxy.Start(CSharpSingleton<MapDataManager>.Instance.RequestServerMapData());
            r3 = CoroutineProxy.Start(CSharpSingleton<MapDataManager>.Instance.RequestServerFishCount());
        }

        // Waits out the ToPlay and ToIsland transitions before any camera play starts.
        while (Global.camera.status == CameraStatus.ToPlay || Global.camera.status == CameraStatus.ToIsland)
        {
            yield return 0;
        }

        {
            // The loading cloud appears only if this stage lasts more than 0.5 seconds; stopping
            // r4 sooner cancels it.
            r4 = CoroutineProxy.Start(ShowLoading());

            // For any other ToMapType no UI is created, so _uiMapMain stays null and every later
            // UI step is skipped.
            if (toMapType == ToMapType.Normal)
            {
                Global.locked = true;

                yield return Global.camera.Play(CameraStatus.Sky);

                Global.locked = false;

                yield return _gameAssetsRequestHolder.LoadAsync("Map/UIMapMain");

                var uiMapMainGo = _gameAssetsRequestHolder.InstantiateAsset("Map/UIMapMain");
                _uiMapMain = uiMapMainGo.GetComponent<UIMapMain>();
                // Goback and operation stay off until the world is done and the camera reaches
                // Map.
                _uiMapMain.SetGobackEnabled(false);
                _uiMapMain.SetOperateEnable(false);
                _uiMapMain.Initialize();
                
                // Registered under the UI's name; the exit paths pop it by that same name.
                MapUtil.PushAndroidBackInfo(_uiMapMain.name, GoBackToMainDefaultStatus);
                
                // The exit paths turn the main UI back on through the same Map channel.
                UIMainContext.Instance.SetActive(false, UIMainActiveChannel.Map);
            }

            yield return r1;
            yield return r2;
            yield return r3;
        }

        // Stops the delayed cloud if it has not fired yet and hides it if it has.
        CoroutineProxy.Stop(r4);
        Global.camera.cloud.ShowLoading(false);
        // Map resources are cleared before the world loads and again after each teardown.
        CSharpSingleton<MapResourceManager>.Instance.UnloadAll();

        {
            yield return _gameAssetsRequestHolder.LoadAsync("Map/MapWorld");

            _mapWorld = _gameAssetsRequestHolder.InstantiateAsset("Map/MapWorld").GetComponent<MapWorld>();

            if (_uiMapMain != null)
            {
                // Lets the world hide the UI's temporary popups; it is not set when no UI was
                // built.
                _mapWorld.SetHideTempPopupUiCallback(_uiMapMain.HideTempPopupUi);
            }

            _mapWorld.Initialize(toMapType, GetBestIslandIdForViewWhenEnter(toMapType));

            if (_mapWorld == null)
            {
                yield return ExitMapInCoroutine(Global.camera.backStatus);
                yield break;
            }

            // Second loading stage, with the same 0.5 second delay, while the world reports
            // CheckAllDone.
            r4 = CoroutineProxy.Start(ShowLoading());

            while (!_mapWorld.CheckAllDone())
            {
                yield return 0;
            }

            CoroutineProxy.Stop(r4);
            Global.camera.cloud.ShowLoading(false);

            if (_uiMapMain != null)
            {
                // Initialized a second time, now that the world exists.
                _uiMapMain.Initialize();
                _uiMapMain.gameObject.SetActive(true);
                Global.locked = true;
                yield return Global.camera.Play(CameraStatus.Map);
                Global.locked = false;
                _uiMapMain.SlideShowOrHide(true, false);
                _uiMapMain.SetGobackEnabled(true);
                _uiMapMain.SetOperateEnable(true);
            }
            // Also reached when there is no UI, so the lock is cleared either way.
            Global.locked = false;
        }
    }

    private IEnumerator ShowLoading()
    {
        yield return new WaitForSeconds(0.5f);
        Global.camera.cloud.ShowLoading(true);
    }
    
    private void GoBackToMainDefaultStatus()
    {
        ExitMap(Global.camera.backStatus);
    }

    public IEnumerator GoBackToMain(CameraStatus cameraStatus)
    {
        yield return Global.camera.Play(cameraStatus);
        UIMainContext.Instance.SetActive(true, UIMainActiveChannel.Map);
        // Reads _uiMapMain.name, so the UI must exist; unlike ExitMap this destroys neither the
        // world nor the UI.
        MapUtil.PopAndroidBackInfo(_uiMapMain.name);
        ReleaseGameAssets();
    }

    public void ExitMap(CameraStatus cameraStatus, System.Action doAfterCameraReady = null)
    {
        if (_mapWorld != null || _uiMapMain != null)
        {
            // Does nothing when neither the world nor the UI exists.
            CoroutineProxy.StartWithoutStop(ExitMapInCoroutine(cameraStatus, doAfterCameraReady));
        }
    }

    private IEnumerator ExitMapInCoroutine(CameraStatus cameraStatus, System.Action doAfterCameraReady = null)
    {
        Debug.Log("MapModule.ExitMapInCoroutine");

        // The name is captured before the first yield and popped one frame later.
        string uiMapMainName = null;
        if(_uiMapMain != null)
        {
            uiMapMainName = _uiMapMain.name;
        }

        yield return null;

        if(uiMapMainName != null)
            MapUtil.PopAndroidBackInfo(uiMapMainName);

        // The world is destroyed only after the camera reaches Sky, and the UI one frame after
        // that.
        yield return Global.camera.Play(CameraStatus.Sky);

        if (_mapWorld != null)
        {
            _mapWorld.OnPreDestroy();
            Object.Destroy(_mapWorld.gameObject);
            _mapWorld = null;
        }

        yield return null;

        if (_uiMapMain != null)
        {
            Object.Destroy(_uiMapMain.gameObject);
            _uiMapMain = null;
        }

        // Started but not awaited, so doAfterCameraReady runs before the camera arrives; the
        // callbacks above wait on the camera status themselves.
        CoroutineProxy.Start(Global.camera.Play(cameraStatus));
        UIMainContext.Instance.SetActive(true, UIMainActiveChannel.Map);

        ReleaseGameAssets();
        CSharpSingleton<MapResourceManager>.Instance.UnloadAll();

        if (doAfterCameraReady != null)
            doAfterCameraReady();

        yield return null;
    }

    public IEnumerator DestroyInCoroutine()
    {
        // The same teardown as ExitMapInCoroutine, but in a single step with no camera moves and
        // no callback.
        Debug.Log("MapModule.DestroyInCoroutine");

        string uiMapMainName = null;
        if(_uiMapMain != null)
        {
            uiMapMainName = _uiMapMain.name;
        }

        if(uiMapMainName != null)
            MapUtil.PopAndroidBackInfo(uiMapMainName);

        if (_mapWorld != null)
        {
            _mapWorld.OnPreDestroy();
            Object.Destroy(_mapWorld.gameObject);
            _mapWorld = null;
        }

        if (_uiMapMain != null)
        {
            Object.Destroy(_uiMapMain.gameObject);
            _uiMapMain = null;
        }

        UIMainContext.Instance.SetActive(true, UIMainActiveChannel.Map);

        ReleaseGameAssets();
        CSharpSingleton<MapResourceManager>.Instance.UnloadAll();

        yield break;
    }

    /// <summary>
    /// Returns the lowest island id below the current one whose ship-upgrade cost the player's
    /// money covers. Example: islandData.islandId 4, money 500, costs 800, 300, 100 for islands 1
    /// to 3 gives 2. If nothing qualifies, or islandId is 1 or less so the loop is empty, the
    /// result is CurrentIslandId. FindNewIsland returns CurrentIslandId directly.
    /// </summary>
    public int GetBestIslandIdForViewWhenEnter(ToMapType toMapType)
    {
        if (toMapType == ToMapType.FindNewIsland)
            return CSharpSingleton<MapDataManager>.Instance.CurrentIslandId;

        int bestIslandId = -1;

        for (int islandId = 1; islandId < Global.islandData.islandId; islandId++)
        {
            if (Global.userData.Money.Value >= CSharpSingleton<MapDataManager>.Instance.GetMoneyForUpgradeShip(islandId))
            {
                bestIslandId = islandId;
                break;
            }
        }

        if(bestIslandId <= 0)
            bestIslandId = CSharpSingleton<MapDataManager>.Instance.CurrentIslandId;

        return bestIslandId;
    }

    private void OnPlayCollectFishSucceedAnimationAfterRequest(object arg0)
    {
        if (_uiMapMain != null && _mapWorld != null)
            _uiMapMain.PlayCollectFishSucceedAnimationAfterRequest(_mapWorld.gameObject, (int)arg0);
    }

    public IEnumerator PlayFindNewIslandInCoroutine()
    {
        // Unity's object truth test is also false for a destroyed world.
        if(_mapWorld)
            yield return _mapWorld.PlayFindNewIslandInCoroutine();
    }

    public MapWorld MapWorldScript
    {
        get
        {
            return _mapWorld;
        }
    }
}
