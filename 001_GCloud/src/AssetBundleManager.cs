/*
 * Reads a remote asset bundle config once, and optionally a module config, to build ordered lists
 * of island and scene records. It registers download URLs for non-packed bundles with a loader
 * that is created on first use and kept across scene loads. The getters then answer by 1-based
 * island or scene id, and return blank records until parsing succeeds. IslandAssetsLoader starts
 * async loads for one island's bundles plus the module bundles it unlocks, and reports weighted
 * progress each time it is stepped. UnloadIslandAssets releases every bundle and resets the state,
 * so ParseIslandAssets can run again.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AssetBundleManager
{
    /// <summary>
    /// Entry i holds island id i + 1. ParseIslandAssets fills it and UnloadIslandAssets clears it;
    /// sceneAssets follows the same rule.
    /// </summary>
    static List<IslandAsset> islandAssets = new List<IslandAsset>();
    static List<SceneAsset> sceneAssets = new List<SceneAsset>();
    private static AssetBundleLoader mLoader;
    private static bool mIsInitialized = false;

    /// <summary>
    /// Module config whose keys are module names and whose values are bundle file names. It is null
    /// until ParseModuleConfig gets data, and again after UnloadIslandAssets.
    /// </summary>
    private static JsonData modules;

    //从热修复组件中取最大岛屿数，有岛屿表就从岛屿表，没有岛屿表就取上次热更保存的最大岛屿数
    static int GetConfigMaxisLandid(JsonData data)
    {
        // Without config data, the maximum saved by the last hot update is kept.
        if (data == null)
        {
            return Global.userData.maxIslandId;
        }

        JsonData islandData = JsonUtils.GetJson(data, "island");
        return islandData != null ? islandData.Count : Global.userData.maxIslandId;
    }

    public static IEnumerator ParseIslandAssets(string configFileName, string moduleFileName)
    {
        // Success sets the flag only at the very end, so an early exit leaves it false and the
        // next call fetches everything again.
        if (mIsInitialized)
            yield break;

        if (Config.IsRemoteModuleEnable())
        {
            yield return ParseModuleConfig(moduleFileName);
            // With remote modules enabled, a missing module config aborts before the main config
            // is even requested.
            if (modules == null)
            {
                Debug.LogError("Load [ActionBundlesConfig.json] failed.");
                yield break;
            }
        }

        // The URL is base + bundle path + "/" + platform folder + "/" + file name, the same layout
        // SetURL uses.
        string url = Global.AssetBundleBaseUrl + Config.AssetBundlePath + "/" + Utils.GetPlatformFolder() + "/" + configFileName;
        CacheFile cacheFile = new CacheFile();
        yield return cacheFile.Request(Config.AssetBundlesConfig, configFileName, url);

        JsonData data = cacheFile.Data;
        if (data == null)
            yield break;

        //该日志用于标记热更
        Debug.Log("[AssetBundle]: 当前为远程模式,Global.AssetBaseUrl: " + Global.AssetBundleBaseUrl);

        int maxIslandId = GetConfigMaxisLandid(cacheFile.Data);
        //maxIslandId小于上次热更保存的值上次保存的改为岛屿表的值
        if(maxIslandId < Global.userData.maxIslandId) {
            Global.userData.maxIslandId = maxIslandId; 
        }

        //解析独立更新资源，那么将其从内置资源数组中移除
        string updateAssetsStr = JsonUtils.GetString(JsonUtils.GetJson(data, "update"), Global.version, string.Empty);
        if (!string.IsNullOrEmpty(updateAssetsStr))
        {
            string[] updateAssets = updateAssetsStr.Split(',');
            if (updateAssets != null && updateAssets.Length > 0)
            {
                for (int i = 0; i < updateAssets.Length; ++i)
                {
                    // Each file name becomes a bundle name, so " island_3-9f8e " becomes
                    // "island_3".
                    updateAssets[i] = GetBundleNameByFileName(updateAssets[i].Trim());
                }

                List<string> packedAssetBundles = new List<string>();
                string[] originalPackedAssetBundles = Config.PackedAssetBundles;
                // Listed bundles are dropped from the packed list, so NeedDownload and SetURL
                // treat them as downloadable.
                for (int i = 0; i < originalPackedAssetBundles.Length; ++i)
                {
                    string assetBundle = originalPackedAssetBundles[i];
                    if (Array.IndexOf(updateAssets, assetBundle) < 0)
                    {
                        packedAssetBundles.Add(assetBundle);
                    }
                }

                Config.PackedAssetBundles = packedAssetBundles.ToArray();
            }
        }

        JsonData islandData = JsonUtils.GetJson(data, "island");
        int nislandCount = islandData != null ? islandData.Count : 0;
        // Runs for the larger of the table size and the saved maximum, but only when the table has
        // entries; any index past the table reuses the last entry.
        for (int i = 0; nislandCount > 0 && (i < nislandCount || i < Global.userData.maxIslandId); ++i)
        {
            // The loop runs only while the table has at least one entry, so nislandCount - 1 is
            // never -1.
            JsonData islandJson = islandData[i >= nislandCount ? nislandCount - 1 : i];
            IslandAsset islandAsset = new IslandAsset();
            // SetURL is handed to the record as its callback for pairs of bundle name and file
            // name.
            islandAsset.Parse(islandJson, SetURL);
            islandAssets.Add(islandAsset);
        }

        JsonData sceneData = JsonUtils.GetJson(data, "scene");
        nislandCount = sceneData.Count;
        for (int i = 0; i < nislandCount; ++i)
        {
            JsonData sceneJson = sceneData[i];
            SceneAsset islandAsset = new SceneAsset();
            // Scene ids are 1-based, so the first entry in the table is scene 1.
            islandAsset.Parse(sceneJson, i + 1, SetURL);
            sceneAssets.Add(islandAsset);
        }

        JsonData handbookData = JsonUtils.GetJson(data, "handbook");
        // Passed on as found, including null when the config has no "handbook" section.
        HandbookMgr.Instance.SetConfig(handbookData);

        mIsInitialized = true;
    }

    static IEnumerator ParseModuleConfig(string moduleFileName)
    {
        string url = Global.AssetBundleBaseUrl + Config.AssetBundlePath + "/" + Utils.GetPlatformFolder() + "/" + moduleFileName;
        CacheFile cacheFile = new CacheFile();

        yield return cacheFile.Request(Config.AssetBundlesConfig, moduleFileName, url);

        // May be null; ParseIslandAssets checks for that and stops.
        modules = cacheFile.Data;
    }

    public static IslandAsset GetIslandAsset(int islandId)
    {
        // Before parsing, a fresh blank record is returned and is not stored.
        if (islandAssets.Count == 0) return new IslandAsset();
        // Out-of-range ids snap to the nearest end. With 10 islands, id 0 gives island 1 and id 15
        // gives island 10.
        islandId = Mathf.Clamp(islandId, 1, islandAssets.Count);
        return islandAssets[islandId - 1];
    }

    public static SceneAsset GetSceneAsset(int sceneId)
    {
        if (sceneAssets.Count == 0) return new SceneAsset();
        sceneId = Mathf.Clamp(sceneId, 1, sceneAssets.Count);
        return sceneAssets[sceneId - 1];
    }

    public static bool HasSceneId(int sceneId)
    {
        // Unlike GetSceneAsset, this does no clamping, so it also tells whether GetSceneAsset
        // would have to snap the id.
        return (sceneId >= 1 && sceneId <= sceneAssets.Count);
    }

    public static int GetMaxSceneId()
    {
        return sceneAssets.Count;
    }

    public static int GetMaxIslandNumInScene(int sceneId)
    {
        // Scans from the first island and stops at the first one whose scene index exceeds
        // sceneId, so islands must be ordered by scene. With scene indices [1,1,2,2,3] and sceneId
        // 2, it stops at index 4 and returns 4. An empty list returns 1.
        int maxIslandId = 1;
        for (int i = 0; i < islandAssets.Count; ++i)
        {
            if (islandAssets[i].sceneIndex > sceneId)
            {
                break;
            }

            maxIslandId = i + 1;
        }

        return maxIslandId;
    }

    public static int GetMinIslandNumInScene(int sceneId)
    {
        // Mirror of GetMaxIslandNumInScene that scans backward. With [1,1,2,2,3] and sceneId 2, it
        // breaks at index 1 and returns 3.
        int minIslandId = 1;
        for (int i = islandAssets.Count - 1; i >= 0; --i)
        {
            if (islandAssets[i].sceneIndex < sceneId)
            {
                break;
            }

            minIslandId = i + 1;
        }

        return minIslandId;
    }

    /// <summary>
    /// Collects a module bundle only if the module opens at or before this island, has a file name,
    /// is listed in RemoteModuleNames and is not yet cached. A value "fish-1a2b" is checked as
    /// "fish" and returned as "assets/fish".
    /// </summary>
    public static List<string> GetNeedDownloadBundles(int islandId)
    {
        List<string> lstDownloadAssets = new List<string>();

        if (modules != null && Config.IsRemoteModuleEnable())
        { 
            foreach (var item in modules.Keys)
            {
                if (ActivityModule.instance.GetActivityOpenIslandId(item) > islandId)
                    continue;

                string val = JsonUtils.GetString(modules, item, string.Empty);
                if (string.IsNullOrEmpty(val))
                    continue;

                string bundleName = GetBundleNameByFileName(val);
                // RemoteModuleNames is matched against the name without the "assets/" prefix,
                // which is added only afterwards.
                if (Array.IndexOf(Config.RemoteModuleNames, bundleName) < 0)
                    continue;

                bundleName = "assets/" + bundleName;
                if (!IsCached(bundleName))
                {
                    lstDownloadAssets.Add(bundleName);
                }
            }
        }

        return lstDownloadAssets;
    }

    /// <summary>
    /// 添加AssetBundle，返回AssetBundle名字
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static string AddAssetBundle(string fileName)
    {
        string assetBundleName = GetBundleNameByFileName(fileName);
        if (Application.isEditor && SimulateAssetBundleInEditor)
        {
            fileName = assetBundleName;
        }

        // The URL keeps the full file name with its suffix, while the loader key is the stripped
        // bundle name.
        SetURL(assetBundleName, fileName);
        return assetBundleName;
    }

    public static bool isInitialized
    {
        get { return mIsInitialized; }
    }

    public static AssetBundleLoader loader
    {
        get
        {
            if (mLoader == null)
            {
                var go = new GameObject(typeof(AssetBundleLoader).ToString());//具体效果是挂载在某个物体上或者创建一个新的物体，然后将脚本挂载到物体上面
                GameObject.DontDestroyOnLoad(go);//场景切换后物体不被销毁
                mLoader = go.AddComponent<AssetBundleLoader>();
            }
            return mLoader;
        }
    }

    public static void UnloadIslandAssets()
    {
        // The flag is cleared first; the lists and modules are then emptied, so the next
        // ParseIslandAssets rebuilds everything.
        mIsInitialized = false;
        foreach (var item in islandAssets)
        {
            // Unload is called once per reference counted before the loop, so every reference is
            // dropped. Passing true also destroys objects loaded from the bundle.
            int count = loader.GetReferencedCount(item.islandAssetBundle);
            for (int i = 0; i < count; ++i)
            {
                loader.Unload(item.islandAssetBundle, true);
            }

            count = loader.GetReferencedCount(item.mapAssetBundle);
            for (int i = 0; i < count; ++i)
            {
                loader.Unload(item.mapAssetBundle, true);
            }

            count = loader.GetReferencedCount(item.uiIslandAssetBundle);
            for (int i = 0; i < count; ++i)
            {
                loader.Unload(item.uiIslandAssetBundle, true);
            }
        }
        islandAssets.Clear();

        foreach (var item in sceneAssets)
        {
            int count = loader.GetReferencedCount(item.mainSceneAssetBundle);
            for (int i = 0; i < count; ++i)
            {
                loader.Unload(item.mainSceneAssetBundle, true);
            }
        }
        sceneAssets.Clear();
        modules = null;
    }

    public static bool IsCached(string assetBundleName)
    {
        return loader.IsCached(assetBundleName);
    }

    public static bool NeedDownload(string assetBundleName)
    {
        // True only when the bundle is neither packed with the app nor already cached.
        return Array.IndexOf(Config.PackedAssetBundles, assetBundleName) < 0 && !loader.IsCached(assetBundleName);
    }

    public static string GetBundleNameByFileName(string fileName)
    {
        // Cuts at the last dash only, so "a-b-c" gives "a-b". A name without a dash is returned
        // unchanged.
        int nLastIndex = fileName.LastIndexOf("-");
        return nLastIndex >= 0 ? fileName.Substring(0, nLastIndex) : fileName;
    }

    private static void SetURL(string assetBundleName, string fileName)
    {
        // Packed bundles get no URL at all.
        if (!Island.IsPackedAssetBundle(assetBundleName))
        {
            if (SimulateAssetBundleInEditor)
            {
                if (assetBundleName.StartsWith("assets/"))
                {
                    fileName = "assets/" + fileName;
                }
            }
            loader.SetURL(assetBundleName, string.Format("{0}{1}/{2}/{3}", Global.AssetBundleBaseUrl, Config.AssetBundlePath, Utils.GetPlatformFolder(), fileName));
        }
    }

    public static AssetBundleOperation Load(string assetBundleName)
    {
        return loader.LoadAsync(assetBundleName, false);
    }

    public static AssetBundle LoadSync(string assetBundleName)
    {
        return loader.Load(assetBundleName, false);
    }

    public static AssetBundle GetLoaded(string assetBundleName)
    {
        return loader.GetLoaded(assetBundleName);
    }

    public static void Unload(string assetBundleName, bool unloadAllLoadedObjects)
    {
        loader.Unload(assetBundleName, unloadAllLoadedObjects);
    }

    public static bool SimulateAssetBundleInEditor
    {
        get { return false; }
        set { }
    }

    public static T SimulateLoadAsset<T>(T asset, string assetBundleName, string assetName) where T : UnityEngine.Object
    {
        return asset;
    }
}

/// <summary>
/// Meant to be yielded from a coroutine. MoveNext keeps returning true until every load finishes or
/// one reports an error.
/// </summary>
public class IslandAssetsLoader : IEnumerator
{
    /// <summary>
    /// Both dictionaries share the same bundle-name keys, which MoveNext relies on when it looks up
    /// weights.
    /// </summary>
    private Dictionary<string, AssetBundleOperation> _operations;
    private Dictionary<string, float> _progressWeights;
    private Action<float> _onProgressUpdate;

    public float Progress { get; private set; }

    public bool IsDone { get; private set; }

    public bool NeedDownload { get; private set; }

    public string Error { get; private set; }

    /// <summary>
    /// Starts loading the island's bundles, its scene's bundle and the modules it needs.
    /// </summary>
    public IslandAssetsLoader(int islandId, Action<float> onProgressUpdate)
    {
        _operations = new Dictionary<string, AssetBundleOperation>();
        _progressWeights = new Dictionary<string, float>();
        _onProgressUpdate = onProgressUpdate;

        IslandAsset island = AssetBundleManager.GetIslandAsset(islandId);
        // The island bundle, its UI bundle and the main bundle of the scene that contains the
        // island.
        List<string> bundles = new List<string> { island.islandAssetBundle, island.uiIslandAssetBundle,
            AssetBundleManager.GetSceneAsset(MapUtil.GetSceneNumFromIslandNum(islandId)).mainSceneAssetBundle };
        bundles.AddRange(AssetBundleManager.GetNeedDownloadBundles(islandId));
        foreach (string bundle in bundles)
        {
            // Empty names and duplicates are skipped, so each bundle is loaded once.
            if (string.IsNullOrEmpty(bundle) || _operations.ContainsKey(bundle))
                continue;
            // True if any one of the bundles has to be downloaded.
            NeedDownload |= AssetBundleManager.NeedDownload(bundle);
            _progressWeights[bundle] = GetWeight(bundle);
            _operations[bundle] = AssetBundleManager.Load(bundle);
        }
    }

    private void UnloadMudleAssets()
    {
        // Only module bundles, marked by the "assets/" prefix, are unloaded. Passing false keeps
        // objects already loaded from them alive.
        foreach (var item in _operations)
        {
            if (item.Key.StartsWith("assets/"))
                AssetBundleManager.Unload(item.Key, false);
        }
    }

    public object Current
    {
        get { return null; }
    }

    public bool MoveNext()
    {
        // Once finished or failed, it returns false without looking at the operations again.
        if (IsDone || !string.IsNullOrEmpty(Error))
            return false;

        float totalWeight = 0f;
        float progress = 0f;
        bool isDone = true;
        foreach (var item in _operations)
        {
            float weight = _progressWeights[item.Key];
            totalWeight += weight;
            // Progress is a weighted average. An island bundle of weight 3 at 0.5 and another
            // bundle of weight 1 at 1.0 give (1.5 + 1) / 4 = 0.625.
            progress += _operations[item.Key].progress * weight;

            if (!_operations[item.Key].isDone)
            {
                isDone = false;
            }
            else if (!string.IsNullOrEmpty(_operations[item.Key].error))
            {
                Error = item.Value.error;
                isDone = true;
                break;
            }
        }

        // With no operations, no progress is reported, and isDone stays true, so the first step
        // ends the loader.
        if (totalWeight > 0f)
        {
            Progress = progress / totalWeight;
            if (_onProgressUpdate != null)
            {
                _onProgressUpdate(Progress);
            }
        }

        //当前岛屿资源加载完成或者加载出错时卸载其他岛屿资源(子资源是AssetBundle名字含assets/)
        if (isDone)
        {
            UnloadMudleAssets(); 
        }

        // IsDone is also true after an error; Error tells the two cases apart.
        IsDone = isDone;
        return !isDone;
    }

    /// <summary>
    /// Does nothing, so a loader cannot be restarted.
    /// </summary>
    public void Reset()
    {

    }

    private float GetWeight(string assetBundleName)
    {
        // Island bundles weigh 3 and others 1, doubled when they must be downloaded. An uncached,
        // unpacked island bundle weighs 6 and such a module bundle 2.
        float weight = assetBundleName.StartsWith("island_") ? 3 : 1;
        if (!AssetBundleManager.IsCached(assetBundleName))
        {
            weight *= Island.IsPackedAssetBundle(assetBundleName) ? 1 : 2;
        }

        return weight;
    }
}
