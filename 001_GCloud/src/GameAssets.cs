/*
 * Keeps static caches of game assets keyed by path. LoadAsync hands out one shared
 * GameAssetRequest per path, Load pulls an object synchronously from an asset bundle and memoizes
 * it, and Unload drops it and unloads its bundle. Update periodically destroys idle requests.
 * Awake must run before Load, since AllowSyncLoad relies on the prefixes it sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class GameAssets : MonoBehaviour
{
    const int MaxCacheCount = 3;
    const float MaxCacheTime = 10f;

    [Hotfix]
    static public string PlatformPath = string.Empty;

    [Hotfix]
    static public string LocalizationPath = string.Empty;

    /// <summary>
    /// Requests stay here until Update or UnloadUnusedAssets destroys them; only entries with
    /// unloadTime above zero are eligible.
    /// </summary>
    static Dictionary<string, GameAssetRequest> s_requests = new Dictionary<string, GameAssetRequest>();
    /// <summary>
    /// Only successful synchronous loads are stored, so a failed Load goes back to the bundle next
    /// time.
    /// </summary>
    static Dictionary<string, UnityEngine.Object> s_loadedAssets = new Dictionary<string, UnityEngine.Object>();

    [Hotfix]
    void Awake()
    {
        PlatformPath = string.Format("Platform/{0}/", Global.platform.ToString());
        LocalizationPath = string.Format("Localization/{0}/", Language.CurrentLanguage);
        // Keeps this component and its periodic eviction alive across scene loads.
        GameObject.DontDestroyOnLoad(gameObject);
    }

    [Hotfix]
    void Update()
    {
        // 每37帧检查一次
        if (Time.frameCount % 37 != 0 || Global.gameStatus == GameStatus.Loading)
        {
            return;
        }

        int count = 0;

        // cacheTime starts at the current time, so only a request with an earlier unloadTime can
        // become the candidate; with none, minCacheTimePath stays null and the time clause below
        // is zero, so nothing is indexed.
        float cacheTime = Time.time;
        string minCacheTimePath = null;
        foreach (var v in s_requests)
        {
            if (v.Value.unloadTime <= 0f)
            {
                continue;
            }

            count++;

            if (v.Value.unloadTime < cacheTime)
            {
                cacheTime = v.Value.unloadTime;
                minCacheTimePath = v.Key;
            }
        }

        // At most one request is evicted per check. Five idle requests give count 5 > 3, so the
        // oldest goes; a lone request with unloadTime 5 at time 20 goes because 15 > 10.
        if ((minCacheTimePath != null && count > MaxCacheCount) || Time.time - cacheTime > MaxCacheTime)
        {
            // When Destroy returns false the entry is kept and retried on a later check.
            if (s_requests[minCacheTimePath].Destroy())
            {
                s_requests.Remove(minCacheTimePath);
            }
        }
    }

    #region 加载资源
    [Hotfix]
    static public GameAssetRequest LoadAsync<T>(string path) where T : UnityEngine.Object
    {
        GameAssetRequest request;
        if (!s_requests.TryGetValue(path, out request))
        {
            request = new GameAssetRequest(path, typeof(T));
            s_requests.Add(path, request);
        }
        else
        {
            // Later calls for the same path reload and return the existing request, so callers
            // share one object.
            request.Reload();
        }

        return request;
    }

    [Hotfix]
    static public T Load<T>(string path) where T : UnityEngine.Object
    {
        UnityEngine.Object asset;
        if (s_loadedAssets.TryGetValue(path, out asset))
        {
            // A cached object of another type yields null rather than a fresh load.
            return asset as T;
        }

        string assetBundleName = string.Empty;
        string assetName = string.Empty;
        if (!GameAssetRequest.ParsePath(path, ref assetName, ref assetBundleName))
        {
            return null;
        }

        if (!AllowSyncLoad(path, assetBundleName))
        {
            Debug.LogError("[GameAsset] This asset can't be sync load:" + path);
            return null;
        }

        var assetBundle = AssetBundleManager.LoadSync(assetBundleName);
        asset = assetBundle.LoadAsset<T>(assetName);
        if (asset != null)
        {
            s_loadedAssets[path] = asset;
        }

        return asset as T;
    }


    [Hotfix]
    static public void Unload(UnityEngine.Object asset)
    {
        // Linear search by reference; only the first matching path is removed.
        var enumerator = s_loadedAssets.GetEnumerator();
        string path = null;
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value == asset)
            {
                path = enumerator.Current.Key;
                break;
            }
        }

        if (!string.IsNullOrEmpty(path))
        {
            s_loadedAssets.Remove(path);
            UnloadAssetsBundle(path);
        }
    }

    [Hotfix]
    static public void Unload(string path)
    {
        if (s_loadedAssets.ContainsKey(path))
        {
            s_loadedAssets.Remove(path);
            UnloadAssetsBundle(path);
        }
    }

    [Hotfix]
    static private void UnloadAssetsBundle(string path)
    {
        int index = path.LastIndexOf('/');
        if (index < 0)
        {
            Debug.LogError("[GameAsset] Invild path:" + path);
            return;
        }

        // The lowercased folder part of the path names the bundle: "UI/Main/Button" becomes
        // "assets/ui/main".
        string assetBundleName = ("assets/" + path.Substring(0, index)).ToLower();
        AssetBundleManager.Unload(assetBundleName, true);
    }

    [Hotfix]
    static public void UnloadUnusedAssets()
    {
        var enumerator = s_requests.GetEnumerator();
        // Keys are removed after the loop because a Dictionary cannot be modified while it is
        // enumerated.
        List<string> unloaded = new List<string>();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.unloadTime > 0f)
            {
                if (s_requests[enumerator.Current.Key].Destroy())
                {
                    unloaded.Add(enumerator.Current.Key);
                }
            }
        }

        foreach (var key in unloaded)
        {
            s_requests.Remove(key);
        }

        // Once idle requests are destroyed, unused bundle data is released and a full garbage
        // collection is forced.
        AssetBundleManager.loader.UnloadUnused();
        GC.Collect();
    }

    [Hotfix]
    static bool AllowSyncLoad(string path, string assetBundleName)
    {
        // A path passes if its bundle is under Config.SyncFolder, it starts with either prefix set
        // in Awake, or its bundle is "assets/common".
        return assetBundleName.StartsWith(Config.SyncFolder)
            || path.StartsWith(LocalizationPath)
            || path.StartsWith(PlatformPath)
            || assetBundleName == "assets/common";
    }
    #endregion
}
