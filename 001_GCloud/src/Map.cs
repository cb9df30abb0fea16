/*
 * Holds one map session. The constructor stores the MapModel and creates a MapDoor, which performs
 * the scene transitions: entering in normal, overview or find-new-island mode, initialising,
 * releasing and returning to main. SetModel then supplies the scene, operation and ship-click
 * objects and passes this Map to the MapDoor. Most other members forward to those three objects,
 * so SetModel must have run before they are used. The IEnumerator-returning methods need a
 * coroutine runner to drive them, as ToMap does through CoroutineProxy.
 */
using System.Collections;
using UnityEngine;

public class Map
{
    /// <summary>
    /// 当前地图所处的场景
    /// </summary>
    private MapScene mMapScene;
    private MapOperate mMapOperate;
    private ShipClick mShipClick;
    public MapScene mapScene { get { return mMapScene; } }
    public MapOperate mapOperate { get { return mMapOperate; } }
    public ShipClick shipClick { get { return mShipClick; } }

    public MapModel mMapModel;
    public UI_Map mUiMap;

    public Map(MapModel mapModel)
    {
        mMapModel = mapModel;
        mapDoor = new MapDoor();
    }

    private void Release()
    {

    }

    /// <summary>
    /// Starts the Normal-mode transition and returns at once; callers that must wait for it should
    /// yield on _toMap instead.
    /// </summary>
    public void ToMap()
    {
        //调用协程
        CoroutineProxy.Start(_toMap(ToMapType.Normal));
    }

    public IEnumerator InitMapScene(ToMapType toMapScene)
    {
        yield return mapDoor.InitMapScene(toMapScene);
    }
    public IEnumerator ReleaseMapScene()
    {
        yield return mapDoor.ReleaseMapScene();
    }

    public IEnumerator OverView()
    {
        yield return mapDoor.ToMapByOverView(ToMapType.Overview);
    }

    public IEnumerator FindNewIsland()
    {
        yield return mapDoor.ToMapByFindNewIsland(ToMapType.FindNewIsland);
    }

    public IEnumerator _toMap(ToMapType toMapType = ToMapType.Normal)
    {
        yield return mapDoor.ToMap(toMapType);
    }

    /// <summary>
    /// Release runs only after the MapDoor transition to main has completed.
    /// </summary>
    public IEnumerator ToMain(bool toBuildIsland=false)
    {
        yield return mapDoor.ToMain(toBuildIsland);
        Release();
    }

    public void SetModel(MapScene mapScene,MapOperate mapOperate,ShipClick shipClick)
    {
        mMapScene = mapScene;
        mMapOperate = mapOperate;
        mShipClick = shipClick;
        // This is the only place the MapDoor receives this Map, so its transitions depend on
        // SetModel having been called.
        mapDoor.SetModel(this);
    }
    public void SetMapUI(UI_Map uiMap)
    {
        mUiMap = uiMap;
    }

    /// <summary>
    /// The target island comes from GetIslandForIntoMap for the given mode, and the move to it is
    /// immediate.
    /// </summary>
    public void MoveToIsLand(ToMapType toMapType = ToMapType.Normal)
    {
        mMapOperate.MoveToIsLandImmediately(mMapOperate.GetIslandForIntoMap(toMapType));
    }
    public void MoveToIsLand(int islandId)
    {
        mMapOperate.MoveToIsLandImmediately(islandId);
    }

    public bool ShipLevelUpIsInit()
    {
        return mShipClick.ShipLevelUpIsInit();
    }
    public Transform LevelZero { get { return mShipClick.LevelZero; } }

    /// <summary>
    /// An iterator that yields the MapOperate result once; unlike the other coroutines here it
    /// returns an IEnumerable.
    /// </summary>
    public System.Collections.IEnumerable MoveToIsLandSlowly(int index, float speedFactor = 1)
    {
        yield return mMapOperate.MoveToIsLandSlowly(index, speedFactor);
    }

    public IEnumerator SetShipModelLevel(int islandNo, int shipLevel, float seconds)
    {
        // Waits one frame per pass until SetModel has supplied the MapOperate, so this coroutine
        // can be started before the map is set up.
        while (mMapOperate == null)
        {
            yield return 0;
        }
        yield return mMapOperate.SetShipModelLevel(islandNo, shipLevel, seconds);
    }

    public Transform SeaAreaForNewbieGuide
    {
        get
        {
            return mMapScene.SeaAreaForNewbieGuide;
        }
    }

    /// <summary>
    /// Island numbers are 1-based, so destination 3 compares the model's rotation with
    /// islandPosition[2], using Mathf.Approximately to tolerate float error.
    /// </summary>
    public bool NearDestination(int destinationNO)
    {
        return Mathf.Approximately(mMapModel.Rotation, islandPosition[destinationNO - 1]);
    }

    public float[] islandPosition
    {
        get
        {
            return mMapScene.IslandPosition;
        }
    }

    public MapIsland[] Islands
    {
        get
        {
            return mMapScene.Islands;
        }
    }

    public GameObject IsLandRoot
    {
        get
        {
            return mMapScene.IsLandRoot;
        }
    }

    public Transform GetShipPositonByNO(int islandNo)
    {
        return mMapScene.GetShipPositonByNO(islandNo);
    }

    public RoadsRoot RoadSAndSceneSRoot
    {
        get
        {
            return mMapScene.RoadSAndSceneSRoot;
        }
    }

    public GameObject FindNewIslandLockIsland
    {
        get
        {
            return mMapScene.findNewIslandLockIsland;
        }
    }

    public bool IsFindNewIsland
    {
        get
        {
            return mapDoor.isFindNewIsland();
        }
    }

    public Transform MapRoot
    {
        get
        {
            return mMapScene.bigMap;
        }
    }

    public void SetDaDiTuAnimator(bool play)
    {
        mMapScene.SetDaDiTuAnimator(play);
    }

    public bool IsOverViewIsland()
    {
        return mapDoor.isOverViewIsland();
    }

    public float MapLoadAssetBunddleProgress
    {
        get
        {
            return mMapScene.LoadAssetBunddleProgress;
        }
    }

    public Vector3 GetFuPiaoRotationByIslandID(int islandId)
    {
        // Reads from the map held by MapManager.Instance, not from this instance's own mMapScene.
        return MapManager.Instance.map.mapScene.GetFuPiaoRotationByIslandID(islandId);
    }

    /// <summary>
    /// Created in the constructor and never reassigned.
    /// </summary>
    private MapDoor mapDoor;
}
