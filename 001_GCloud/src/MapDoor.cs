/*
 * Runs the transitions between the island view and the big map as coroutines that the caller must
 * drive. `currentMapControlStatus` acts as a small state machine, so a transition already under
 * way refuses a second start, and `Global.locked` is held while `ToMap` and `ToMapByOverView` move
 * the camera. The camera status, far clip plane and `MapManager` singletons are shared with other
 * code. `SetModel` must supply the `Map` first, because most paths read `mMap.mapScene`.
 */
using System;
using UnityEngine;
using System.Collections;

public class MapDoor
{
	/// <summary>
	/// Set by `SetModel` and nulled by `Release`; the transition coroutines dereference it without
	/// a null check.
	/// </summary>
	private Map mMap;
	/// <summary>
	/// Read by `isFindNewIsland` and `isOverViewIsland`; `BackMain` resets it to `Default`.
	/// </summary>
	private ToMapType mToMapType;
	/// <summary>
	/// `ToMap` moves from `ToMap` to `Map`, and `ToMain` moves from `ToIsland` to `Island`.
	/// `BackMain` sets it to `none`.
	/// </summary>
	private MapControlStatus currentMapControlStatus;
	/// <summary>
	/// Because of short-circuiting, `uiMap.ToMap()` is only called when the status is not already
	/// `ToMap`, and its false result aborts the whole entry.
	/// </summary>
	public IEnumerator ToMap(ToMapType toMapType = ToMapType.Normal)
	{
	    if (currentMapControlStatus != MapControlStatus.ToMap &&
	        MapManager.Instance.uiMap.ToMap())
	    {
	        mToMapType = toMapType;
	        currentMapControlStatus = MapControlStatus.ToMap;
	        Global.locked = true;
	        EventCenter.Invoke("UIMainToggle", false);
	        yield return IslandToSky ();
            // The fish-count request runs on its own coroutine; the loop below waits for the
            // shared `requesting` flag to clear.
            CoroutineProxy.Start(MapModel.GetFishCount());
	        while (MapManager.Instance.mapModel.requesting)
	        {
	            yield return 0;
	        }

	        // Map data is refetched when `IslandInfos` is missing or its first island reports
	        // level -1. A failed fetch returns the camera, resets the status to `none` and unlocks
	        // input.
	        if (MapManager.Instance.mapModel.IslandInfos == null ||
	            MapManager.Instance.mapModel.IslandInfos[0].CurrentlLevel == -1)
	        {
	            yield return CoroutineProxy.Start(MapManager.Instance.RequestMapData());
	            if (!MapManager.Instance.mapModel.requestSuccess)
	            {
	                Debug.LogError("进入大地图失败，重新请求。");
	                yield return InitMapFaile();
	                Global.locked = false;
	                yield break;
	            }
	        }

	        EventCenter.Invoke ("UIMainToggle", false);

	        EventCenter.Invoke ("MapEnter");
	        yield return new WaitForSeconds(0.3f);
	        // Scene initialisation reports failure through the same `requestSuccess` flag, so it
	        // is checked again here.
	        yield return MapScene.InitMap (toMapType);
	        if (!MapManager.Instance.mapModel.requestSuccess)
	        {
	            yield return InitMapFaile();
	            Global.locked = false;
	            yield break;
	        }

	        // The near clip value is used while on the map; `ToMain` restores the far one.
	        SetCameraFarClipPlane(false);
	        while (!mMap.mapScene.IsInitAllParts)
	        {
	            yield return null;
	        }

	        MapManager.Instance.uiMap.gameObject.SetActive(true);
	        yield return Global.camera.Play (CameraStatus.Map, 0f);
	        EventCenter.Invoke("MapShowFog", true);
	        Global.locked = false;
	        currentMapControlStatus = MapControlStatus.Map;

	        while (MapManager.Instance.mapModel == null)
	        {
	            yield return null;
	        }

	        // Movement is enabled only after the model exists and the camera has settled.
	        MapManager.Instance.mapModel.canMove = true;
	    }
	}

    /// <summary>
    /// Refused during either transition or while the ship guide is running. `BackMain` sets the
    /// status to `none`, and it is then overwritten with `Island`.
    /// </summary>
    public IEnumerator ToMain(bool toBuildIsland = false)
	{
	    if (currentMapControlStatus != MapControlStatus.ToIsland &&
	        currentMapControlStatus != MapControlStatus.ToMap && !MapShipGuide.isGuiding)
	    {
	        currentMapControlStatus = MapControlStatus.ToIsland;
	        if (MapManager.Instance.uiMap != null)
	        {
	            MapManager.Instance.uiMap.HideUI();
	        }

	        // The level-up object is destroyed only when a ship click is present on the map.
	        GameObject ShipLevelOM = GameObject.Find("ShipLevelUp(Clone)");
	        if (mMap.shipClick != null && ShipLevelOM != null)
	        {
	            UnityEngine.Object.Destroy(ShipLevelOM);
	        }

	        if (MapManager.Instance.mapshipguide!=null&&MapManager.Instance.mapshipguide.CanGuide)
	        {
	            MapManager.Instance.mapshipguide.CurrentMapShipGuideStatus = MapShipGuideStatus.Hide;
	        }

	        yield return Global.camera.Play (CameraStatus.Sky, 0f);
	        yield return mMap.mapScene.Release ();
	        SetCameraFarClipPlane(true);
	        yield return  BackMain(toBuildIsland);
	        if (MapManager.Instance.uiMap != null)
	            MapManager.Instance.uiMap.Release();
	        currentMapControlStatus = MapControlStatus.Island;
	        if (MapManager.Instance.mapModel != null)
	        {
	            // Clears the rotation and sets the selected island to -1, matching
	            // `ReleaseMapScene`.
	            MapManager.Instance.mapModel.Rotation = 0;
	            MapManager.Instance.mapModel.CurrentIslandNum = -1;
	        }
	    }

	}
	
	/// <summary>
	/// Unlike `ToMap`, no data is requested. Fixed waits of 0.3 s and 5.5 s frame the camera move,
	/// then `mMap.ToMain()` runs with the status already `Map`.
	/// </summary>
	public IEnumerator ToMapByOverView (ToMapType toMapType = ToMapType.Overview)
	{
		if (currentMapControlStatus != MapControlStatus.ToMap)
	    {
	        currentMapControlStatus = MapControlStatus.ToMap;
	        mToMapType = toMapType;
	        Global.locked = true;
	        EventCenter.Invoke("UIMainToggle", false);
	        yield return IslandToSky();
	        yield return new WaitForSeconds(0.3f);
	        while (!mMap.mapScene.IsInitAllParts)
	        {
	            yield return null;
	        }

	        SetCameraFarClipPlane(false);
	        EventCenter.Invoke("LoadingPageShowFinish");
	        MapManager.Instance.map.SetDaDiTuAnimator(true);

	        yield return Global.camera.Play(CameraStatus.Map, 0f);
	        yield return new WaitForSeconds(5.5f);
	        currentMapControlStatus = MapControlStatus.Map;
	        yield return mMap.ToMain();
	        Global.locked = false;
	    }
	}
	
	/// <summary>
	/// Takes no input lock and makes no camera move. The modulo picks 0 or 1 for a non-negative
	/// island id, so an id of 7 gives 1.
	/// </summary>
	public IEnumerator ToMapByFindNewIsland (ToMapType toMapType = ToMapType.FindNewIsland)
	{
		if (currentMapControlStatus != MapControlStatus.ToMap)
	    {
	        currentMapControlStatus = MapControlStatus.ToMap;
	        mToMapType = toMapType;
	        while (!mMap.mapScene.IsInitAllParts)
	        {
	            yield return null;
	        }

	        SetCameraFarClipPlane(false);

	        EventCenter.Invoke("MapShowFog", true);

	        yield return  mMap.RoadSAndSceneSRoot.GetFuPiao(
	            MapModel.IslandIdBeforeFindNewIsland % 2,
	            mMap.mapScene.FuBiaoRoot.transform);
	        yield return FindNewIsland();
	        currentMapControlStatus = MapControlStatus.Map;
	        yield return new WaitForSeconds(1f);

	        while (MapManager.Instance.mapModel == null)
	        {
	            yield return null;
	        }

	        MapManager.Instance.mapModel.canMove = true;
	        SetCameraFarClipPlane(true);
	    }
	}
	
	public IEnumerator InitMapScene(ToMapType toMapType)
	{
	    yield return MapScene.InitMap (toMapType);
	}
	
	public IEnumerator ReleaseMapScene()
	{
	    yield return mMap.mapScene.Release ();
	    if (MapManager.Instance.mapModel != null)
	    {
	        MapManager.Instance.mapModel.Rotation = 0;
	        MapManager.Instance.mapModel.CurrentIslandNum = -1;
	    }
	}
	
	IEnumerator FindNewIsland ()
	{
	    yield return mMap.mapOperate.FindNewIslandBuildRoad ();
	}
	
	IEnumerator InitMapFaile ()
	{
	    Debug.LogError ("大地图数据初始化失败");
	    yield return GoBackForRequestFail ();
	}
	
	IEnumerator GoBackForRequestFail ()
	{
	    yield return BackMain ();
	    MapManager.Instance.uiMap.Release ();
	}
	
	/// <summary>
	/// The camera goes to `Island` when `toBuildIsland` is set, and to its saved `backStatus`
	/// otherwise. The main UI is shown again only if no island search is running and `guide` is 0.
	/// </summary>
	IEnumerator BackMain (bool toBuildIsland = false)
	{
	    if (toBuildIsland)
	    {
	        yield return Global.camera.Play(CameraStatus.Island, 0f);
	    }
	    else
	    {
	        yield return Global.camera.Play(Global.camera.backStatus, 0f);
	    }

	    if (!Global.isFindingNewIsland && Global.userData.guide == 0)
            EventCenter.Invoke("UIMainToggle", true);
	    mToMapType = ToMapType.Default;
	    currentMapControlStatus = MapControlStatus.none;
	}
	
	/// <summary>
	/// Waits until the camera finishes any `ToPlay` or `ToIsland` move before starting the `Sky`
	/// move, which uses the default duration.
	/// </summary>
	IEnumerator IslandToSky()
	{
	    while (Global.camera.status == CameraStatus.ToPlay || Global.camera.status == CameraStatus.ToIsland)
	    {
	        yield return 0;
	    }

	    yield return Global.camera.Play(CameraStatus.Sky);
	}

	/// <summary>
	/// `true` gives 1000, and `false` gives 4.45.
	/// </summary>
	void SetCameraFarClipPlane(bool far)
	{
	    Global.camera.cameraComponent.farClipPlane = far ? 1000f : 4.45f;
	}
	
	public void SetModel (Map map)
	{
		mMap = map;
	}
	
	public void Release ()
	{
		mMap = null;
	}
	
	/// <summary>
	/// Also true for `Normal`, so a plain `ToMap` entry counts here.
	/// </summary>
	public bool isFindNewIsland ()
	{
		if (mToMapType == ToMapType.FindNewIsland || mToMapType == ToMapType.Normal)
			return true;
		return false;
	}

    public bool isOverViewIsland()
	{
	    if (mToMapType == ToMapType.Overview)
	        return true;
	    return false;
	}
}
