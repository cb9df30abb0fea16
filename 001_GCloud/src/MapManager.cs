/*
 * Lazily created singleton that owns the map model and the Map built on it, and forwards the
 * loading, guide and release coroutines to them. The constructor subscribes to logout, and logout
 * releases the model and clears the instance.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class MapManager
{
	private static MapManager _instance;
	public MapShipGuide mapshipguide;

	public MapModel mapModel;
	public Map map;
	public UI_Map uiMap;
	public CollectFishController collectFishController;

	public MapManager()
	{
		EventCenter.AddListener(EventNames.Logout.ToString(), OnLogout);

		//MapModel
		mapModel = new MapModel();
		//Map
		map = new Map(mapModel);
	}

	public static MapManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MapManager();
			}
			return _instance;
		}
	}

	void OnLogout(object args)
	{
		//InitData
		mapModel.Release();
		// Unsubscribing here means this instance handles Logout only once; the next access makes a new one.
		EventCenter.RemoveListener(EventNames.Logout.ToString(), OnLogout);
		// Clearing the field makes the next Instance access build a fresh model and Map.
		_instance = null;
	}

	public void StartGuide()
	{
		// MapManager is not a MonoBehaviour, so the guide coroutine is started through
		// CoroutineProxy.
		CoroutineProxy.Start(MapShipGuide.Init(mapModel, map));
	}

	//获取GameUser和GameShip地图信息
	public IEnumerator RequestMapData()
	{
		yield return mapModel.RequestData();
	}

    /// <summary>
    /// 加载地图场景并初始化他，
    /// </summary>
    public void ToMap()
    {
        map.ToMap();
	 }
	
	//加载UI_Map界面，并注册回调给Map

	public IEnumerator InitMapUI()
	{
		//加载UIMap
		yield return UI_Map.Initialize();
		// uiMap must be non-null once Initialize finishes, since it is used right away. The link
		// goes both ways: the UI gets the Map and the Map gets the UI.
		uiMap.SetMap(map);
		//Map.UI赋值
		map.SetMapUI(uiMap);
	}

	//加载总览界面
	public IEnumerator OverView()
	{
		yield return map.OverView();
	}


    #region 开始引导流程

    public IEnumerator FindNewIsland()
    {
        yield return map.FindNewIsland();
    }

    #endregion


    #region 退出登录流程

    public IEnumerator ReleaseMapScene()
    {
        yield return map.ReleaseMapScene();
    }

    /// <summary>
    /// 初始化地图场景资源
    /// </summary>
    /// <returns></returns>
    public IEnumerator InitMapScene(ToMapType toMapType)
    {
        yield return map.InitMapScene(toMapType);
    }
	#endregion
}
