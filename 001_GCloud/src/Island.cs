using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// An island in the scene (own, friend's, attacked or raided), built from its island bundle after
/// data. The bundle holds the island model "Island" and one model per building slot and level,
/// "Building{slot}_{level}". The model marks slot i with child "Building{i}", which holds the
/// points "Bomb" (where shells hit) and "Damage" (where the repair button sits); "Treasure" marks
/// the chest.
/// </summary>
public class Island : MonoBehaviour
{
    /// <summary>
    /// Whether an uncached packed bundle may decompress while the view is still moving; otherwise
    /// it waits until the view is ready.
    /// </summary>
    public static readonly bool DecompressBeforeReady = true;

    private const float SinkDepth = 3f;
    private const float MoveDuration = 0.5f;

    // Island models by island id, read for the config points.
    private static Dictionary<int, GameObject> prefabs = new Dictionary<int, GameObject>();

    public IslandData data;
    public Shield shield;
    // Splash played when the island rises or sinks.
    [SerializeField]
    private GameObject hideEffect;

    private Transform mContent;
    private GameObject model;
    private GameObject[] buildings = new GameObject[IslandData.buildingCount];
    private GameObject[] damages = new GameObject[IslandData.buildingCount];

    /// <summary>
    /// Rising and sinking show the splash only while this is on, that is while the island's own
    /// view is in use.
    /// </summary>
    public bool hideEffectActive { get; set; }

    /// <summary>
    /// Holds the model and the shield, so they rise and sink together. Made on first use, since
    /// other components' Awake may hide the island before this one's.
    /// </summary>
    private Transform content
    {
        get
        {
            if (mContent == null)
            {
                mContent = new GameObject("Content").transform;
                mContent.SetParent(transform, false);
                if (hideEffect != null)
                    hideEffect.SetActive(false);
                if (shield == null)
                    shield = Instantiate(Global.assets.ShiledPrefab).GetComponent<Shield>();
                shield.transform.SetParent(mContent, false);
                shield.gameObject.SetActive(false);
            }
            return mContent;
        }
    }

    #region Bundles

    public static bool IsPackedAssetBundle(string assetBundleName)
    {
        return Config.PackedAssetBundles != null && Array.IndexOf(Config.PackedAssetBundles, assetBundleName) >= 0;
    }

    private static string GetBundleName(int islandId)
    {
        return AssetBundleManager.GetIslandAsset(islandId).islandAssetBundle;
    }

    public static bool IsIslandLoaded(int islandId)
    {
        return AssetBundleManager.GetLoaded(GetBundleName(islandId)) != null;
    }

    /// <summary>
    /// A packed bundle not yet in the cache is decompressed from the package when loaded.
    /// </summary>
    public static bool IsNeedDecompress(int islandId)
    {
        string bundle = GetBundleName(islandId);
        return IsPackedAssetBundle(bundle) && !AssetBundleManager.IsCached(bundle);
    }

    /// <summary>
    /// Only a bundle that must first be downloaded takes long enough to show a loading bar.
    /// </summary>
    public static bool ShouldShowLoading(int islandId)
    {
        return AssetBundleManager.NeedDownload(GetBundleName(islandId));
    }

    private static GameObject GetIslandPrefab(int islandId)
    {
        GameObject prefab;
        if (!prefabs.TryGetValue(islandId, out prefab) || prefab == null)
        {
            prefab = AssetBundleManager.GetLoaded(GetBundleName(islandId)).LoadAsset<GameObject>("Island");
            prefabs[islandId] = prefab;
        }
        return prefab;
    }

    #endregion

    #region Config points, in island space

    private static Vector3 GetPoint(int islandId, string path)
    {
        Transform root = GetIslandPrefab(islandId).transform;
        return root.InverseTransformPoint(root.Find(path).position);
    }

    public static Vector3 GetBuildConfig(int islandId, int index)
    {
        return GetPoint(islandId, "Building" + index);
    }

    public static Vector3 GetBombConfig(int islandId, int index)
    {
        return GetPoint(islandId, "Building" + index + "/Bomb");
    }

    public static Vector3 GetDamageConfig(int islandId, int index)
    {
        return GetPoint(islandId, "Building" + index + "/Damage");
    }

    public static Vector3 GetTreasureConfig(int islandId)
    {
        return GetPoint(islandId, "Treasure");
    }

    #endregion

    #region Building

    /// <summary>
    /// Builds the island of data.islandId with all its buildings; the bundle must be loaded.
    /// </summary>
    public IEnumerator CreatIsland()
    {
        DestroyIsland();
        model = Instantiate(GetIslandPrefab(data.islandId));
        model.name = "Island";
        model.transform.SetParent(content, false);
        for (int i = 0; i < IslandData.buildingCount; i++)
        {
            yield return CreatBuilding(i, true);
        }
    }

    public void DestroyIsland()
    {
        for (int i = 0; i < buildings.Length; i++)
        {
            RemoveBuilding(i, true);
        }
        if (model != null)
        {
            Destroy(model);
            model = null;
        }
    }

    /// <summary>
    /// The building in the slot, or null when the slot is empty.
    /// </summary>
    public GameObject GetBuilding(int index)
    {
        return buildings[index];
    }

    /// <summary>
    /// Builds the slot as data gives it. With destroyOld false the old building is left to the
    /// caller, which can still animate it away.
    /// </summary>
    public IEnumerator CreatBuilding(int index, bool destroyOld)
    {
        RemoveBuilding(index, destroyOld);
        int level = data.buildings[index];
        if (level <= 0 || model == null)
            yield break;

        Transform anchor = model.transform.Find("Building" + index);
        GameObject building;
        int status = data.GetBuildingStatus(index);
        if (status == (int)BuildingStatus.Destroy)
        {
            building = Instantiate(Global.assets.BuildingDestoryPrefab);
        }
        else
        {
            var request = AssetBundleManager.GetLoaded(GetBundleName(data.islandId)).LoadAssetAsync<GameObject>(BuildingName(index));
            yield return request;
            // The island may have been rebuilt or destroyed while the model loaded.
            if (model == null || anchor == null)
                yield break;
            building = Instantiate(request.asset as GameObject);
            if (status == (int)BuildingStatus.Damage)
            {
                damages[index] = Global.assets.BuildingDamagePool.Retrive();
                damages[index].transform.SetParent(anchor, false);
                damages[index].transform.localPosition = anchor.Find("Damage").localPosition;
            }
        }
        building.name = BuildingName(index);
        building.transform.SetParent(anchor, false);
        buildings[index] = building;
    }

    private void RemoveBuilding(int index, bool destroy)
    {
        if (damages[index] != null)
        {
            Global.assets.BuildingDamagePool.Recycle(damages[index]);
            damages[index] = null;
        }
        if (destroy && buildings[index] != null)
        {
            Destroy(buildings[index]);
        }
        buildings[index] = null;
    }

    /// <summary>
    /// Rebuilds only the slots whose level or state differ from what is shown, after data changed.
    /// </summary>
    public IEnumerator UpdateBuildings()
    {
        if (model == null)
            yield break;
        for (int i = 0; i < IslandData.buildingCount; i++)
        {
            string shown = buildings[i] != null ? buildings[i].name : string.Empty;
            string wanted = data.buildings[i] > 0 ? BuildingName(i) : string.Empty;
            bool broken = data.GetBuildingStatus(i) == (int)BuildingStatus.Damage;
            if (shown != wanted || (damages[i] != null) != broken)
            {
                yield return CreatBuilding(i, true);
            }
        }
    }

    // Buildings are named after their model, so UpdateBuildings can tell what is shown.
    private string BuildingName(int index)
    {
        return data.GetBuildingStatus(index) == (int)BuildingStatus.Destroy ? "Ruin" : string.Format("Building{0}_{1}", index, data.buildings[index]);
    }

    #endregion

    #region Show and hide

    /// <summary>
    /// Rises from the sea in 0.5 s, or appears at once when immediately is set.
    /// </summary>
    public IEnumerator Show(bool immediately = false)
    {
        content.DOKill();
        content.gameObject.SetActive(true);
        if (immediately)
        {
            content.localPosition = Vector3.zero;
            yield break;
        }
        PlayHideEffect();
        content.localPosition = Vector3.down * SinkDepth;
        yield return content.DOLocalMove(Vector3.zero, MoveDuration).SetEase(Ease.OutBack).WaitForCompletion();
    }

    /// <summary>
    /// Sinks into the sea in 0.5 s, or vanishes at once when immediately is set.
    /// </summary>
    public IEnumerator Hide(bool immediately = false)
    {
        content.DOKill();
        if (!immediately && content.gameObject.activeSelf)
        {
            PlayHideEffect();
            yield return content.DOLocalMove(Vector3.down * SinkDepth, MoveDuration).SetEase(Ease.InBack).WaitForCompletion();
        }
        content.gameObject.SetActive(false);
        content.localPosition = Vector3.zero;
    }

    private void PlayHideEffect()
    {
        if (hideEffectActive && hideEffect != null)
        {
            hideEffect.SetActive(false);
            hideEffect.SetActive(true);
        }
    }

    #endregion
}
