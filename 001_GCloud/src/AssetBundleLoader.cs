/*
 * Loads Unity AssetBundles, either synchronously from the local streaming assets folder or
 * asynchronously through WWW, and keeps a reference count, a dependency list and a progress value
 * for each bundle name. LoadManifest should run first, because LoadDependencies does nothing until
 * the manifest is set. Load and LoadAsync add one reference to the bundle and to each of its
 * dependencies, and Unload takes them away again. A bundle whose count reaches zero is either
 * unloaded at once or parked in mUnloadedAssetBundles, and Update releases at most one parked
 * bundle every 23 frames. Update also polls each pending AssetBundleOperation and hands it the
 * bundle once the bundle and all its cached dependencies are loaded.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;


public class AssetBundleLoader : UnityEngine.MonoBehaviour
{
	//做版本控制
	private int constVersionCode;

    /// <summary>
    /// Set in Awake and used by GetVersionCode as the cache version for URLs under the streaming
    /// assets URL.
    /// </summary>
    private int fullVersionCode;

    /// <summary>
    /// Maps bundle names to URLs; GetAssetBundleURL fills it lazily and SetURL overwrites entries.
    /// </summary>
    Dictionary<string, string> mAssetBundleURLs = new System.Collections.Generic.Dictionary<string, string>();
	
	/// <summary>
	/// Holds the bundles currently counted as loaded; GetLoaded still returns null until every
	/// cached dependency is in here too.
	/// </summary>
	Dictionary<string, AssetBundle> mLoadedAssetBundles = new System.Collections.Generic.Dictionary<string, AssetBundle>();

    #region 释放bundle 判断是否占用

    //释放
    Dictionary<string, AssetBundle> mUnloadedAssetBundles = new System.Collections.Generic.Dictionary<string, AssetBundle>();

    #endregion

    #region 更新进度条

    List<AssetBundleOperation> mInProgressOperations = new System.Collections.Generic.List<AssetBundleOperation>();

    /// <summary>
    /// Caches the manifest's dependency list per bundle; only lists with at least one entry are
    /// stored.
    /// </summary>
    Dictionary<string, string[]> mDependencies = new System.Collections.Generic.Dictionary<string, string[]>();

    Dictionary<string, int> mReferencedCounts = new Dictionary<string, int>();

    /// <summary>
    /// Per-bundle progress in 0..1; a running download stays below 1 until WWW reports done.
    /// </summary>
    Dictionary<string, float> mAllProgress = new Dictionary<string, float>();


    #endregion

    #region 底层加载

    #region 热加载


    /// <summary>
    /// Stays null until LoadManifest succeeds.
    /// </summary>
    UnityEngine.AssetBundleManifest manifest;


    string streamingAssetsURL;

    string streamingAssetsPath;

    void Awake()
    {
        // Both roots are streaming assets + Config.AssetBundlePath + platform folder, one as a URL
        // for WWW and one as a file path for LoadFromFile.
        this.streamingAssetsURL = System.IO.Path.Combine(Utils.GetStreamingAssetsURL(), Config.AssetBundlePath);

        this.streamingAssetsURL = System.IO.Path.Combine(this.streamingAssetsURL, Utils.GetPlatformFolder());

        this.streamingAssetsPath = System.IO.Path.Combine(Utils.GetStreamingAssetsPath(), Config.AssetBundlePath);

        this.streamingAssetsPath = System.IO.Path.Combine(this.streamingAssetsPath, Utils.GetPlatformFolder());
        //构建版本
        this.fullVersionCode = Utils.GetVersionCode(Global.fullVersion) * 100 + GameSettings.Instance.BuildNumber % 100;
    }

    /// 最大同时加载本地AssetBundle的数量, 该值大于1可以一定程度上缩短AssetBundle加载时间
    int maxLoadFromFileCount = 1;

    /// <summary>
    /// Number of StartLoad coroutines currently holding a file-load slot; it is limited by
    /// maxLoadFromFileCount.
    /// </summary>
    int loadingFromFileCount = 0;

    // Update is called once per frame
    void Update()
    {
        // The index advances only when the item stays, because RemoveAt shifts the later items
        // down.
        int i = 0;
        while (i < mInProgressOperations.Count)
        {
            AssetBundleOperation operation = mInProgressOperations[i];
            operation.progress = GetProgress(operation.assetBundleName);

            // GetProgress returns 1 for a loaded bundle, but also after a failed load, since
            // StartLoad sets progress 1 first; such an operation completes with a null
            // assetBundle.
            if (operation.progress == 1)
            {
                operation.assetBundle = GetLoaded(operation.assetBundleName);
                mInProgressOperations.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }

        // Releasing at most one parked bundle per check spreads the cost of Unload(true) over
        // frames.
        if (Time.frameCount % 23 == 0)
        {
            //把所有ref为0的资源都释放了, 如果全部释放会导致游戏卡顿, 所以正确做法是优先释放list中靠前面的资源
            string key = string.Empty;
            var it = mUnloadedAssetBundles.GetEnumerator();
            while (it.MoveNext())
            {
                if (GetReferencedCount(it.Current.Key) <= 0)
                {
                    key = it.Current.Key;
                    break;
                }
            }

            if (!string.IsNullOrEmpty(key))
            {
                AssetBundle asset = null;
                if (mUnloadedAssetBundles.TryGetValue(key, out asset))
                {
                    // Unload(true) also destroys the objects that were loaded from this bundle.
                    asset.Unload(true);
                    mUnloadedAssetBundles.Remove(key);
                }
            }
        }
    }

    void OnDestroy()
    {
        foreach (var asset in mLoadedAssetBundles)
        {
            if (null != asset.Value)
            {
                asset.Value.Unload(false);
            }
        }

        mAssetBundleURLs.Clear();
        mLoadedAssetBundles.Clear();
        mInProgressOperations.Clear();
        mDependencies.Clear();
        mReferencedCounts.Clear();
        mAllProgress.Clear();
    }

    //for pc test set your own url
    public void SetURL(string assetBundleName, string url)
    {
        mAssetBundleURLs[assetBundleName] = url;
    }

    public void SetMaxLoadFromFileCount(int value)
    {
        // Kept at least 1, so the wait loop in StartLoad can always get a slot.
        this.maxLoadFromFileCount = UnityEngine.Mathf.Max(1, value);
    }



    //加载到内存

    public System.Collections.IEnumerator LoadManifest()
    {
        if (AssetBundleManager.SimulateAssetBundleInEditor == false)
        {
            // At most three tries; the loop ends as soon as the manifest has been read.
            int retryCount = 3;
            while (this.manifest == null && retryCount-- > 0)
            {
                // isManifest skips the dependency lookup, which would need the manifest that is
                // being loaded.
                var operation = LoadAsync(Utils.GetPlatformFolder(), true);
                yield return operation;

                var ab = operation.assetBundle;
                if (null != ab)
                {
                    this.manifest = ab.LoadAsset<AssetBundleManifest>("AssetBundleManifest");

                    // Unload(false) drops the bundle data but keeps the manifest object that was
                    // just loaded from it.
                    ab.Unload(false);
                }
            }
        }

        yield break;
    }

    public AssetBundle GetLoaded(string assetBundleName)
    {
        AssetBundle ab = null;
        mLoadedAssetBundles.TryGetValue(assetBundleName, out ab);

        if (ab == null)
        {
            return null;
        }

        string[] deps = null;
        // A bundle without a cached dependency list counts as complete once it is loaded itself.
        if (!mDependencies.TryGetValue(assetBundleName, out deps))
        {
            return ab;
        }
        //check all dependencies are loaded
        foreach (var dep in deps)
        {
            AssetBundle dependent;
            mLoadedAssetBundles.TryGetValue(dep, out dependent);
            if (dependent == null)
            {
                return null;
            }
        }
        return ab;
    }

    public AssetBundleOperation LoadAsync(string assetBundleName, bool isManifest = false)
    {
        // The reference is added even when the bundle is already loaded or still downloading.
        LoadInternal(assetBundleName, true);

        if (!isManifest)
        {
            LoadDependencies(assetBundleName, true);
        }

        // Each call makes a new operation, so for an already loaded bundle Update completes it on
        // the next frame.
        var op = new AssetBundleOperation(assetBundleName);
        mInProgressOperations.Add(op);
        return op;
    }

    public AssetBundle Load(string assetBundleName, bool isManifest = false)
    {
        // Returns null when LoadFromFile fails; a bundle outside the sync folder is still tried,
        // and only an error is logged.
        LoadInternal(assetBundleName, false);

        if (!isManifest)
        {
            LoadDependencies(assetBundleName, false);
        }

        AssetBundle ret = null;
        mLoadedAssetBundles.TryGetValue(assetBundleName, out ret);
        return ret;
    }

    void LoadInternal(string assetBundleName, bool async)
    {
        // The count goes up before any early return, so each Load or LoadAsync call must be paired
        // with one Unload.
        ModifyReferencedCount(assetBundleName, 1);

        AssetBundle ab = null;
        if (mLoadedAssetBundles.TryGetValue(assetBundleName, out ab))
        {
            return;
        }
        //reload the bundle which is unloaded without unloading all loaded objects
        if (mUnloadedAssetBundles.TryGetValue(assetBundleName, out ab))
        {
            mUnloadedAssetBundles.Remove(assetBundleName);
            mLoadedAssetBundles.Add(assetBundleName, ab);
            SetProgress(assetBundleName, 1);
            return;
        }

        //在内存里未查找到
        bool cache = SyncEnabled(assetBundleName);

        if (async)
        {
            float progress = 0;
            // A recorded progress below 1 means a download is already running; a value of 1 means
            // it finished or failed, so a failed bundle can be started again.
            if (mAllProgress.TryGetValue(assetBundleName, out progress) && progress != 1f)
            {
                return;
            }
            string url = GetAssetBundleURL(assetBundleName);
            StartCoroutine(StartLoad(assetBundleName, url, !cache));
        }
        else
        {
            if (!cache)
            {
                Debug.LogError("[AssetBundle]This asset bundle can't be sync load:" + assetBundleName);
            }
            //使用LoadFromFile(示)函数同步加载本地的AssetBundle
            string localPath = GetStreamAssetsPath(assetBundleName);
            // Sync loads always read the local path and ignore URLs set through SetURL.
            ab = AssetBundle.LoadFromFile(localPath);
            if (ab == null)
            {
                Debug.LogError("[AssetBundle]Load error:" + assetBundleName);
            }
            else
            {
                if (Debug.enabled)
                {
                    Debug.Log("Load AssetBundle :" + localPath);
                }

                mLoadedAssetBundles.Add(assetBundleName, ab);
                SetProgress(assetBundleName, 1);
            }
        }
    }

    void LoadDependencies(string assetBundleName, bool async)
    {
        // Without a manifest no dependencies are loaded or recorded, so GetLoaded and GetProgress
        // treat the bundle as having none.
        if (manifest == null)
        {
            return;
        }

        string[] dependencies = null;
        var it2 = mDependencies.TryGetValue(assetBundleName, out dependencies);
        if (!it2)
        {
            dependencies = manifest.GetAllDependencies(assetBundleName);
            if (dependencies.Length == 0)
            {
                return;
            }
            mDependencies.Add(assetBundleName, dependencies);
        }

        for (int i = 0; i < dependencies.Length; ++i)
        {
            // Each dependency gets its own reference, so a shared dependency is counted once for
            // each bundle loaded on top of it.
            LoadInternal(dependencies[i], async);
        }
    }


    IEnumerator StartLoad(string assetBundleName, string url, bool cache)
    {
        if (Debug.enabled)
        {
            Debug.Log("LoadAsync AssetBundle :" + url);
        }

        SetProgress(assetBundleName, 0);
        var start = Time.time;
        // Reads from local files or from Unity's cache count against maxLoadFromFileCount; network
        // downloads do not.
        bool isFromFile = url.StartsWith(this.streamingAssetsURL) || IsCached(assetBundleName);
        if (isFromFile)
        {
            while (loadingFromFileCount >= maxLoadFromFileCount)
            {
                // yield return 0 waits one frame before checking for a free slot again.
                yield return 0;
            }
            loadingFromFileCount += 1;
        }

        var start2 = Time.time;
        WWW downloadWWW;
        if (cache)
        {
            downloadWWW = WWW.LoadFromCacheOrDownload(url, GetVersionCode(url));
        }
        else
        {
            downloadWWW = new WWW(url);
        }

        while (!downloadWWW.isDone)
        {
            // Kept below 1 so that Update cannot treat the bundle as finished before isDone.
            SetProgress(assetBundleName, Mathf.Clamp(downloadWWW.progress, 0, 0.9999f));
            yield return 0;
        }
        // Progress is set to 1 on failure too, so that waiting operations still complete.
        SetProgress(assetBundleName, 1);

        if (!string.IsNullOrEmpty(downloadWWW.error) || downloadWWW.assetBundle == null)
        {
            // Only the first operation with this name receives the error text; others complete
            // with a null bundle.
            foreach (var operation in mInProgressOperations)
            {
                if (operation.assetBundleName == assetBundleName)
                {
                    operation.error = string.IsNullOrEmpty(downloadWWW.error) ? "AssetBundle is null." : downloadWWW.error;
                    Debug.LogError("Load AssetBundle error. AssetBundleName:" + assetBundleName + " Error:" + operation.error);
                    Debug.Log(downloadWWW.url);
                    break;
                }
            }
            // The file slot is released on the failure path as well, or waiting coroutines would
            // spin forever.
            if (isFromFile && loadingFromFileCount > 0)
            {
                loadingFromFileCount -= 1;
            }
            yield break;
        }

        // The reference count may have dropped to zero, or the bundle may have been loaded
        // synchronously, while the download was running; then the bundle is unloaded at once
        // instead of being stored.
        if (GetReferencedCount(assetBundleName) <= 0 || mLoadedAssetBundles.ContainsKey(assetBundleName))
        {
            // 如果此时引用计数为0代表此时该AssetBundle已经不再被需要, 所以也不必添加到mLoadedAssetBundles里
            downloadWWW.assetBundle.Unload(false);
        }
        else
        {
            // Otherwise the bundle is stored and GetLoaded can return it once its dependencies are
            // present.
            mLoadedAssetBundles.Add(assetBundleName, downloadWWW.assetBundle);
        }
        if (isFromFile && loadingFromFileCount > 0)
        {
            loadingFromFileCount -= 1;
        }
        // The bundle has already been stored or unloaded, so the WWW object is no longer needed.
        downloadWWW.Dispose();
        if (Debug.enabled)
        {
            Debug.Log("Load AssetBundle success. " + assetBundleName + " WaitTime: " + (start2 - start).ToString("F4") + "; LoadTime:" + (Time.time - start2).ToString("F4"));
        }
    }

    public float GetProgress(string assetBundleName)
    {
        var progress = 0f;
        var ab = GetLoaded(assetBundleName);
        if (ab != null)
        {
            progress = 1;
        }
        else
        {
            // The result is the mean of the bundle's and its dependencies' progress, e.g. 0.5 with
            // two dependencies at 1 and 0 gives (0.5 + 1 + 0) / 3 = 0.5.
            float p = 0;
            mAllProgress.TryGetValue(assetBundleName, out p);

            progress += p;

            string[] dependencies = null;
            if (mDependencies.TryGetValue(assetBundleName, out dependencies) && dependencies != null)
            {
                var depCount = dependencies.Length;
                for (var i = 0; i < depCount; ++i)
                {
                    p = 0;
                    mAllProgress.TryGetValue(dependencies[i], out p);
                    progress += p;
                }
                progress /= depCount + 1;
            }
        }

        return progress;
    }


    void SetProgress(string assetBundleName, float progress)
    {
        mAllProgress[assetBundleName] = Mathf.Clamp01(progress);
    }

    public void Unload(string assetBundleName, bool unloadAllLoadedObjects)
    {
        // This mirrors Load, taking one reference from the bundle and from each cached dependency.
        UnloadInternal(assetBundleName, unloadAllLoadedObjects);
        UnloadDependencies(assetBundleName, unloadAllLoadedObjects);
    }

    public bool IsCached(string assetBundleName)
    {
        var url = GetAssetBundleURL(assetBundleName);
        System.Int32 ver = GetVersionCode(url);
        // Caching.IsVersionCached checks Unity's download cache for this URL and version.
        bool ret = Caching.IsVersionCached(url, ver);
        return ret;
    }

    public void UnloadUnused()
    {
        var it = mUnloadedAssetBundles.GetEnumerator();
        while (it.MoveNext())
        {
            // Unload(true) destroys the objects taken from these bundles, even ones still used in
            // the scene.
            it.Current.Value.Unload(true);
        }

        mUnloadedAssetBundles.Clear();
    }

    /**
     * 使用同步方式加载的AssetBundle必须在Config里面配置为"同步加载"路径下的AssetBundle
     */
    public static bool SyncEnabled(string assetBundleName)
    {
        // This is a plain prefix test on the bundle name.
        return assetBundleName.StartsWith(Config.SyncFolder);
    }

    #region Private Methods

    void UnloadDependencies(string assetBundleName, bool unloadAllLoadedObjects)
    {
        string[] dependencies = null;
        if (!mDependencies.TryGetValue(assetBundleName, out dependencies))
        {
            return;
        }

        foreach (var dependency in dependencies)
        {
            UnloadInternal(dependency, unloadAllLoadedObjects);
        }
    }

    void UnloadInternal(string assetBundleName, bool unloadAllLoadedObjects)
    {
        ModifyReferencedCount(assetBundleName, -1);

        // While references remain, the bundle stays loaded and nothing else happens.
        if (GetReferencedCount(assetBundleName) <= 0)
        {
            AssetBundle ab = null;

            if (mLoadedAssetBundles.TryGetValue(assetBundleName, out ab))
            {
                // If no more AssetObjects are referenced anymore, unload the assetbundle
                // but if unloadAllLoadedObjects is false then the assetbundle can be unloaded while the objects are still there in scene

                /// Asset Object是否引用AssetBundle中的信息只要检查Asset Object引用的AssetBundle的计数是否等于0就可以了
                if (unloadAllLoadedObjects && !mDependencies.ContainsKey(assetBundleName))
                {
                    /// 这里有一个问题是由于ab.Unload(false)并不会释放AssetBundle中内存Asset Object留这被加载出来的Object留下来的引用, 避免再次加载这个Asset Object
                    /// 我们用mUnloadedAssetBundles将其缓存到内存
                    /// 这就会存在潜在的内存泄露，如果再也不加载这个资源，这个assetbundle的资源一直存在内存。  现在我们借助帧更新方式来检查，是否可以移除。（最简单的是启用LRU算法）
                    mUnloadedAssetBundles[assetBundleName] = ab;
                }
                else
                {
                    ab.Unload(unloadAllLoadedObjects);
                }
                mLoadedAssetBundles.Remove(assetBundleName);
            }
        }
    }

    void ModifyReferencedCount(string assetBundleName, int delta)
    {
        int c = 0;
        if (!mReferencedCounts.TryGetValue(assetBundleName, out c))
        {
            c = 0;
        }

        // The count is clamped to zero, so extra Unload calls never make it negative.
        mReferencedCounts[assetBundleName] = Mathf.Max(0, c + delta);
    }

    public int GetReferencedCount(string assetBundleName)
    {
        return !mReferencedCounts.ContainsKey(assetBundleName) ? 0 : mReferencedCounts[assetBundleName];
    }

    public string GetAssetBundleURL(string assetBundleName)
    {
        string url;
        if (!mAssetBundleURLs.TryGetValue(assetBundleName, out url))
        {
            url = GetStreamAssetsURL(assetBundleName);
            // The URL is cached so that later calls and IsCached use the same address; SetURL
            // before the first lookup replaces it.
            mAssetBundleURLs[assetBundleName] = url;
        }

        return url;
    }

    public string GetStreamAssetsURL(string assetBundleName)
    {
        return System.IO.Path.Combine(streamingAssetsURL, assetBundleName);
    }

    public string GetStreamAssetsPath(string assetBundleName)
    {
        return System.IO.Path.Combine(streamingAssetsPath, assetBundleName);
    }

        #endregion

        #endregion

    #endregion

        public int GetVersionCode(string url)
        {
            // Streaming assets URLs use fullVersionCode, so a new version or build number makes
            // Unity load a fresh copy instead of the cached one.
            return url.StartsWith(this.streamingAssetsURL) ? this.fullVersionCode : this.constVersionCode;
        }
    }
