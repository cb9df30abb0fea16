/*
 * Drives the scrolling world map: it loads scene and island prefabs around the island in view,
 * keeps path markers, ships and popup UI in step with that island, and turns taps into island,
 * lock or ship actions. Initialize starts a startup coroutine that sets the island limit and
 * loading mode, preloads bundles, runs EnsureMapSceneByIslandId and EnsureIslandById side by side,
 * and then focuses the swipe operator on the start island. After that, Update polls the swipe
 * operator's fractional island position every frame. When that position moves, or a scene load
 * sets _needExecSceneScript, scene scripts and texture gradients are updated; when the rounded id
 * changes, OnViewingIslandIdChanged loads nearby content and resets the fog. Loaded islands and
 * scenes are cached by id in dictionaries that only grow until OnDestroy, and the _loadingMapScene
 * and _initializingIsland flags make overlapping load coroutines wait their turn.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;
using System.Collections;
using LitJson;

public class MapWorld : MonoBehaviour
{
    // 定义所有的白色岛屿起始的欧拉角度
    private const float StartEulerAngles = -21f;
    // 欧拉角度变化量
    private const float EulerAnglesUnit = 9.6154f;
    // 点击到船时候对应射线长度值
    private const float ShipClickRaycastDistance = 1.6f;
    
	#region Inspector中的设定

	// 用作在整个世界空间中附加一个坐标系转换变换
    [SerializeField]
    private GameObject _objWorldRoot;

    // 用来放置所有的岛屿
    [SerializeField]
    private GameObject _objIslandRoot;

    // 用来放置当前显示岛屿部分线路对象
    [SerializeField]
    private GameObject _objIslandPathRoot;

    // 用来放置当前显示岛屿部分的线路的坐标节点的父节点
    [SerializeField]
    private GameObject _objIslandPathNodeRoot;

    // 岛屿上的线路小舟的对象预制
    [SerializeField]
    private GameObject[] _objIslandPathNodePrefabs;

    // 用来放置贴地飞行的相关资源
    [SerializeField]
    private GameObject _objSeaRoot;

    // 用来放置滚动场景对象
    [SerializeField]
    private GameObject _objSceneRoot;

    // 用来放置场景中的云对象
    [SerializeField]
    private GameObject _objSceneCloudRoot;

    // 用来放置空中飘动的云的对象
    [SerializeField]
    private GameObject _objSkyCloudRoot;

    // 锁定岛屿预制(大岛屿)
    [SerializeField]
    private GameObject lockIslandForCrossPrefab;

    // 锁定的岛屿对象的预制
    [SerializeField]
    private GameObject lockIslandPrefab;

    // 加载中岛屿预制
    [SerializeField]
    private GameObject loadingIslandPrefab;

    // 在AB加载完成前使用的临时的场景对象
    [SerializeField]
    private GameObject _dummyScenePrefab;

    // 用于二级界面渔船显示的预制
    [SerializeField]
    private GameObject _shipPrefab;

    // 二级界面渔船升级动画预制
    [SerializeField]
    private GameObject _shipUpgradeAnimaiton;

    // 找到新岛屿出现特效预制
    [SerializeField]
    private GameObject _newIslandEffectPrefab;

    // 控制地图上几块区域的逐渐变化
    [SerializeField]
    private MapCommonTextureGradientController[] _mapCommonTextureGradientControllerArr;

    // 在二级页面显示来的时候会出现动态或者静态的物件
    [SerializeField]
    private Transform _externalRollingObjRoot;
    /// <summary>
    /// Paired with _externalRollingObjRoot; both are passed to each scene script's Initialize when
    /// its scene finishes loading.
    /// </summary>
    [SerializeField]
    private Transform _externalStaticObjRoot;

    // 遮挡剔除辅助体
    [SerializeField]
    private Transform _occlusionCullingAssistObject;
    #endregion

    // 已经加载显示过的岛
    private Dictionary<int, MapSceneIsland> _dicLoadedMapSceneIslands = new Dictionary<int, MapSceneIsland>();
    // 正在加载中的岛
    private Dictionary<int, bool> _dicLoadingIslands = new Dictionary<int, bool>();
    // 已经加载并且显示过的地图场景
    private Dictionary<int, MapScene> _dicLoadedMapScenes = new Dictionary<int, MapScene>();
    // 正在加载中的场景
    private Dictionary<int, bool> _dicLoadingMapScenes = new Dictionary<int, bool>();
    // 已经加载过的场景脚本。注意： 只有当已经显示过一次场景，并且加载了场景内所有的AB之后才会收集脚本引用。处于边界并且没有显示出来的场景不考虑。
    private Dictionary<int, MapSingleSceneRefStub> _dicSingleSceneScripts = new Dictionary<int, MapSingleSceneRefStub>();
    // _visibleStateArr为一个数组，成员依次表示脚本渲染(false，一定显示)，前一个岛屿(显示)，当前岛屿(显示)，后一个岛屿(显示)，前面岛屿(不显示)，后面岛屿(不显示)
    private bool[] _visibleStateArr = { false,true,true,true,true,false,false };
    /// <summary>
    /// In ChangeIslandVisibility, entry i of either array covers island currentIslandId - 2 + i. So
    /// _visibleStateArr shows currentIslandId - 1 to + 2 and hides - 2, + 3 and + 4, while this
    /// FindNewIsland array marks only the current island and the next one.
    /// </summary>
    private bool[] _visibleStateArrForFindNewIsland = {false,false,true,true,false,false,false};
    // 场景的是否隐藏的缓存(当前隐藏状态(true为隐藏添加进表中))
    private Dictionary<int, bool> _dicSceneHideListCache = new Dictionary<int, bool>();
    // 线路上的小舟的缓存列表
    private GameObject[] _islandPathNodeArr;

    // 是否需要加载岛屿资源
    private bool _needLoadIsland = true;

    // UI上的船升级动画
    private GameObject shipLevelUpEffectPrefab = null;
    private GameObject shipLevelUpEffect = null;
    
    // 缓冲的游戏中的每条船(渔船弹框升级的时候使用到)
    private MapSceneIslandShip[] _mapSceneIslandShipArr;

    // 最大场景数
    private int _maxSceneId;
    // 最大岛屿数
    private int _maxIslandId;
    // 当前显示的岛屿数
    private int _currentShowingIslandId;
    /// <summary>
    /// Only x is ever written by GetIslandPathNodeRotationById, so y and z stay zero.
    /// </summary>
    private Vector3 _islandPathRotationCache = Vector3.zero;
    
    /// <summary>
    /// Added in Awake if missing. Its fractional island position drives the per-frame work in
    /// Update, and its Move calls do all of the focusing on islands.
    /// </summary>
    private MapSwipeOperator _mapSwipeOperator;

    /// <summary>
    /// Holds the async loads for the friend head, the ship upgrade panel and the find-new-island
    /// path prefabs; it is destroyed last in OnDestroy.
    /// </summary>
    private readonly GameAssetsRequestHolder _gameAssetsRequestHolder = new GameAssetsRequestHolder();  // 辅助类

    // 对象池管理所有游戏中的"船"
    private ObjectPool _objectPoolShips = null;

    // UI的上的头像框
    private GameObject _objMapFriendHead = null;
    private UIMapFriendHead _uiMapFriendHead = null;

	// 升级弹出框
	private GameObject _objMapShipUpgrade = null;
	/// <summary>
	/// Created on the first ship click and reused afterwards; HideTempPopupUi hides it on any other
	/// tap or swipe.
	/// </summary>
	private UIMapShipUpgrade _uiMapShipUpgrade = null;
	
    // 点击位置和滑动出问题;抉择用
    private float _clickTolerance = 0;
    // 点到空白区域也算成无效点击
    private float _clickUiTolerance = -1.05f;

    // 散落的小鱼飞行碰撞检查时间;触发时间
    private float _lastFishFlyCheckTime = 0;
    
    // 最后一次渲染场景id
    private int _lastShowingSceneIdForFogRendering = -1;
    // 最后一次执行特殊场景脚本的场景id
    private int _lastShowingSceneIdForSpecScript = -1;
    // 岛屿id的缓存
    private float _runtimeIslandIdCache = -1;
    // 小鱼飞行使能
    private bool _fishFlyEnable = true;
    // 用作屏幕校正
    private float _screenAdaptScale; // 适配缩放
    /// <summary>
    /// Last fog source applied by ResetMapSceneFogSettings, so OnPreShowMapWorld can bring the
    /// scene fog back after OnPreHideMapWorld restored the original.
    /// </summary>
    private MapSingleSceneRefStub _storedFogSettingSceneRefStub;    // 缓存中临时存储session

    // 标记当前的船有没有打开升级弹出框
    private bool _showingShipUpgradeDialog;

    // 引用当前创建的用作地图新发现岛屿的提示对象。主要用作生命周期回收
    private GameObject _findNewIsladPathObj = null;
    // 用于从渔船建造成岛屿的主岛的动画播放标志。主要用作生命周期管理
    private bool _playingFindNewIslandAnimation = false;

    #region 对外状态
	// 加载AB类型
	private ToMapType _toMapType;
	// 最后的点击位置;点击位置同滑动区分判断依据
	private Vector3 _lastClickPosition = Vector3.zero;
	// 首次地图初始化
	private bool _isInitializingOnStartUp = false;
	// 初始化岛屿标记(type = Normal,FindNewIsland)
	private bool _initializingIsland = false;
	// 岛屿的加载状态
	private bool _loadingMapScene = false;
    // 原来的"Fog"状态
    private bool _renderSettingFog;
    // 原来的"fogColor"状态
    private Color _renderSettingFogColor;
    // 原来的"fogStartDistance"状态
    private float _renderSettingFogStartDistance;
    // 原来的"fogEndDistance"状态
    private float _renderSettingFogEndDistance;
    // 允许射线
    private bool _rayCastEnable = true;
    // 执行场景脚本标志
    private bool _needExecSceneScript = false;
    // 缓冲的UI中未加载出来的岛屿状态
    private ObjectPool _objectPoolLoadingIslands;
    // 点击其他区域隐藏弹框
    private Action _hideTempPopupUiCallback;
    #endregion

    /// <summary>
    /// Sets up everything that does not depend on the map type: saves the engine fog so it can be
    /// restored, creates the placeholder and ship pools, derives the tap tolerance, wires the swipe
    /// operator and path markers, and subscribes to five map events that OnDestroy removes in the
    /// same pairs.
    /// </summary>
    void Awake()
    {
        SaveFogRenderSetting();
        _objectPoolLoadingIslands = new ObjectPool(loadingIslandPrefab, 10);
        // The tolerance is 1/200 of the longer screen side in pixels, so 1920x1080 gives 9.6.
        // HandleClickOnRaycast treats a press-to-release move beyond it as a swipe rather than a
        // tap.
        _clickTolerance = (ScreenAdaptive.GetResolution().x > ScreenAdaptive.GetResolution().y ? ScreenAdaptive.GetResolution().x : ScreenAdaptive.GetResolution().y) / 200f;
        _clickUiTolerance = -1.05f;
        // Four ships are pre-created, the same count as the true entries in _visibleStateArr,
        // which is how many islands hold a ship at once.
        _objectPoolShips = new ObjectPool(_shipPrefab, 4);
        _mapSwipeOperator = gameObject.EnsureComponent<MapSwipeOperator>();
        _mapSwipeOperator.SetOperateTarget(_objWorldRoot.transform);
        // A first limit taken from the data; InitializeInCoroutine replaces it once the map type
        // is known.
        _mapSwipeOperator.SetMaxIslandId(MapDataManager.Instance.MaxIslandId );
        // 初始化设定线路的小球节点
        InitIslandPathNode();
        EventCenter.AddListener(MapInnerEvent.WantUpgradeShip, OnWantUpgradeShip);
        // 地图界面场景的隐藏和显示
        EventCenter.AddListener(MapInnerEvent.PreShowMapWorld, OnPreShowMapWorld);
        EventCenter.AddListener(MapInnerEvent.PreHideMapWorld, OnPreHideMapWorld);
        // 控制主地图世界脚本的可见性的事件
        EventCenter.AddListener(MapInnerEvent.ShowMapWorldGameObject, OnShowMapWorldGameObject);
        EventCenter.AddListener(MapInnerEvent.HideMapWorldGameObject, OnHideMapWorldGameObject);
        
    }
    
    // 监听主地图隐藏事件
    private void OnHideMapWorldGameObject(object arg0)
    {
        gameObject.SetActive(false);
    }
    
    // 监听主地图显示事件
    private void OnShowMapWorldGameObject(object arg0)
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The friend head exists only on Normal maps; in other modes _uiMapFriendHead stays null, so
    /// every head-related call below is skipped.
    /// </summary>
    IEnumerator InitializeFriendHeadInCoroutine()
    {
        //初始化头像框的预制
        if (_toMapType == ToMapType.Normal)
        {
            yield return _gameAssetsRequestHolder.LoadAsync("Map/UIMapFriendHead");
            _objMapFriendHead = _gameAssetsRequestHolder.InstantiateAsset("Map/UIMapFriendHead");
            _objMapFriendHead.SetActive(true);
            _uiMapFriendHead = _objMapFriendHead.GetComponent<UIMapFriendHead>();
        }
    }
    
    // 当前加载的[孤]岛屿id发生改变
    void OnViewingIslandIdChanged(int newIslandid) 
    {
        // During startup InitializeInCoroutine does this work itself and calls this method once at
        // its end, so changes reported by Update in the meantime are dropped.
        if (_isInitializingOnStartUp)
        {
            return;
        }

        // Ids without island data, such as those past the last island, are ignored, and
        // _currentShowingIslandId keeps its old value.
        if (MapDataManager.Instance.GetIslandItemData(newIslandid) == null)
        {
            return;
        }
        
        _currentShowingIslandId = newIslandid;
        // Restarting the fish-fly timer here delays the next PlayFishCollectingFlyAnimation check
        // by the full 2.5 seconds after every island change.
        _lastFishFlyCheckTime = Time.time;
        // Started without waiting, so nearby loads run in the background while the fog and scene
        // scripts below update at once.
        StartCoroutine(RefreshIslandViewingIndex());
        // 刷新头像框
        if (_uiMapFriendHead != null)
        {
            RefreshFriendHeadUI();
        }
        // 渲染环境设置
        CheckFogSettingWhenIslandChanged();
        // 更新上下文场景的执行脚本
        ExecContextSpecSceneScript((tarSceneId, specSceneScript) => { specSceneScript.UpdateOnViewingIslandChanged(_currentShowingIslandId); });
    }
    
    // 在切换场景时候进行检查
    void CheckFogSettingWhenIslandChanged()
    {
        // Fog follows the scene of the island two ahead, so it switches a little before the view
        // reaches a new scene. It is applied only when that scene id changes, the scene is already
        // loaded and has a stub, and the map is Normal.
        var sceneId = MapUtil.GetSceneNumFromIslandNum(_currentShowingIslandId + 2);
        if (_lastShowingSceneIdForFogRendering != sceneId)
        {
            _lastShowingSceneIdForFogRendering = sceneId;
            if (_dicLoadedMapScenes.ContainsKey(sceneId) == true)
            {
                var mapSceneFromSession = _dicLoadedMapScenes[sceneId];
                if (mapSceneFromSession != null)
                {
                    // 应用与这个场景相关联的脚本
                    var mapSingleSceneRefStub = mapSceneFromSession.GetComponent<MapSingleSceneRefStub>();
                    if (mapSingleSceneRefStub)
                    {
                        if (_toMapType == ToMapType.Normal)
                        {
                            ResetMapSceneFogSettings(mapSingleSceneRefStub);
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Runs the action over a loaded scene's scripts. First come the prefab-assigned ones in the
    /// stub's SceneScriptsArr, with null slots logged and skipped, then the ones added at runtime
    /// to the MapScene. Scene ids that were never loaded, including 0 and ids past the end, are
    /// skipped without a message.
    /// </summary>
    void DoExecCurrentSpecSceneScript(int sceneNumber, Action<int,SpecSceneScriptBase> action)
    {
        if (_dicSingleSceneScripts.ContainsKey(sceneNumber))
        {
            var mapSingleSceneRefStub = _dicSingleSceneScripts[sceneNumber];
            // 对静态预制
            if (mapSingleSceneRefStub != null && mapSingleSceneRefStub.SceneScriptsArr != null)
            {
                for (int i = 0; i < mapSingleSceneRefStub.SceneScriptsArr.Length; i++)
                {
                    if (mapSingleSceneRefStub.SceneScriptsArr[i] == null)
                    {
                        Debug.LogError("ExecCurrentSpecSceneScript:Prefab has null refrence");
                        continue;
                    }
                    action(sceneNumber,mapSingleSceneRefStub.SceneScriptsArr[i]);
                }
            }

            // 对动态添加的场景脚本
            var mapScene = _dicLoadedMapScenes[sceneNumber];
            if (mapScene != null)
            {
                for (int i = 0; i < mapScene.DynamicAddedSceneScriptList.Count; i++)
                {
                    action(sceneNumber,mapScene.DynamicAddedSceneScriptList[i]);
                }
            }
        }
    }
    
    void ExecCurrentSpecSceneScript(int sceneId, Action<int, SpecSceneScriptBase> action)
    {
        if (action == null)
        {
            return;
        }
        DoExecCurrentSpecSceneScript(sceneId,action);
    }
    
    /// <summary>
    /// Covers the scene of the island in view plus the scenes before and after it; neighbours that
    /// are not loaded are skipped by DoExecCurrentSpecSceneScript.
    /// </summary>
    void ExecContextSpecSceneScript(Action<int, SpecSceneScriptBase> action)
    {
        if (action == null)
        {
            return;
        }
        var currSceneId = MapUtil.GetSceneNumFromIslandNum(_currentShowingIslandId);
        DoExecCurrentSpecSceneScript(currSceneId,action);
        DoExecCurrentSpecSceneScript(currSceneId - 1,action);
        DoExecCurrentSpecSceneScript(currSceneId + 1,action);
    }

    void ExecCommonTextureGradientScript(Action<MapCommonTextureGradientController> action)
    {
        // Applies the action to every controller assigned in the Inspector; when no array is
        // assigned, nothing runs.
        if (_mapCommonTextureGradientControllerArr != null)
        {
            for (int i = 0; i < _mapCommonTextureGradientControllerArr.Length; i++)
            {
                action(_mapCommonTextureGradientControllerArr[i]);
            }
        }
    }

    /// <summary>
    /// Returns null for islands not loaded yet, which callers use to skip ship, friend-head and
    /// upgrade work.
    /// </summary>
    MapSceneIsland GetLoadedMapSceneIsland(int islandId)
    {
        return _dicLoadedMapSceneIslands.ContainsKey(islandId) ? _dicLoadedMapSceneIslands[islandId] : null;
    }
    
    /// <summary>
    /// Undoes Awake and the lazy loads. It restores global fog first, removes the same five event
    /// listeners, destroys the pools and the UI and path objects this class created, and then drops
    /// the cached references.
    /// </summary>
    void OnDestroy()
    {
        RestoreFogRenderSetting();
        EventCenter.RemoveListener(MapInnerEvent.WantUpgradeShip,OnWantUpgradeShip);
        EventCenter.RemoveListener(MapInnerEvent.PreShowMapWorld, OnPreShowMapWorld);
        EventCenter.RemoveListener(MapInnerEvent.PreHideMapWorld, OnPreHideMapWorld);
        // 控制主地图世界脚本的可见性的事件
        EventCenter.RemoveListener(MapInnerEvent.ShowMapWorldGameObject, OnShowMapWorldGameObject);
        EventCenter.RemoveListener(MapInnerEvent.HideMapWorldGameObject, OnHideMapWorldGameObject);
        if (_objectPoolShips != null)
        {
            _objectPoolShips.Destroy();
            _objectPoolShips = null;    
        }

        if (_objMapFriendHead != null)
        {
            Destroy(_objMapFriendHead);
            _objMapFriendHead = null;
        }

        if (_objMapShipUpgrade != null)
        {
            Destroy(_objMapShipUpgrade);
            _objMapShipUpgrade = null;   
        }

        if (_findNewIsladPathObj != null)
        {
            Destroy(_findNewIsladPathObj);
            _findNewIsladPathObj = null;
        }

        if (_objectPoolLoadingIslands != null)
        {
            _objectPoolLoadingIslands.Destroy();
            _objectPoolLoadingIslands = null;
        }
        // 清理引用
        _dicLoadedMapSceneIslands.Clear();
        _dicLoadedMapScenes.Clear();
        _dicSingleSceneScripts.Clear();
        _dicSceneHideListCache.Clear();
        if (_islandPathNodeArr != null)
        {
            for (int i = 0; i < _islandPathNodeArr.Length; i++)
            {
                _islandPathNodeArr[i] = null;
            }
        }
	    if (_mapSceneIslandShipArr != null)
	    {
            for (int i = 0; i < _mapSceneIslandShipArr.Length; i++)
            {
                _mapSceneIslandShipArr[i] = null;
            }   
	    }
        _hideTempPopupUiCallback = null;
        // 清理资源请求
        _gameAssetsRequestHolder.Destroy();
    }

    /// <summary>
    /// The focus island is set before startup, so InitializeInCoroutine and the load coroutines it
    /// starts all read the same _currentShowingIslandId. The work itself runs through
    /// CoroutineProxy.
    /// </summary>
    public void Initialize(ToMapType toMapType,int focusIslandIdOnStartUp)
    {
        _currentShowingIslandId = focusIslandIdOnStartUp;
        CoroutineProxy.Start(InitializeInCoroutine(toMapType));
    }

    IEnumerator InitializeInCoroutine(ToMapType toMapType)
    {
        // Set first, so that OnViewingIslandIdChanged ignores island changes from Update until
        // startup ends and CheckAllDone reports busy.
        _isInitializingOnStartUp = true;
        _toMapType = toMapType;
        // 屏幕适配
        AdaptScreen();
        _maxSceneId = MapUtil.GetSceneNumFromIslandNum(MapDataManager.Instance.TotalIslandCount);
        // 在游戏进入的时候会根据是否能用找到新岛屿
        _maxIslandId = MapUtil.GetMaxIslandId(toMapType);
        // FindNewIsland lets the swipe reach the island about to be found. Normal mode caps it at
        // the smaller of the data maximum and the highest island number in the scene that holds
        // CurrentIslandId; a data maximum of 12 and a scene maximum of 14 give 12.
        if (toMapType == ToMapType.FindNewIsland)
        {
            _mapSwipeOperator.SetMaxIslandId(_maxIslandId);    
        }
        else
        {
            _mapSwipeOperator.SetMaxIslandId(Math.Min(MapDataManager.Instance.MaxIslandId,AssetBundleManager.GetMaxIslandNumInScene(MapUtil.GetSceneNumFromIslandNum(MapDataManager.Instance.CurrentIslandId))));    
        }
        // 检查是否需要提示下载地图资源
        if (toMapType == ToMapType.FindNewIsland)
        {
            _needLoadIsland = true;
        }
        else
        {
            if (MapUtil.NeedShowResDownloadConfirm(_maxIslandId))
            {
                yield return UIMapLoadResConfirmDialog.Show(MapUtil.GetNeedLoadResourceSize(_maxIslandId));
                yield return UIMapLoadResConfirmDialog.WaitForFinish();
                _needLoadIsland = UIMapLoadResConfirmDialog.CanLoadIsland;
                UIMapLoadResConfirmDialog.Destroy();
            }
        }

        // 加载资源AB
        var mapBasedIslandId = toMapType != ToMapType.FindNewIsland ? 1 : MapDataManager.Instance.CurrentIslandId;
        yield return CSharpSingleton<MapResourceManager>.Instance.PreloadAssetBundleOnStartingUp(_maxSceneId,_needLoadIsland,mapBasedIslandId,_maxIslandId);
        // 初始化一个大地图场景
        Coroutine ensureMapSceneCoroutine = StartCoroutine(EnsureMapSceneByIslandId(_currentShowingIslandId, true));
        Coroutine islandCoroutine = StartCoroutine(EnsureIslandById(_currentShowingIslandId));
        yield return ensureMapSceneCoroutine;
        yield return islandCoroutine;
        // mapSwipeOperator去对准当前所有的岛屿，会处理边界情况。后面可以单独抽出去一个方法处理。
        _mapSwipeOperator.MoveToIsLandDirectly(_currentShowingIslandId);
        // 检测岛屿岛屿可见性和路线节点变化
        // 检测所属节点
        yield return RefreshIslandViewingIndex();
        // 初始化头像框
        yield return InitializeFriendHeadInCoroutine();

        _isInitializingOnStartUp = false;
        // This call does the first fog, friend-head and scene-script update that was held back
        // while _isInitializingOnStartUp was true.
        OnViewingIslandIdChanged(_currentShowingIslandId);
    }
    /**
     * 当前显示岛屿id发生改变，对应改变的有船,船下面的页面,路径的问题
     */
    IEnumerator RefreshIslandViewingIndex()
    {
        // Called twice: this first pass applies visibility and ships to islands already loaded,
        // and the pass after both loads reaches the islands just created.
        DoCheckIslandAndPathVisiblity();
        Coroutine ensureMapSceneCoroutine = StartCoroutine(EnsureMapSceneByIslandId(_currentShowingIslandId,false));
        Coroutine islandCoroutine = StartCoroutine(EnsureIslandById(_currentShowingIslandId));
        yield return ensureMapSceneCoroutine;
        yield return islandCoroutine;
        DoCheckIslandAndPathVisiblity();
        RefreshFriendHeadUI();
    }
    // 检查岛屿可见性
    void DoCheckIslandAndPathVisiblity()
    {
        // Path markers are repositioned only on Normal maps.
        if (_toMapType == ToMapType.Normal)
        {
            ResetPathNodes(_currentShowingIslandId);    // 重新设定线路上的小球节点
        }
        // With FindNewIsland the initShip argument is false, and ChangeIslandVisibility also skips
        // SetActive, so in that mode islands and ships stay as they are.
        ChangeIslandVisibility(_currentShowingIslandId, _toMapType == ToMapType.Normal ? _visibleStateArr : _visibleStateArrForFindNewIsland, _toMapType == ToMapType.Normal);
    }
    
    // 更新头像框(visible?如果可见，后面再初始化坐标不可见的时候就更新坐标)
    void RefreshFriendHeadUI()
    {
        // Friend data is refreshed even when the island is not loaded yet. The head only follows
        // the island object once GetLoadedMapSceneIsland finds it, which is why
        // RefreshIslandViewingIndex calls this again after loading.
        if (_uiMapFriendHead != null)
        {
            _uiMapFriendHead.RefreshFriendData(_currentShowingIslandId, MapDataManager.Instance.GetFriendData(_currentShowingIslandId));
            if (GetLoadedMapSceneIsland(_currentShowingIslandId) != null)
            {
                _uiMapFriendHead.FollowTarget(GetLoadedMapSceneIsland(_currentShowingIslandId).GetObjectRoot()); 
            }
        }
    }

    /// <summary>
    /// 检查当前岛屿
    /// </summary>
    /// <param name="currentIslandId">Current island id.</param>
    /// <param name="visibleStateArr">Visible state arr.</param>
    /// <param name="initShip">If set to <c>true</c> init ship.</param>
    void ChangeIslandVisibility(int currentIslandId,bool[] visibleStateArr,bool initShip)
    {
        // The window starts two islands before the current one: entry i covers currentIslandId - 2
        // + i, so island 10 with seven entries covers islands 8 to 14. Islands not loaded yet are
        // skipped.
        int offset = -2;
        for (int i = 0; i < visibleStateArr.Length; i++)
        {
            int islandId = i + offset + currentIslandId;
            if (_dicLoadedMapSceneIslands.ContainsKey(islandId))
            {
                if (_toMapType != ToMapType.FindNewIsland)
                {
                    _dicLoadedMapSceneIslands[islandId].gameObject.SetActive(visibleStateArr[i]);    
                }
                if (initShip)
                {
                    // A hidden island gives its ship back to the pool, so only visible islands
                    // hold pooled ships.
                    if (visibleStateArr[i] == false && _dicLoadedMapSceneIslands[islandId].GetShipComponent() != null) // 不可见
                    {
                        var node = _dicLoadedMapSceneIslands[islandId].RecycleShipComponent();
                        node.gameObject.SetActive(false);
                        _objectPoolShips.Recycle(node.gameObject);
                    }
                    // Visible islands past _maxIslandId are marked invalid when they load and get
                    // no ship.
                    if (visibleStateArr[i] == true && _dicLoadedMapSceneIslands[islandId].IsValidIsland()) // 可见
                    {
                        var shipRef = _dicLoadedMapSceneIslands[islandId].GetShipComponent();
                        if (shipRef == null)
                        {
                            // 获取到用于预制的对象
                            var gameObject = _objectPoolShips.Retrive();
                            shipRef = gameObject.GetComponent<MapSceneIslandShip>();
                            // Removing the handler before adding it keeps a reused pooled ship
                            // from getting it twice.
                            shipRef.OnShipClick -= OnShipClick;
                            shipRef.OnShipClick += OnShipClick;
                            gameObject.SetActive(true);
                        }
                        // Called even when the island already has a ship, so SetShipComponent also
                        // refreshes that ship for this island id.
                        _dicLoadedMapSceneIslands[islandId].SetShipComponent(shipRef,islandId);
                    }
                }
            }
        }
    }
    
    // 更新路线小球的状态
    void ResetPathNodes(int islandID)
    {
        // Four markers cover four consecutive islands, starting one before an even base id. Even
        // island 4 uses islands 3 to 6 with 6 hidden; odd island 5 uses base 4, covering islands 3
        // to 6 with 3 hidden. Because the base is always even, slot i always holds an island of
        // the same parity, matching the alternating prefabs from InitIslandPathNode.
        if (islandID % 2 == 0)  // 如果是偶数
        {
            ResetOneNodePosition(islandID, -1, true);
            ResetOneNodePosition(islandID, 0, true);
            ResetOneNodePosition(islandID, 1, true);
            ResetOneNodePosition(islandID, 2, false);
        }
        else
        {
            ResetOneNodePosition(islandID - 1, -1, false);
            ResetOneNodePosition(islandID - 1, 0, true);
            ResetOneNodePosition(islandID - 1, 1, true);
            ResetOneNodePosition(islandID - 1, 2, true);
        }
    }
    
    /// <summary>
    /// 节点处理
    /// </summary>
    /// <param name="islandID">岛屿的id.</param>
    /// <param name="nodeIndex">节点的序号</param>
    /// <param name="show">Show.是否显示</param>
    void ResetOneNodePosition(int islandID,int nodeIndex,bool show)
    {
        // A marker shows only for islands from 1 up to CurrentIslandId - 1. With CurrentIslandId 5
        // and base 4, islands 3 and 4 show, while 5 and 6 stay hidden whatever show was. The
        // rotation is set even when the marker is hidden.
        show = show && islandID + nodeIndex < MapDataManager.Instance.CurrentIslandId && islandID + nodeIndex > 0;//当岛屿id小于等于0时不再显示小船
        _islandPathNodeArr[nodeIndex + 1].SetActive(show);
        _islandPathNodeArr[nodeIndex + 1].transform.localEulerAngles = GetIslandPathNodeRotationById(islandID + nodeIndex);
    }
    
    // 根据岛屿的id求出来欧拉角度(表示在第几个岛屿上)
    Vector3 GetIslandPathNodeRotationById(int islandID)
    {
        // Marker angle starts at -2.6 degrees for island 1 and advances one EulerAnglesUnit per
        // island, so island 3 gives -2.6 + 2 * 9.6154 = 16.6308.
        _islandPathRotationCache.x = -2.6f + (islandID - 1) * EulerAnglesUnit;
        return _islandPathRotationCache;
    }
    
    // 初始化路线的小球节点
    void InitIslandPathNode()
    {
        // Exactly four markers, because ResetOneNodePosition indexes them with nodeIndex + 1 for
        // nodeIndex -1 to 2; prefab i % 2 alternates, so two prefabs must be assigned.
        _islandPathNodeArr = new GameObject[4];
        for (int i = 0; i < _islandPathNodeArr.Length; i++)
        {
            _islandPathNodeArr[i] = Instantiate(_objIslandPathNodePrefabs[i % 2]);
            _islandPathNodeArr[i].transform.SetParent(_objIslandPathRoot.transform);
        }
    }
    
    // 屏幕适配
    void AdaptScreen()
    {
        var res = ScreenAdaptive.GetResolution();
        var w = 640f;
        var h = 960f;
        var scaleOld = _objSeaRoot.transform.localScale;
        // Ratio of the screen's aspect to the 640x960 reference. 1536x2048 gives 1.125 and the sea
        // is widened by that, along x only; 1080x1920 gives 0.84375 and the sea keeps its scale,
        // since only screens wider than the reference are stretched.
        _screenAdaptScale = (res.x * h) / (res.y * w);  // 原海面的放大scale
        if (_screenAdaptScale > 1f)
        {
            _objSeaRoot.transform.localScale = new Vector3(scaleOld.x * _screenAdaptScale, scaleOld.y, scaleOld.z) ;
        }
    }
    
    /// <summary>
    /// Starts a load for each island in a window around islandId that is neither loaded nor listed
    /// in _dicLoadingIslands, without waiting for those loads to finish.
    /// </summary>
    IEnumerator EnsureIslandById(int islandId)
    {
        // 避免额外的协成执行导致多次加载
        while (_initializingIsland)
        {
            yield return null;
        }
        _initializingIsland = true;

        //  往后多加载一个岛屿，当是往前方时往后多加载两个岛屿
        var maxVisibleIslandId = Math.Min(MapDataManager.Instance.TotalIslandCount,islandId + 4 + (_mapSwipeOperator.IsForward ? 1 : 0));
        var minVisibleIslandId = Math.Max(1, islandId - 2);
        for (int id = minVisibleIslandId; id <= maxVisibleIslandId; id++)
        {
            if (_dicLoadedMapSceneIslands.ContainsKey(id))  // 已经显示过的则跳过
            {
                continue;
            }

            if (_dicLoadingIslands.ContainsKey(id))   // 已经开始加载
            {
                continue;
            }
            // else 加载岛屿
            _dicLoadingIslands[id] = true;
            StartCoroutine(EnsureSingleLoadIslandById(id));
            _dicLoadingIslands[id] = false;
        }
        _initializingIsland = false;
    }
    
    // 加载结果会缓存到岛屿的字典中（单个岛屿根据id加载）
    IEnumerator EnsureSingleLoadIslandById(int id)
    {
        GameObject loadingIslandEntity = null;
        GameObject islandEntity = null;
        // Islands beyond _maxIslandId, or not yet downloaded after the user declined the download,
        // skip the bundle load and fall through to the locked-island prefab.
        if (id <= _maxIslandId)
        {
            // 允许加载或者资源不需要下载的岛屿
            if (_needLoadIsland || AssetBundleManager.NeedDownload(AssetBundleManager.GetIslandAsset(id).mapAssetBundle) == false)
            {
                // A pooled placeholder stands in the island's slot while the bundle loads, and is
                // recycled at the end.
                loadingIslandEntity = _objectPoolLoadingIslands.Retrive();  // 获取到UI中的loading中的岛屿
                MapUtil.SetGameObjectActiveStateSafe(true, loadingIslandEntity);   // 显示出来
                loadingIslandEntity.transform.SetParent(_objIslandRoot.transform, false);
                // Slot angle is -21 degrees for island 1 plus 9.6154 per island, so island 3 gets
                // -21 + 2 * 9.6154 = -1.7692. The real island below gets the same angle.
                loadingIslandEntity.transform.localEulerAngles = Vector3.right * (StartEulerAngles + EulerAnglesUnit * (id - 1));
                yield return CSharpSingleton<MapResourceManager>.Instance.LoadIslandById(id);    // 加载AB资源(可能已经加载过了不再重新加载了)
                GameObject pIslandPrefab = CSharpSingleton<MapResourceManager>.Instance.GetIslandById(id);   // 获取岛屿的预设prefab
                if (pIslandPrefab != null)
                {
                    islandEntity = Instantiate(pIslandPrefab);    // 加载岛屿(实例化岛屿)
                    islandEntity.name = "Island#" + id;           // 岛屿名称
                }
                else
                {
                    Debug.Log("EnsureIslandById, GetIslandById Failed", id);
                }                
            }
        }
        // 没有加载出岛屿时使用锁定的岛屿
        if (islandEntity == null)
        {
            islandEntity = Instantiate(lockIslandPrefab);
            islandEntity.name = "EmptyIsland#" + id;
        }
        // 显示岛屿
        islandEntity.transform.SetParent(_objIslandRoot.transform, false);
        // EnsureComponent adds MapSceneIsland if the prefab lacks one. The stored entry is what
        // ChangeIslandVisibility, tap handling and upgrades look up by id.
        _dicLoadedMapSceneIslands[id] = islandEntity.EnsureComponent<MapSceneIsland>();
        if (_dicLoadedMapSceneIslands[id] == null)
        {
            Debug.LogError(id + "号岛屿没有添加MapIsland脚本");
        }
        else
        {
            islandEntity.transform.localEulerAngles = Vector3.right * (StartEulerAngles + EulerAnglesUnit * (id - 1));
            // 刷新岛屿的数据(岛屿和渔船数据)
            _dicLoadedMapSceneIslands[id].RefreshData(id);
            // 设置"hasShip"-是否有小船
            var isValid = id <= _maxIslandId;
            _dicLoadedMapSceneIslands[id].SetValidIsland(isValid);
            // On a FindNewIsland map the island being found starts hidden;
            // PlayFindNewIslandInCoroutine shows it again after its effect.
            if (_toMapType == ToMapType.FindNewIsland)    // 只限制最高岛不可见
            {
                if (id == _maxIslandId)
                {
                    MapUtil.SetGameObjectActiveStateSafe(false, _dicLoadedMapSceneIslands[id].gameObject);
                }
            }
        }
        // 回收UI中的缓冲的[loading的岛屿]对象对象
        if (loadingIslandEntity != null)
        {
            MapUtil.SetGameObjectActiveStateSafe(false, loadingIslandEntity);
            _objectPoolLoadingIslands.Recycle(loadingIslandEntity);
        }
    }
    
    // 是否需要显示前面的场景
    bool NeedShowPreviousScene(int sceneId,bool isInit = false)
    {
        // The previous scene loads when the view is fewer than offset islands past the current
        // scene's first island; first island 8 and view 11 give 3 < 5. Startup uses the tighter
        // value 4.
        var offset = isInit == false ? 5 : 4;    // 5 ,初始化的时候就更少一些
        var needShow = (_currentShowingIslandId - AssetBundleManager.GetSceneAsset(sceneId).minIslandId) < offset;
        return needShow;
    }
    
    // 是否需要显示后面的场景
    bool NeedShowNextScene(int sceneId,bool isInit = false)
    {
        // Mirrors NeedShowPreviousScene against the scene's last island, with 5 normally and 3 at
        // startup, and it also requires the scene id to exist.
        var offset = isInit == false ? 5 : 3;   // 5 ,初始化3
        var needShow = AssetBundleManager.HasSceneId(sceneId) && (AssetBundleManager.GetSceneAsset(sceneId).maxIslandId - _currentShowingIslandId) < offset;
        return needShow;
    }
    
    // 加载场景
    IEnumerator EnsureMapSceneByIslandId(int islandId,bool isInit)
    {
        // Loads any missing scenes from the previous to the next scene around islandId, then
        // decides which loaded scenes stay visible. The flag makes overlapping calls wait their
        // turn, and CheckAllDone reads it.
        while (_loadingMapScene)     // 如果正在处理"场景加载"，则等待
        {
            yield return null;
        }
        _loadingMapScene = true;
        var currIslandSceneNum = MapUtil.GetSceneNumFromIslandNum(islandId);
        int detectionSceneNumIsOk2Load = (NeedShowPreviousScene(currIslandSceneNum,isInit) ? currIslandSceneNum - 1 : currIslandSceneNum);
        int topFarestSceneToLoad = (NeedShowNextScene(currIslandSceneNum,isInit) ? currIslandSceneNum + 1 : currIslandSceneNum);
        var downFarestSceneToLoad = Math.Max(1,detectionSceneNumIsOk2Load);
        // 对前后两个场景进行是否的需要加载场景的判断    
        for (var idx = downFarestSceneToLoad; idx <= Math.Min(AssetBundleManager.GetMaxSceneId(), topFarestSceneToLoad); idx += 1)
        {
            if (_dicLoadedMapScenes.ContainsKey(idx) || _dicLoadingMapScenes.ContainsKey(idx))
            {
                continue;
            } 

            _dicLoadingMapScenes[idx] = true;   // 表示在加载当中
            GameObject mapScene = null;
            // An id without a scene asset, or a bundle that gives no prefab, becomes a dummy scene
            // below, so every id in range gets an entry in _dicLoadedMapScenes.
            if (AssetBundleManager.HasSceneId(idx))  // 判断场景id是否存在
            {
                yield return CSharpSingleton<MapResourceManager>.Instance.LoadSceneById(idx);
                var pSceneObject = CSharpSingleton<MapResourceManager>.Instance.GetSceneById(idx);
                if (pSceneObject != null)
                {
                    mapScene = Instantiate(pSceneObject);          // 加载场景物-开始单个场景的加载
                    mapScene.name = "Scene#" + idx;   // 名称
                    _needExecSceneScript = true;        // 执行场景脚本标志
                }
            }

            // 加载其他的一些附加资源
            if (mapScene != null && _mapCommonTextureGradientControllerArr != null)
            {
                // Each gradient controller gets this scene's bundle, and each AddTexture is
                // awaited in turn.
                for (int i = 0; i < _mapCommonTextureGradientControllerArr.Length; i++)
                {
                    var assetBundle = CSharpSingleton<MapResourceManager>.Instance.GetSceneAssetBundle(idx);
                    if (assetBundle != null)
                    {
                        yield return _mapCommonTextureGradientControllerArr[i].AddTexture(assetBundle, idx,
                            assetBundle.name);
                    }
                }
            }
            
            if (mapScene == null)
            {
                mapScene = Instantiate(_dummyScenePrefab);            // 加载临时场景
                mapScene.name = "DummyScene#" + idx;
            }
            
            mapScene.transform.SetParent(_objSceneRoot.transform, false);
            _dicLoadedMapScenes[idx] = mapScene.EnsureComponent<MapScene>();        // 为"场景"对象添加MapScene脚本
            // Visible at first; the pass after the loop decides the real visibility.
            _dicLoadedMapScenes[idx].SetVisibleCache(true);               // 设定可见
            _dicLoadedMapScenes[idx].RefreshData(idx);                      // 刷新界面的显示                           
            var tempSceneScriptRef = mapScene.GetComponent<MapSingleSceneRefStub>();
            //注意：只有第一次会添加
            if (_dicSingleSceneScripts.ContainsKey(idx) == false)    
            {
                _dicSingleSceneScripts[idx] = tempSceneScriptRef;
            }
            
            if (tempSceneScriptRef != null)   // 场景的脚本引用
            {
                // 对用于做静态批处理的场景运营的进一步细化
                for (var arridx = 0; arridx < tempSceneScriptRef.StaticCombineRootArr.Length; arridx += 1)
                {
                    var mapSceneObjectCullingAndBatching = tempSceneScriptRef.StaticCombineRootArr[arridx].gameObject.EnsureComponent<MapSceneOcclusionCullingAndBatching>();
                    mapSceneObjectCullingAndBatching.SetHeightAssistObject(_occlusionCullingAssistObject);
                    mapSceneObjectCullingAndBatching.SetCenterPoint(_objSeaRoot.transform.position);
                    _dicLoadedMapScenes[idx].AddOcclusionCullingAndBatchingScript(mapSceneObjectCullingAndBatching);
                }
            }
            else
            {
                Debug.LogError(idx.ToString() + "号场景没有MapSingleScene脚本");
            }

            // 刚开始的时候-初始化渲染-后面根据需求进行显示
            var runtimeIslandId = _mapSwipeOperator.GetIslandIdInRuntime();
            var currentSceneIndex = CalcSceneIdFromRuntimeIslandId(runtimeIslandId);
            
            ExecCurrentSpecSceneScript(idx,(tarSceneId, specSceneScript) =>
            {
                specSceneScript.Initialize(_externalRollingObjRoot,_externalStaticObjRoot,_objSkyCloudRoot.transform);
                specSceneScript.SetSceneIdBelongTo(tarSceneId);
                specSceneScript.UpdateOnRuntimeIslandChanged(currentSceneIndex,runtimeIslandId);
            });
            
            // 检查变化
            CheckFogSettingWhenIslandChanged();
            _dicLoadingMapScenes[idx] = false;  // 加载完成标志
        }
        yield return null;

        // 是否隐藏场景对象
        int frontTargetSceneNum = MapUtil.GetSceneNumFromIslandNum(islandId + 2);
        int backTargetSceneNum = MapUtil.GetSceneNumFromIslandNum(islandId - 2);
        bool changed = false;
        foreach (var keyValue in _dicLoadedMapScenes)
        {
            if (keyValue.Key == currIslandSceneNum || keyValue.Key == backTargetSceneNum || keyValue.Key == frontTargetSceneNum)
            {
                keyValue.Value.SetVisibleCache(true);
            }
            else
            {
                keyValue.Value.SetVisibleCache(false);
            }
            // 应用可见性
            var result = keyValue.Value.ApplyVisibleCache();
            // Any visibility change sets _needExecSceneScript, so Update reruns the context scene
            // scripts on a later frame.
            changed = changed || result;
        }
        
        if (changed)
        {
            _needExecSceneScript = true;
        }
        _loadingMapScene = false;
    }

    // 加载资源失败
    void LoadResourceFail()
    {
        TopTip.Show(Language.GetText("ui.map.LoadResourceFaile"), 2);
        Debug.LogError("Load Error.");
    }

    // 点击渔船
    void OnShipClick(int islandId)
    {
        // Ignored while an upgrade dialog is open; the flag clears when that dialog closes or when
        // HideTempPopupUi hides it.
        if (_showingShipUpgradeDialog)
        {
            return;
        }
        // While the map is locked, only a tip is shown.
        if (!Global.userData.MapIsOpen)
        {
            TopTip.Show(string.Format(Language.GetText("UI.Map.unlock")), 2);
        }
        else
        {
            _showingShipUpgradeDialog = true;
            StartCoroutine(OpenShipUpgradeInCoroutine(islandId));
        }
    }

    // 需要看到的岛屿需要更换渔船
    IEnumerator OpenShipUpgradeInCoroutine(int islandId)
	{
		// 先移动到对应的岛屿
		yield return _mapSwipeOperator.MoveToIsLand(islandId, 0);
		// The panel is loaded on first use and reused afterwards.
		if (_uiMapShipUpgrade == null)
		{
			// 加载渔船升级(弹出叉)显示
			yield return _gameAssetsRequestHolder.LoadAsync("Map/UIMapShipUpgrade");
			_objMapShipUpgrade = _gameAssetsRequestHolder.InstantiateAsset("Map/UIMapShipUpgrade");
			_objMapShipUpgrade.SetActive(true);
			_uiMapShipUpgrade = _objMapShipUpgrade.GetComponent<UIMapShipUpgrade>();
		}
		_uiMapShipUpgrade.RefreshByIslandId(islandId);
		_uiMapShipUpgrade.Show();
		// Checked every half second, so the flag may clear up to 0.5 s after the panel closes.
		while (_uiMapShipUpgrade.IsShowing())//等到升级界面关闭,退出循环
		{
			yield return Yielders.GetWaitForSeconds(0.5f); // 等待0.5s
		}
		_showingShipUpgradeDialog = false;
	}
    
    // 处理射线的点击
    void HandleClickOnRaycast(RaycastHit hit)
    {
        // A release farther than _clickTolerance from the press point counts as a swipe, and
        // Global.locked blocks taps; in both cases only the popups close.
        if (Vector3.Distance(_lastClickPosition, Input.mousePosition) > _clickTolerance || Global.locked)
        {
            HideTempPopupUi();
            return;
        }
        AudioPlayer.Play("IslandButtonShow.mp3");
        // Collider names pick the action: ship, island root or lock. A Lock hit is handled like an
        // island only when island loading is allowed; otherwise it falls to the last branch, which
        // can only scroll to it.
        if (hit.collider.name.Contains("[IslandShip]"))   // 如果射线碰撞到的是渔船(此时点击界面上的岛屿已经更新到当前最高点)
        {
            var mapSceneIslandShip = hit.transform.GetComponentInParent<MapSceneIslandShip>();
            if (mapSceneIslandShip)
            {
                mapSceneIslandShip.InvokeShipClick();   // 执行回调
            }
        }
        else if (hit.collider.name == "Root" || (hit.collider.name == "Lock" && _needLoadIsland))
        {
            HideTempPopupUi();
            var islandSceneRef = hit.transform.GetComponentInParent<MapSceneIsland>();
            if (islandSceneRef != null)  // 点击的是小岛
            {
                int islandId = islandSceneRef.GetIslandId();
                // A tap on another island scrolls to it. A tap on the island in view opens it only
                // if it is not beyond CurrentIslandId, and the event's third value says whether it
                // is exactly CurrentIslandId.
                if (islandId != _currentShowingIslandId) // 没有显示的话[激活]小岛
                {
                    StartCoroutine(_mapSwipeOperator.MoveToIsLand(islandId, 0));
                }
                else if (islandId <= MapDataManager.Instance.CurrentIslandId)
                {
                    EventCenter.Invoke(MapInnerEvent.WantViewOrBuildIsland, new object[] { islandSceneRef.transform.GetChild(0).position, islandId, islandId == MapDataManager.Instance.CurrentIslandId });
                }
            }
        }
        else if (hit.collider.name == "Lock")   // 点击锁定的岛屿
        {
	        HideTempPopupUi();
            var islandSceneRef = hit.transform.GetComponentInParent<MapSceneIsland>();
            if (islandSceneRef != null)
            {
                int islandId = islandSceneRef.GetIslandId();
                if (islandId != _currentShowingIslandId)
                {
                    StartCoroutine(_mapSwipeOperator.MoveToIsLand(islandId, 0));
                }
            }
        }

    }
    
    // 获取点击位置;判定点击位置
    private bool IsPointerOverGameObject()
    {
        // Raycasts every EventSystem raycaster at the pointer; any hit means a UI element is under
        // it, and Update then skips the world raycast.
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.pressPosition = Input.mousePosition;
        data.position = Input.mousePosition;

        List<RaycastResult> list = new List<RaycastResult>();
        EventSystem.current.RaycastAll(data,list);
        return list.Count > 0;
    }
    
    // 设定隐藏弹框的回调函数
    public void SetHideTempPopupUiCallback(Action callback)
    {
        _hideTempPopupUiCallback = callback;
    }
	
    // 隐藏弹框
    void HideTempPopupUi()
    {
		// 头像框显示的话则将其隐藏
		if (_uiMapFriendHead)
		{
			_uiMapFriendHead.HideTempPopupUis();
		}
		// 船升级框显示的话则将其隐藏
		if (_uiMapShipUpgrade)
		{
			_uiMapShipUpgrade.Hide();
			_showingShipUpgradeDialog = false;// 重置船升级框标记
		}
	    
	    if (_hideTempPopupUiCallback != null)
	    {
		    _hideTempPopupUiCallback();
	    }
    }
    
    // 当要求升级船的时候
    void OnWantUpgradeShip(object argRaw)
    {
        // The event argument must be an int array holding the island id and the target level; the
        // cast throws on anything else.
        var arg = (int[])argRaw;
        int islandId = arg[0];
        int wantUpgradeToLevel = arg[1];
        StartCoroutine(HandleUpgradeShip(islandId, wantUpgradeToLevel));
    }

    IEnumerator HandleUpgradeShip(int islandId,int wantUpgradeToLevel)
    {
        // 检查是否满足升级的要求:正是要升级的等级，钱足够
        if (wantUpgradeToLevel != MapDataManager.Instance.GetIslandItemData(islandId).ShipLevel + 1)
        {
            yield break;
        }
        // Ships holds one entry per level at index level - 1, so going to level 3 costs
        // Ships[2].Money.
        var thisShipUpgradeNeedMoney = MapDataManager.Instance.GetIslandItemData(islandId).Ships[wantUpgradeToLevel - 1].Money;
        var newWalletVal = Global.userData.Money.Value - thisShipUpgradeNeedMoney;  // newValue
        if (newWalletVal < 0)     // 钱不够
        {
            // QuickPayMoeny gets the negative shortfall before the shop opens; 300 coins against a
            // cost of 500 gives -200.
            ShortCutManager.QuickPayMoeny = newWalletVal;
            ShortCutManager.Show(ShopType.Money,"bigMap",string.Empty);
            yield break;
        }
        // 标记升级过程的开始---通信与处理
        _fishFlyEnable = false;
        // "等级变化UI"显示遮挡
        Global.loadingActive = true;
        
        var form = new WWWForm();
        form.AddField("planet", islandId); //岛屿的id
        form.AddField("level", wantUpgradeToLevel);    // 岛屿升级到指定的等级
        var operation = HTTP.Submit("bigMap/buy", form);
        yield return operation;

        Global.loadingActive = false;
        var upgradeRequestRet = operation.GetJsonData();
        var moneyProperty = Global.userData.Money;
        // A return code of 0 is success. The server's money, fish, timing and star values then
        // replace the local ones, and the upgrade animation is awaited only if the island is
        // loaded.
        if (JsonUtils.GetRequestRet(upgradeRequestRet) == 0)    // 请求升级成功
        {
            // 暂时隐藏 碎片飞的视图
            PieceFlyIntoActivityCenter.PieceShowEnable(false);
            var reward = JsonUtils.GetInt(upgradeRequestRet, "collectFish", 0); // 收集到的小鱼
            var newMoneyStr = JsonUtils.GetInt(upgradeRequestRet, "money", 0);  // 新的钱包钱钱数
            var newLevel = JsonUtils.GetInt(upgradeRequestRet, "level", 0);  // 新的等级
            var recoverTime = JsonUtils.GetFloat(upgradeRequestRet, "recoverTime", 0);  // 鱼的恢复时间
            var indicatorTime = JsonUtils.GetFloat(upgradeRequestRet, "indicatorTime", 0); // 鱼的典型的时间
            var star = JsonUtils.GetInt(upgradeRequestRet, "star", 0);  // 星星的数目
            Global.userData.__stars = star;// 设置星星的数目
            Global.userData.MoneyHaveCost += thisShipUpgradeNeedMoney;
            moneyProperty.Value = newMoneyStr;
            var fishCollectData = MapDataManager.Instance.FishCollectData;
            fishCollectData.FishCollect = reward;       // 小鱼的数目
            fishCollectData.RecoverTime = recoverTime;
            fishCollectData.IndicatorTime = indicatorTime;
            fishCollectData.ResetRequestTime();
            AudioPlayer.Play("MapShipLevelUp.mp3");     // 看着等级的UI播放出现的音频
            var islandSceneRef = GetLoadedMapSceneIsland(islandId);
            if (islandSceneRef != null)
            {
                MapDataManager.Instance.UpdateShipLevel(islandId,newLevel);
                yield return islandSceneRef.GetShipComponent().UpgradeAndPlayAnimation(_shipUpgradeAnimaiton,islandId,newLevel);    // 调用渔船升级的动画接口
            }
            EventCenter.Invoke(MapInnerEvent.FishCollectDataUpdated, null);    // 发出小鱼跟新的事件通知---检查当前小鱼的总数是否超出背包上限
            EventCenter.Invoke("UnionShowGetFoodReward", null);   // unionLogo发出加载食物等待动画通知
            _fishFlyEnable = true;
            yield return new WaitForSeconds(0.5f);
            PieceFlyIntoActivityCenter.PieceShowEnable(true);//在界面开始翻转之前就开始运动。
            // 检查是否有Friend_victory事件(调用背包之前显示界面的话，会直接显示背包界面，背包界面会覆盖中奖结算，看起来就会点击按钮无效)
            if (upgradeRequestRet.Keys.Contains("friendRank") && JsonUtils.ToArray(JsonUtils.GetJson(upgradeRequestRet, "friendRank")).Length > 0)//升级时-排行榜活动： 
            {
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "rankBeyondFri"));
                if (MapGuide.IsGuiding == false)
                {
                    BeyondFriendController.Instance.ShowBeyondFriendPanel(upgradeRequestRet);//跨服等-显示排行榜活动界面，监听DailyTaskRecord，跨服每日的成就
                }
            }
            // 每日成就(购买渔船)
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "buyFisher"));
        }
        else
        {
            // 错误码的统计 和 提示
            var requestRet = JsonUtils.GetRequestRet(upgradeRequestRet);
            _fishFlyEnable = true;
            string errShow = string.Empty;

            // Only -1500 has a player-facing message, and it also resyncs money from the response;
            // every other code is logged and reported as a bad network.
            switch (requestRet)
            {
                case -1500: // 钱不够
                    Debug.LogError("玩家钱不够,客服端维护金币与服务器不一致:" + requestRet);
                    moneyProperty.Value = JsonUtils.GetLong(upgradeRequestRet, "money",moneyProperty.Value); // 重置金币数目
                    errShow = Language.GetText("UI.upgrade.moneynotenough");
                    break;
                case -500 : // 服务器错误
                    Debug.LogError("购买大地图渔船,服务器错误:" + requestRet);
                    break;
                case -40:   // 更新失败
                    Debug.LogError("购买大地图渔船,数据更新失败:" + requestRet);
                    break;
                case -5:      // 客户端参数不合法
                    Debug.LogError("购买大地图渔船,客户端参数不合法:" + requestRet);
                    break;
                case -41: // 参数不符合购买要求或金币数量不够
                    Debug.LogError("购买大地图渔船,参数不符合购买要求或金币数量不够:"+ requestRet);
                    break;
                default:
                    Debug.LogError("购买大地图渔船失败:" + requestRet);
                    break;
            }

            if (string.IsNullOrEmpty(errShow))
            {
                NetUtils.BadNetwork();
            }
            else
            {
                TopTip.Show(errShow, 2);
            }
        }
    }
    
	int CalcSceneIdFromRuntimeIslandId(float islandId)
	{
		// Maps a fractional runtime island position to a scene of seven islands, switching at
		// half-island marks: 7.4 gives ceil(6.9 / 7) = 1 and 7.6 gives ceil(7.1 / 7) = 2.
		return Mathf.CeilToInt((islandId - 0.5f) / 7f);
	}
    
    // 飘飞动画
    void PlayFishCollectingFlyAnimation() 
    {
        // Plays only for the island in view whose ship is above level 0; Update calls this every
        // 2.5 seconds while _fishFlyEnable is set.
        var islandSceneRef = GetLoadedMapSceneIsland(_currentShowingIslandId);
        if (islandSceneRef && islandSceneRef.GetShipComponent() != null && islandSceneRef.GetShipComponent().GetLevel() > 0)
        {
            // 播放动画
            EventCenter.Invoke(MapInnerEvent.PlayFishCollectingFlyAnimation,islandSceneRef.GetShipComponent());
        }
    }
    void Update()
    {
        // 处理射线点击逻辑
        if (Input.GetMouseButtonUp(0)
            && !Global.busy
            && _rayCastEnable
            && IsPointerOverGameObject() == false
            )
        {

            var ray = Global.camera.cameraComponent.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Only colliders on the Map Raycast layer within 1.6 units count, and a miss closes
            // the popups.
            bool hitOne = Physics.Raycast(ray, out hit, ShipClickRaycastDistance, LayerMask.GetMask("Map Raycast"));
            if (hitOne)
            {
                HandleClickOnRaycast(hit);
            }
            else
            {
                HideTempPopupUi();//如果点击的小岛为空,则将其隐藏头像框和升级船框
            }

        }

        if (Input.GetMouseButtonDown(0) && !(Global.busy || _rayCastEnable == false))
        {
            _lastClickPosition = Input.mousePosition;
        }
        
        if (Time.time - _lastFishFlyCheckTime > 2.5f)
        {
            _lastFishFlyCheckTime = Time.time;
            if (_fishFlyEnable)
            {
                PlayFishCollectingFlyAnimation();
            }
        }

        float runtimeIslandId = _mapSwipeOperator.GetIslandIdInRuntime();
        // Runs when the swipe position moved by more than Mathf.Epsilon or a scene load asked for
        // it, so scripts and gradients follow the swipe continuously and popups close while it
        // moves.
        if (_needExecSceneScript || Mathf.Abs(_runtimeIslandIdCache - runtimeIslandId) > Mathf.Epsilon)
        {
            _runtimeIslandIdCache = runtimeIslandId;
            int currentSceneIndex = CalcSceneIdFromRuntimeIslandId(_runtimeIslandIdCache);
            
            // 更新场景脚本和地图渐变
            ExecContextSpecSceneScript((tarSceneId,specSceneScript) => { specSceneScript.UpdateOnRuntimeIslandChanged(currentSceneIndex, runtimeIslandId); });
            ExecCommonTextureGradientScript((gradientScript) => { gradientScript.UpdateOnRuntimeIslandChanged(runtimeIslandId);});
            HideTempPopupUi();
            // Mathf.RoundToInt rounds halves to even, so 4.5 gives 4, 5.5 gives 6 and 4.6 gives 5.
            var roundedIslandId = Mathf.RoundToInt(runtimeIslandId);    // float转int
            // Positions that round to 0 or below do not change the viewed island.
            if (roundedIslandId > 0 && roundedIslandId != _currentShowingIslandId)
            {
                OnViewingIslandIdChanged(roundedIslandId);
                CheckSlideToEndTips(currentSceneIndex,runtimeIslandId);
            }
            _needExecSceneScript = false;
        }
    }
    
    // 检查是否显示提示 用于区别Normal/FindNewIsland的场景切换提示
    void CheckSlideToEndTips(float currentSceneIndex,float runtimeIslandId)
    {
        if (_toMapType == ToMapType.FindNewIsland)  // 如果是最远端场景的探索则不显示提示
        {
            return;
        }
        var sceneIdWithMaxUnlocked = MapUtil.GetSceneNumFromIslandNum(MapDataManager.Instance.CurrentIslandId);
        // Past the scene of the highest unlocked island, the tip shows the name of the scene asset
        // at currentSceneIndex - 1, or an empty name if that asset is missing. Within that scene,
        // the end tip appears only beyond MaxIslandId.
        if (currentSceneIndex > sceneIdWithMaxUnlocked)
        {
            string sceneName = string.Empty;
            var scene = AssetBundleManager.GetSceneAsset((int) currentSceneIndex - 1);
            if (scene != null)
            {
                sceneName = scene.SceneName;
            }
            // 设定当前场景的名称
            string key = "UI.Map.ShowSceneName";
            if (Language.ContainsKey(key))
            {
                TopTip.Show(string.Format(Language.GetText(key), sceneName), 2);    // 提示语句:前往下一个场景
            }
        }
        else if ((int) currentSceneIndex == sceneIdWithMaxUnlocked)
        {
            if (runtimeIslandId > MapDataManager.Instance.MaxIslandId)
            {
                TopTip.Show(Language.GetText("UI.Map.SlideToEnd"), 2);
            }
        }
    }
    
    // 返回地图操纵器
    public MapSwipeOperator GetMapSwipeOperator()
    {
        return _mapSwipeOperator;
    }
    
    // 返回船升级UI界面
    public UIMapShipUpgrade GetMapShipUpgradePanel()
    {
        return _uiMapShipUpgrade;
    }
    
    /// <summary>
    /// Returns null when island 1 is not loaded; otherwise it returns that island's ship, which may
    /// be null.
    /// </summary>
    public MapSceneIslandShip GetFirstMapSceneIslandShip()
    {
        if (_dicLoadedMapSceneIslands.ContainsKey(1))
        {
            return _dicLoadedMapSceneIslands[1].GetShipComponent();
        }

        return null;
    }

    // 相关的光效射线.触摸点击对岛屿是否有效
    public void SetRaycastEnable(bool enable)
    {
        _rayCastEnable = enable;
    }
    
	// 预加载船升级界面
	public IEnumerator PreloadShipUpgradeAsset()
	{
	    yield return _gameAssetsRequestHolder.LoadAsync("Map/UIMapShipUpgrade");
	}

    // New Island效果与动画
    public IEnumerator PlayFindNewIslandInCoroutine()
    {
        // Guards against re-entry; the flag clears at the end, or early when the target island is
        // not loaded.
        if (_playingFindNewIslandAnimation)
        {
            yield break;
        }

        _playingFindNewIslandAnimation = true;
        // Waits until no scene load, island pass or startup is running, so the target island's
        // object can exist.
        while (!CheckAllDone())
        {
            yield return 0;
        }
        // The new island is _maxIslandId, the one EnsureSingleLoadIslandById hid on FindNewIsland
        // maps.
        int islandId = _maxIslandId;
        if (!_dicLoadedMapSceneIslands.ContainsKey(islandId))
        {
            _playingFindNewIslandAnimation = false;
            yield break;
        }
        var islandSceneRef = _dicLoadedMapSceneIslands[islandId];
        var islandTf = islandSceneRef.GetObjectRoot();

        // 隐藏当前的岛屿对象
        MapUtil.SetGameObjectActiveStateSafe(false,islandSceneRef.gameObject);
        
        var lockIsland = Instantiate(lockIslandForCrossPrefab);
        lockIsland.transform.SetParent(_objIslandRoot.transform);
        lockIsland.transform.localRotation = islandSceneRef.transform.localRotation;
        lockIsland.transform.localPosition = islandSceneRef.transform.localPosition;
        MapUtil.SetGameObjectActiveStateSafe(true,lockIsland);

        // The path prefab alternates with the parity of CurrentIslandId.
        yield return LoadNewIslandPathObj(MapDataManager.Instance.CurrentIslandId % 2);

        if (_findNewIsladPathObj == null)
        {
            yield break;
        }
        _findNewIsladPathObj.SetActive(true);
        yield return new WaitForSeconds(0.35f);
        AudioPlayer.Play("NewIslandBuildRoad.mp3");

        _mapSwipeOperator.SetSwipeEnable(false);
        yield return _mapSwipeOperator.MoveToIsLand(islandId, 0.18f);
        // The island's world position goes through the map camera to screen space, then into the
        // UI effect camera's world at depth 2, so the effect appears over the island.
        var pos = Global.camera.cameraComponent.WorldToScreenPoint(islandTf.position);
        pos = Global.uiEffectCamera.ScreenToWorldPoint(pos);
        pos.z = 2;
        
        if (_dicLoadedMapSceneIslands.ContainsKey(islandId))
        {
            MapUtil.SetGameObjectActiveStateSafe(false,_dicLoadedMapSceneIslands[islandId].gameObject);
        }
        
        GameObject newIslandEffect = Instantiate(_newIslandEffectPrefab);
        if (newIslandEffect != null)
        {
            newIslandEffect.transform.position = pos;
            newIslandEffect.SetActive(true);
        }
        
        yield return new WaitForSeconds(0.1f);
        MapUtil.SetGameObjectActiveStateSafe(false,lockIsland);
        MapUtil.SetGameObjectActiveStateSafe(true,islandSceneRef.gameObject);
        yield return new WaitForSeconds(1.2f);
        Destroy(lockIsland);
        if (newIslandEffect != null)
        {
            Destroy(newIslandEffect);
        }
        Destroy(_findNewIsladPathObj);
        _playingFindNewIslandAnimation = false;
    }
    
    //加载 FindNewIslandPath AB,与加载在一起的动画
    IEnumerator LoadNewIslandPathObj(int index)
    {
        // Only 0 and 1 have path bundles; any other index is logged and leaves
        // _findNewIsladPathObj unchanged.
        if (index != 1 && index != 0)
        {
            Debug.LogError("index must be 0 or 1.index = " + index);
        }
        else
        {
            string abName = "Map/FindNewIslandPath" + index.ToString();
            yield return _gameAssetsRequestHolder.LoadAsync(abName);
            var prefab = _gameAssetsRequestHolder.GetAssetPrefab(abName);
            if (prefab != null)
            {
                _findNewIsladPathObj = Instantiate(prefab);
                if (_findNewIsladPathObj != null)
                {
                    _findNewIsladPathObj.SetActive(false);    
                }
                _findNewIsladPathObj.name = "FindNewIslandPath" + index.ToString();
                // Parented with its world position kept, then rotated to the new island's slot
                // plus 5.3 degrees; with _maxIslandId 5 that is -21 + 4 * 9.6154 + 5.3 = 22.7616.
                _findNewIsladPathObj.transform.SetParent(_objIslandPathRoot.transform, true);
                // 设置路径的角度位置
                _findNewIsladPathObj.transform.localEulerAngles =
					new Vector3(StartEulerAngles + (_maxIslandId - 1) * EulerAnglesUnit + 5.3f, 0f, 0f);
            }
        }
    }
    
    public bool CheckAllDone()
    {
        // True only when no scene load, island window pass or startup is running.
        return !(_loadingMapScene || _initializingIsland || _isInitializingOnStartUp);
    }
    
    /// <summary>
    /// 保存原始的线性渲染
    /// </summary>
    void SaveFogRenderSetting()
    {
        // Read in Awake, before any scene fog is applied, so these are the values in effect before
        // the map opened.
        _renderSettingFog = RenderSettings.fog;
        _renderSettingFogColor = RenderSettings.fogColor;
        _renderSettingFogStartDistance = RenderSettings.fogStartDistance;
        _renderSettingFogEndDistance = RenderSettings.fogEndDistance;
    }
    
    /// <summary>
    /// 还原原始渲染的线性雾
    /// </summary>
    void RestoreFogRenderSetting()
    {
        RenderSettings.fog = _renderSettingFog;
        RenderSettings.fogColor = _renderSettingFogColor;
        RenderSettings.fogStartDistance = _renderSettingFogStartDistance;
        RenderSettings.fogEndDistance = _renderSettingFogEndDistance;
    }

    /// <summary>
    /// 根据场景脚本里所附加的信息来进行线性渲染的配置
    /// </summary>
    /// <param name="mapSingleSceneRefStub"></param>
    void ResetMapSceneFogSettings(MapSingleSceneRefStub mapSingleSceneRefStub)
    {
        // The stub is remembered so that OnPreShowMapWorld can apply it again after a hide.
        _storedFogSettingSceneRefStub = mapSingleSceneRefStub;
        RenderSettings.fog = mapSingleSceneRefStub.fog;
        RenderSettings.fogColor = mapSingleSceneRefStub.fogColor;
        RenderSettings.fogStartDistance = mapSingleSceneRefStub.fogStartDistance;
        RenderSettings.fogEndDistance = mapSingleSceneRefStub.fogEndDistance;
    }
    
    // 预销毁前要做的处理
    public void OnPreDestroy()
    {
	    // Lets the owner restore engine fog before destruction; OnDestroy restores it again.
	    RestoreFogRenderSetting();
    }
    
    // 隐藏前
    void OnPreHideMapWorld(object argRaw)
    {
	    // Hiding closes popups, restores the original fog, and blocks taps and swipes;
	    // OnPreShowMapWorld reverses the last three.
	    HideTempPopupUi();
        RestoreFogRenderSetting();  // 恢复界面中线性渲染的配置
        _rayCastEnable = false;
        _mapSwipeOperator.SetSwipeEnable(false);        // 不可以滑动(海水地面滚动)
    }
    
    // 显示前
    void OnPreShowMapWorld(object argRaw)
    {
        // Nothing is applied if no scene fog has been set yet, as on FindNewIsland maps, where
        // CheckFogSettingWhenIslandChanged never applies fog.
        if (_storedFogSettingSceneRefStub != null)
        {
            ResetMapSceneFogSettings(_storedFogSettingSceneRefStub);
        }

        _rayCastEnable = true;
        _mapSwipeOperator.SetSwipeEnable(true);
    }
}
