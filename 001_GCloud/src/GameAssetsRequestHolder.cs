/*
 * Caches asset load requests by path, so each prefab is requested once and can later be fetched,
 * cloned or unloaded together. A caller first runs LoadAsync as a coroutine for a path. Only after
 * it finishes do GetAssetPrefab and InstantiateAsset find the entry. Destroy unloads every stored
 * request and empties the cache, so the holder can load again from scratch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameAssetsRequestHolder
{
    private readonly Dictionary<string, GameAssetRequest> _dicAssetRequests;

    public GameAssetsRequestHolder()
    {
        _dicAssetRequests = new Dictionary<string, GameAssetRequest>();
    }

    public IEnumerator LoadAsync(string path)
    {
        if (!_dicAssetRequests.ContainsKey(path))
        {
            yield return MapUtil.LoadGameAssetsPrefab(path, (request, gameObject) =>
            {
                _dicAssetRequests[path] = request;
            });
        }

        // A request stored by an earlier call may still be loading, so a second caller for the
        // same path waits on that same request.
        if (!_dicAssetRequests[path].isDone)
        {
            yield return _dicAssetRequests[path];
        }
    }

    public GameObject GetAssetPrefab(string path)
    {
        if (!_dicAssetRequests.ContainsKey(path))
        {
            Debug.LogError("GameAssetsRequestHolder:GetAssetPrefab null:" + path);
            return null;
        }

        var prefab = _dicAssetRequests[path].asset as GameObject;
        return prefab;
    }

    public GameObject InstantiateAsset(string path)
    {
        var prefab = GetAssetPrefab(path);
        return prefab != null ? GameObject.Instantiate(prefab) : null;
    }

    public void Destroy()
    {
        foreach (var item in _dicAssetRequests)
        {
            if (item.Value == null) continue;
            item.Value.Unload();
        }

        _dicAssetRequests.Clear();
    }
}
