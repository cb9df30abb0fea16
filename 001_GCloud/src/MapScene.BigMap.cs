/*
 * Builds and drives the big map scene. InitMap loads the map prefab the first time, hands it and
 * its operate and ship-click components to the Map, then loads the island models and scene parts
 * around the island the map opens on. Islands and parts load lazily, once each, tracked in
 * mInitIslands and mParts, so a later call for a new island only adds what has come near and
 * toggles the rest. Release stops the fish-fly loop, removes the shipyard ports, destroys the
 * scene and unloads every map resource one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The whole big map as one scene: islands, scene parts loaded around the current island, buoys,
/// fog and the fish-fly loop. Map, MapDoor and MapModel drive it.
/// </summary>
public partial class MapScene
{
    private const string MapScenePath = "Map/MapScene";
    /// <summary>
    /// Buoy rotation about x: island 1 sits at -5.2 degrees and each later island 9.6154 degrees
    /// further on, so island 3 is at -5.2 + 2 × 9.6154 = 14.0308.
    /// </summary>
    private const float FuPiaoStartEulerAngles = -5.2f;
    private const float FuPiaoPerEulerAngles = 9.6154f;

    [SerializeField]
    private Transform m_BigMap;
    [SerializeField]
    private GameObject m_IsLandRoot;
    [SerializeField]
    private GameObject m_FuBiaoRoot;
    [SerializeField]
    private Transform[] m_FuBiaos;
    [SerializeField]
    private Transform m_SeaAreaForNewbieGuide;
    [SerializeField]
    private RoadsRoot m_RoadsRoot;
    [SerializeField]
    private GameObject m_FindNewIslandLockIsland;
    [SerializeField]
    private Animator m_DaDiTuAnimator;
    [SerializeField]
    private MapSceneEffect m_MapSceneEffect;
    [SerializeField]
    private MapShipyard m_MapShipyard;
    [SerializeField]
    private GameObject m_ShipLevelUpEffectPrefab;

    /// <summary>
    /// Static, so the value outlives the scene object; ToMapIsNormal reads whatever InitMap last
    /// received.
    /// </summary>
    private static ToMapType s_ToMapType = ToMapType.Default;
    private MapIsland[] mIslands;
    private float[] mIslandPosition;
    /// <summary>
    /// Scene parts keyed by scene number. An entry goes in before its prefab loads, so a call that
    /// overlaps the load skips that scene instead of loading it twice.
    /// </summary>
    private readonly Dictionary<int, MapScenePart> mParts = new Dictionary<int, MapScenePart>();
    /// <summary>
    /// Island numbers, counted from 1, whose models have been requested; HashSet.Add returning
    /// false marks a repeat.
    /// </summary>
    private readonly HashSet<int> mInitIslands = new HashSet<int>();
    private bool mIsInitAllParts;
    private Coroutine mFishFlyCoroutine;

    /// <summary>
    /// Loads the map scene once, hands it to the map, then loads the island and parts the map opens on.
    /// </summary>
    public static IEnumerator InitMap(ToMapType toMapType)
    {
        // Set before the first yield, so ToMapIsNormal gives the new type during the load too.
        s_ToMapType = toMapType;
        Map map = MapManager.Instance.map;
        // A scene already built is reused; only the islands and parts near the new island are
        // added to it.
        if (map.mapScene == null)
        {
            GameAssetRequest request = GameAssets.LoadAsync<GameObject>(MapScenePath);
            yield return request;
            GameObject prefab = request.asset as GameObject;
            if (prefab == null)
            {
                Debug.LogError("load " + MapScenePath + " failed!");
                // On failure map.mapScene stays null, so the next InitMap tries the load again.
                yield break;
            }
            GameObject go = Instantiate(prefab);
            go.transform.SetParent(Global.mainScene, false);
            // The true arguments also find components on inactive children. SetModel must run
            // first because map.mapScene is read just below.
            map.SetModel(go.GetComponent<MapScene>(), go.GetComponentInChildren<MapOperate>(true), go.GetComponentInChildren<ShipClick>(true));
            if (map.mapScene.m_MapShipyard != null)
            {
                map.mapScene.m_MapShipyard.BuildingPorts();
            }
        }
        MapScene scene = map.mapScene;
        // The island number counts from 1, as InitIsland4Index expects.
        int islandNo = map.mapOperate.GetIslandForIntoMap(toMapType);
        yield return scene.InitIsland4Index(islandNo);
        yield return scene.InitMapSceneParts4Index(islandNo);
        // Set only after the first island and parts have loaded; Release clears it again.
        scene.mIsInitAllParts = true;
    }

    public IEnumerator Release()
    {
        mIsInitAllParts = false;
        if (mFishFlyCoroutine != null)
        {
            StopCoroutine(mFishFlyCoroutine);
            mFishFlyCoroutine = null;
        }
        if (m_MapShipyard != null)
        {
            m_MapShipyard.DestroyPorts();
        }
        Destroy(gameObject);
        // Destroy takes effect at the end of the frame, so waiting one frame lets the instantiated
        // islands and parts go before their resources are unloaded.
        yield return null;
        CSharpSingleton<MapResourceManager>.Instance.UnloadAll();
    }

    public bool IsInitAllParts { get { return mIsInitAllParts; } }
    public Transform bigMap { get { return m_BigMap; } }
    public GameObject IsLandRoot { get { return m_IsLandRoot; } }
    public GameObject FuBiaoRoot { get { return m_FuBiaoRoot; } }
    public Transform SeaAreaForNewbieGuide { get { return m_SeaAreaForNewbieGuide; } }
    public RoadsRoot RoadSAndSceneSRoot { get { return m_RoadsRoot; } }
    public GameObject findNewIslandLockIsland { get { return m_FindNewIslandLockIsland; } }
    public float LoadAssetBunddleProgress { get { return CSharpSingleton<MapResourceManager>.Instance.GetLoadAssetBundleProgress(); } }

    /// <summary>
    /// The islands under IsLandRoot in hierarchy order, island 1 first.
    /// </summary>
    public MapIsland[] Islands
    {
        get
        {
            if (mIslands == null)
            {
                // Inactive islands are included, since ChangeIslandStatus deactivates the far
                // ones. The array is cached once, so it keeps the islands present at the first
                // read.
                mIslands = m_IsLandRoot.GetComponentsInChildren<MapIsland>(true);
            }
            return mIslands;
        }
    }

    /// <summary>
    /// The map rotation that centres each island; element 0 is island 1.
    /// </summary>
    public float[] IslandPosition
    {
        get
        {
            if (mIslandPosition == null)
            {
                // Sized to Islands, with element i asked of the map model for index i.
                mIslandPosition = new float[Islands.Length];
                for (int i = 0; i < mIslandPosition.Length; i++)
                {
                    mIslandPosition[i] = MapManager.Instance.mapModel.GetRotation4IslandNO(i);
                }
            }
            return mIslandPosition;
        }
    }

    public Transform GetShipPositonByNO(int islandNo)
    {
        // Numbers outside 1 to Islands.Length, including 0, give null, which FishFlyLoop uses to
        // skip a fish flight.
        if (islandNo < 1 || islandNo > Islands.Length)
        {
            return null;
        }
        return Islands[islandNo - 1].ShipPosition;
    }

    public bool ToMapIsNormal()
    {
        return s_ToMapType == ToMapType.Normal;
    }

    public void SetDaDiTuAnimator(bool play)
    {
        if (m_DaDiTuAnimator != null)
        {
            // Disabling the Animator freezes it; Rebind on enabling resets it to its default state
            // so it plays from the start.
            m_DaDiTuAnimator.enabled = play;
            if (play)
            {
                m_DaDiTuAnimator.Rebind();
            }
        }
    }

    public Vector3 GetFuPiaoRotationByIslandID(int islandId)
    {
        return new Vector3(FuPiaoStartEulerAngles + (islandId - 1) * FuPiaoPerEulerAngles, 0, 0);
    }

    /// <summary>
    /// Puts buoy k beside island islandNum + k.
    /// </summary>
    public void SetFuBiaosPosition(int islandNum)
    {
        if (m_FuBiaos == null)
        {
            return;
        }
        for (int k = 0; k < m_FuBiaos.Length; k++)
        {
            m_FuBiaos[k].localEulerAngles = GetFuPiaoRotationByIslandID(islandNum + k);
        }
    }

    public void CalculateDistanceOfFog(float rotation)
    {
        if (m_MapSceneEffect != null)
        {
            m_MapSceneEffect.CalculateDistance(rotation);
        }
    }

    // Islands from one behind to two ahead of the current one are shown, so the three ports find theirs.
    private static bool NearIsland(int islandNo, int currentIslandNo)
    {
        // With currentIslandNo 5, islands 4 to 7 count as near.
        return islandNo >= currentIslandNo - 1 && islandNo <= currentIslandNo + 2;
    }

    /// <summary>
    /// islandIndex counts from 0.
    /// </summary>
    public void ChangeIslandStatus(int islandIndex)
    {
        for (int i = 0; i < Islands.Length; i++)
        {
            // Both sides use indices here, so index 0 shows indices 0 to 2, because no index -1
            // exists.
            Islands[i].gameObject.SetActive(NearIsland(i, islandIndex));
        }
    }

    /// <summary>
    /// Loads the island models near island islandNum (from 1) into their roots.
    /// </summary>
    public IEnumerator InitIsland4Index(int islandNum)
    {
        // For islandNum 1 the range is 1 to 3; near the last island it is clamped to
        // Islands.Length, so only existing islands are visited.
        for (int no = Mathf.Max(1, islandNum - 1); no <= Mathf.Min(Islands.Length, islandNum + 2); no++)
        {
            // A number is marked before its load finishes, so an overlapping call skips it; a load
            // that gave no prefab stays marked too.
            if (!mInitIslands.Add(no))
            {
                continue;
            }
            yield return CSharpSingleton<MapResourceManager>.Instance.LoadIslandById(no);
            GameObject prefab = CSharpSingleton<MapResourceManager>.Instance.GetIslandById(no);
            MapIsland island = Islands[no - 1];
            if (prefab != null)
            {
                // Placed under the island's Root when it has one, else under the island itself.
                // The false argument keeps the prefab's local pose.
                Instantiate(prefab, island.Root != null ? island.Root : island.transform, false);
            }
            if (m_MapShipyard != null)
            {
                // Island data is set only when a shipyard exists, whether or not a model prefab
                // was found.
                island.SetData(m_MapShipyard, no, true);
            }
        }
    }

    /// <summary>
    /// Loads the scene parts beside the scene of island islandNum and hides the others.
    /// </summary>
    public IEnumerator InitMapSceneParts4Index(int islandNum)
    {
        int sceneNo = MapModel.GetSceneNumFromIslandNum(islandNum);
        // Scenes beyond the one holding the player's furthest island are never loaded.
        int maxSceneNo = MapModel.GetSceneNumFromIslandNum(Global.userData.maxIslandId);
        foreach (MapScenePart part in mParts.Values)
        {
            // Only parts loaded on earlier calls are toggled here: those within one scene of the
            // current scene show, the rest hide.
            part.SetActive(Mathf.Abs(part.SceneNO - sceneNo) <= 1);
        }
        // Scene 3 with a highest scene of 5 loads scenes 2, 3 and 4; with a highest scene of 3 it
        // loads only 2 and 3.
        for (int no = Mathf.Max(1, sceneNo - 1); no <= Mathf.Min(maxSceneNo, sceneNo + 1); no++)
        {
            if (mParts.ContainsKey(no))
            {
                continue;
            }
            MapScenePart part = new MapScenePart();
            part.SceneNO = no;
            mParts[no] = part;
            yield return CSharpSingleton<MapResourceManager>.Instance.LoadSceneById(no);
            GameObject prefab = CSharpSingleton<MapResourceManager>.Instance.GetSceneById(no);
            if (prefab != null)
            {
                part.Scene = Instantiate(prefab, m_BigMap, false);
            }
            // Set once the load is done, even when no prefab came back and part.Scene stays unset.
            part.HasInit = true;
        }
    }

    public IEnumerator ShipLevelUpEffect(Transform target)
    {
        if (m_ShipLevelUpEffectPrefab == null)
        {
            yield break;
        }
        // Parented to the target, so it follows the target and goes if the target is destroyed
        // first.
        GameObject effect = Instantiate(m_ShipLevelUpEffectPrefab, target, false);
        yield return new WaitForSeconds(2f);
        Destroy(effect);
    }

    public void StartOrRestartFishFlyLogic()
    {
        if (mFishFlyCoroutine != null)
        {
            // The old loop stops first, so one loop runs at most.
            StopCoroutine(mFishFlyCoroutine);
        }
        mFishFlyCoroutine = StartCoroutine(FishFlyLoop());
    }

    // Every 2.5 seconds fish fly from the current island's ship while it has one above level 0.
    private IEnumerator FishFlyLoop()
    {
        while (true)
        {
            // The wait comes first, so the first fish flies 2.5 seconds after the start.
            yield return new WaitForSeconds(2.5f);
            MapModel model = MapManager.Instance.mapModel;
            int islandNo = model.CurrentIslandNum;
            Transform ship = GetShipPositonByNO(islandNo);
            // The ship check has already ruled out numbers outside 1 to Islands.Length, so
            // islandNo - 1 is at least 0 when IslandInfos is indexed.
            if (ship != null && model.IslandInfos != null && model.IslandInfos[islandNo - 1].CurrentlLevel > 0)
            {
                EventCenter.Invoke("MapFishFly", ship);
            }
        }
    }
}
