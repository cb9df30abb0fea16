/*
 * Loads island and scene prefabs out of asset bundles by id and caches them for synchronous
 * lookup. Each id passes through two stages: first a pending bundle operation, started either by
 * the startup preload or by the first request, and then the prefab taken from the finished bundle.
 * LoadIslandById and LoadSceneById wait for any running preload, reuse a pending operation or an
 * already loaded bundle, retry failed downloads, and then fill the prefab caches that
 * GetIslandById and GetSceneById read. UnloadAll unloads the bundles behind every recorded
 * operation and empties all four caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapResourceManager : CSharpSingleton<MapResourceManager> {
	/// <summary>
	/// Bundle operation per island id. An entry set to null after retries give up sends the next
	/// request down the fresh-load path.
	/// </summary>
	private readonly Dictionary<int, AssetBundleOperation> _dicAssetBundleOperationsIslands = new Dictionary<int, AssetBundleOperation>();
	private readonly Dictionary<int, AssetBundleOperation> _dicAssetBundleOperationsScenes = new Dictionary<int, AssetBundleOperation>();

	/// <summary>
	/// A key here means the prefab load finished, so the Load coroutines return at once for that
	/// id.
	/// </summary>
	private readonly Dictionary<int, GameObject> _dicLoadedIslands = new Dictionary<int, GameObject>();
	private readonly Dictionary<int, GameObject> _dicLoadedScenes = new Dictionary<int, GameObject> ();

	/// <summary>
	/// Scene preload progress from 0 to 1; island bundles do not add to it.
	/// </summary>
	private float _loadAssetBundleProgress;
	/// <summary>
	/// Set only while the preload runs; first-time requests wait on it so they reuse the operations
	/// the preload started.
	/// </summary>
	private bool _isLoadingAssetsBundle;

	public IEnumerator LoadIslandById(int islandId) {
		if (!_dicLoadedIslands.ContainsKey(islandId)) {
			string assetBundleName = AssetBundleManager.GetIslandAsset(islandId).mapAssetBundle;
			//判断是否已经有此ab包在加载
			if (_dicAssetBundleOperationsIslands.ContainsKey(islandId) && _dicAssetBundleOperationsIslands[islandId] != null) {
			    Debug.Log("LoadIslandById", "_dicAssetBundleOperationsIslands ContainsKey:", islandId);
				yield return EnsureAndRetryIsland(assetBundleName, islandId);
				// The entry is null here when all retries failed, so the prefab load is skipped.
				if (_dicAssetBundleOperationsIslands[islandId] != null) {
					yield return LoadIslandFromBundleAsync(_dicAssetBundleOperationsIslands[islandId].assetBundle, assetBundleName, islandId); //加载实例
				}
			} else {
				//仅第一次检测ab需要等待检测是否存在
				yield return WaitForLoadAseetBundle();
				// The bundle may already be loaded elsewhere; then no operation is recorded and
				// UnloadAll will not unload it.
				AssetBundle assetBundle = AssetBundleManager.GetLoaded(assetBundleName);
				Debug.Log("LoadIslandById", "AssetBundleManager.GetLoaded:", assetBundle);
				if (assetBundle == null) {
					AssetBundleOperation op = AssetBundleManager.Load(assetBundleName);	//异步加载
					// Recorded before waiting so that a concurrent request for the same id takes
					// the reuse branch.
					_dicAssetBundleOperationsIslands[islandId] = op;
					yield return EnsureAndRetryIsland(assetBundleName, islandId);

					Debug.Log("LoadIslandById", islandId, "_dicAssetBundleOperationsIslands:", _dicAssetBundleOperationsIslands[islandId]);
					assetBundle = _dicAssetBundleOperationsIslands [islandId] == null ? null : _dicAssetBundleOperationsIslands [islandId].assetBundle;
					Debug.Log("LoadIslandById", "assetBundle:", assetBundle);
				}
				
				if (assetBundle != null) {
					yield return LoadIslandFromBundleAsync(assetBundle, assetBundleName, islandId);
				} else {
					TopTip.Show(Language.GetText("ui.map.LoadResourceFail"), 2);
					Debug.LogError("MapResourceManager.LoadIslandById assetBundle error");
				}
			}
		}
	}

	/// <summary>
	/// Polls once per frame until the operation for this id yields a bundle. The entry must be
	/// non-null on entry. On a finished operation with an error, it unloads and clears the entry,
	/// then waits and loads again.
	/// </summary>
	public IEnumerator EnsureAndRetryIsland(string assetBundleName, int islandId, int retryCount = 3) {
		while (_dicAssetBundleOperationsIslands[islandId].assetBundle == null) {
			if (_dicAssetBundleOperationsIslands[islandId].isDone && !string.IsNullOrEmpty(_dicAssetBundleOperationsIslands[islandId].error)) {
				AssetBundleManager.Unload(assetBundleName, false);
				_dicAssetBundleOperationsIslands[islandId] = null;
				// With the default of 3, the first and second errors each lead to a reload, and
				// the third gives up with the entry left null.
				if (--retryCount <= 0) {
					Debug.LogError("MapResourceManager.EnsureAndRetryIsland", "retry too much times");
					yield break;
				}
				yield return Yielders.GetWaitForSeconds(0.5f);
				_dicAssetBundleOperationsIslands[islandId] = AssetBundleManager.Load(assetBundleName);
			}
			yield return null;
		}
	}

	public IEnumerator LoadIslandFromBundleAsync(AssetBundle assetBundle, string assetBundleName, int islandId) {
		Debug.Log("LoadIslandFromBundleAsync:", islandId);
		// The bundle must contain a GameObject asset named "Island".
		AssetBundleRequest abr = assetBundle.LoadAssetAsync<GameObject>("Island");
	    yield return abr;
	    GameObject islandPrefab = abr.asset as GameObject;
	    Debug.Log("LoadIslandFromBundleAsync ", "islandPrefab=", islandPrefab);
        islandPrefab = AssetBundleManager.SimulateLoadAsset<GameObject>(islandPrefab, assetBundleName, "Island");
	    // The cache is written whatever the result, so later LoadIslandById calls for this id do
	    // no further loading.
	    _dicLoadedIslands[islandId] = islandPrefab;
        Debug.Log("LoadIslandFromBundleAsync ","_dicLoadedIslands[islandId]=", _dicLoadedIslands[islandId]);
    }

	public GameObject GetIslandById(int islandId) {
	    Debug.Log("GetIslandById ",islandId,"_dicLoadedIslands.ContainsKey(islandId)=", _dicLoadedIslands.ContainsKey(islandId));
        return _dicLoadedIslands.ContainsKey(islandId) ? _dicLoadedIslands[islandId] : null;
	}

	/// <summary>
	/// Follows the same path as LoadIslandById, but it also clears the operation when no bundle is
	/// obtained.
	/// </summary>
	public IEnumerator LoadSceneById(int sceneId) {
		if (!_dicLoadedScenes.ContainsKey(sceneId)) {
			string assetBundleName = AssetBundleManager.GetSceneAsset (sceneId).mapSceneAssetBundle;
			//判断是否已有ab包在加载
			if (_dicAssetBundleOperationsScenes.ContainsKey (sceneId) && _dicAssetBundleOperationsScenes [sceneId] != null) {
				yield return EnsureAndRetryScene (assetBundleName, sceneId);
				if (_dicAssetBundleOperationsScenes [sceneId] != null) {
					yield return LoadSceneFromBundleAsync (_dicAssetBundleOperationsScenes [sceneId].assetBundle, assetBundleName, sceneId); //加载实例
				}
			} else {
				//仅第一次检测ab需要等待检测是否存在
				yield return WaitForLoadAseetBundle();
				AssetBundle assetBundle = AssetBundleManager.GetLoaded (assetBundleName);
				if (assetBundle == null) {
					AssetBundleOperation op = AssetBundleManager.Load (assetBundleName);	//异步加载
					_dicAssetBundleOperationsScenes [sceneId] = op;
					yield return EnsureAndRetryScene (assetBundleName, sceneId);

					assetBundle = _dicAssetBundleOperationsScenes [sceneId] == null ? null : _dicAssetBundleOperationsScenes [sceneId].assetBundle;
				}

				if (assetBundle != null) {
					yield return LoadSceneFromBundleAsync (assetBundle, assetBundleName, sceneId);
				} else {
					// Cleared so that the next request for this id starts a new load instead of
					// reusing the failed one.
					_dicAssetBundleOperationsScenes[sceneId] = null;
					TopTip.Show(Language.GetText("ui.map.LoadResourceFaile"), 2);
					Debug.LogError("MapResourceManager.LoadSceneById assetBundle error");
				}
			}
		}
	}

	public IEnumerator LoadSceneFromBundleAsync(AssetBundle assetBundle, string assetBundleName, int sceneId) {
		// The bundle must contain a GameObject asset named "Scene".
		AssetBundleRequest abr = assetBundle.LoadAssetAsync<GameObject>("Scene");
	    yield return abr;
	    GameObject scenePrefab = abr.asset as GameObject;
		scenePrefab = AssetBundleManager.SimulateLoadAsset<GameObject>(scenePrefab, assetBundleName, "Scene");
		_dicLoadedScenes[sceneId] = scenePrefab;
	}

	public IEnumerator EnsureAndRetryScene(string assetBundleName, int sceneId, int retryCount = 3) {
		while (_dicAssetBundleOperationsScenes [sceneId].assetBundle == null) {
			if (_dicAssetBundleOperationsScenes [sceneId].isDone && !string.IsNullOrEmpty(_dicAssetBundleOperationsScenes [sceneId].error)) {
				AssetBundleManager.Unload(assetBundleName, false);
				_dicAssetBundleOperationsScenes [sceneId] = null;
				if (--retryCount <= 0) {
					Debug.LogError("MapResourceManager.EnsureAndRetryScene", "retry too much times");
					yield break;
				}
				// Scenes wait 1 second between attempts, while islands wait 0.5 seconds.
				yield return Yielders.GetWaitForSeconds(1f);
				_dicAssetBundleOperationsScenes [sceneId] = AssetBundleManager.Load(assetBundleName);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Gets the scene bundle without loading its prefab. An already loaded bundle wins. Otherwise
	/// it returns the operation's bundle, which is still null while that load is in progress.
	/// </summary>
	public AssetBundle GetSceneAssetBundle(int sceneId) {
		string assetBundleName = AssetBundleManager.GetSceneAsset (sceneId).mapSceneAssetBundle;
		AssetBundle mapScene = AssetBundleManager.GetLoaded (assetBundleName);
		if (mapScene != null) {
			return mapScene;
		}
		if (_dicAssetBundleOperationsScenes.ContainsKey (sceneId) && _dicAssetBundleOperationsScenes [sceneId] != null) {
			return _dicAssetBundleOperationsScenes [sceneId].assetBundle;
		} else {
			return null;
		}
	}
		
	public GameObject GetSceneById(int sceneId) {
		return _dicLoadedScenes.ContainsKey(sceneId) ? _dicLoadedScenes[sceneId] : null;
	}

	/// <summary>
	/// 开始预加载场景资源
	/// </summary>
	public IEnumerator PreloadAssetBundleOnStartingUp(int maxSceneId, bool needLoadIsland, int minIslandId, int maxIslandId) {
		// Runs only while no preload is active and no scene operation is recorded. After UnloadAll
		// empties the map, it can run again.
		if (!_isLoadingAssetsBundle && _dicAssetBundleOperationsScenes.Count == 0) {//防止重复预加载
			_loadAssetBundleProgress = 0;	//场景加载百分比
			_isLoadingAssetsBundle = true;
			// Scene ids run from 1 to maxSceneId inclusive, one per frame.
			for (int i = 1; i <= maxSceneId; i ++) {
				string assetBundleName = AssetBundleManager.GetSceneAsset (i).mapSceneAssetBundle;
				AssetBundle assetBundle = AssetBundleManager.GetLoaded (assetBundleName);
				if (assetBundle == null) {
					AssetBundleOperation op = AssetBundleManager.Load (assetBundleName);
					_dicAssetBundleOperationsScenes [i] = op;
				}
				// With maxSceneId 4, progress reads 0.25, 0.5, 0.75 and then 1. With maxSceneId 0
				// the loop is skipped and progress stays 0.
				_loadAssetBundleProgress = ((float)i) / maxSceneId;
				yield return null;
			}
			if (needLoadIsland) {					//是否包含岛屿
				// The island range is inclusive at both ends. Each island gets a frame but does
				// not move progress.
				for (int i = minIslandId; i <= maxIslandId; i ++) {
					string assetBundleName = AssetBundleManager.GetIslandAsset (i).mapAssetBundle;
					AssetBundle assetBundle = AssetBundleManager.GetLoaded (assetBundleName);
					if (assetBundle == null) {
						AssetBundleOperation op = AssetBundleManager.Load (assetBundleName);
						_dicAssetBundleOperationsIslands [i] = op;
					}
					yield return null;
				}
			}
			// Released only after both loops, so waiting requests resume once every operation has
			// been started, not finished.
			_isLoadingAssetsBundle = false;
		}
	}

	public float GetLoadAssetBundleProgress() {
		return _loadAssetBundleProgress;
	}

	/// <summary>
	/// Returns on the first frame when no preload is running.
	/// </summary>
	private IEnumerator WaitForLoadAseetBundle() {
		while(_isLoadingAssetsBundle) {
			yield return null;
		}
	}

	/// <summary>
	/// 清除所有缓存
	/// </summary>
	public void UnloadAll() {
	    Debug.Log("MapResourceManager.UnloadAll");
        foreach (KeyValuePair<int, AssetBundleOperation> kvp in _dicAssetBundleOperationsIslands) {
			if (kvp.Value != null) {
				// Passes true here, while the retry path passes false.
				AssetBundleManager.Unload (kvp.Value.assetBundleName, true);
			}
		}
		_dicAssetBundleOperationsIslands.Clear();

		foreach (KeyValuePair<int, AssetBundleOperation> kvp in _dicAssetBundleOperationsScenes) {
			if (kvp.Value != null) {
				AssetBundleManager.Unload (kvp.Value.assetBundleName, true);
			}
		}
		_dicAssetBundleOperationsScenes.Clear ();
		// Clearing the prefab caches makes the next Load call for any id go through the bundle
		// path again.
		_dicLoadedIslands.Clear();
		_dicLoadedScenes.Clear();
	}
}
