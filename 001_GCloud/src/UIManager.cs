/*
 * Manages game windows keyed by WinID: for each id it keeps the spawned instance, the asset
 * request it came from, and a flag that is set while loading. OpenWin waits for a load of the same
 * id already in progress, loads and instantiates the prefab under the shared canvas if no live
 * instance exists, then opens its UIWin component. UIWin reports back: Close calls CleanWinCache
 * when the window has no Popup, and OnDestroy calls UnloadAssetRequest. A separate pair of
 * string-keyed dictionaries tracks prefabs loaded by InitializeUI, whose instances have no parent
 * and are not stored.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using XLua;

[Hotfix]
public class UIManager : MonoSingleton<UIManager>
{
    /// <summary>
    /// Compares WinID values with == and hashes them by their integer value; all three WinID
    /// dictionaries are built with it.
    /// </summary>
    private class WinIDComparer : IEqualityComparer<WinID>
    {
        internal static readonly WinIDComparer Instance = new WinIDComparer();
        public bool Equals(WinID x, WinID y)
        {
            return x == y;
        }

        public int GetHashCode(WinID obj)
        {
            return (int)obj;
        }
    }

    /// <summary>
    /// An entry can outlive its object: a destroyed Unity object compares equal to null, which is
    /// why every lookup also tests the value against null.
    /// </summary>
    private Dictionary<WinID, GameObject> _openedWinGameObjectDict;
    private Dictionary<WinID, GameAssetRequest> _winAssetRequestDict;
    /// <summary>
    /// True from the start of LoadWinResources until its instance exists; OpenWin polls it.
    /// </summary>
    private Dictionary<WinID, bool> _isWinCreatingDict;

    private Dictionary<string, GameAssetRequest> _uiAssestRequestDict;
    private Dictionary<string, bool> _isUIInitingDict;

    public UIManager() : base()
    {
        _openedWinGameObjectDict = new Dictionary<WinID, GameObject>(WinIDComparer.Instance);
        _winAssetRequestDict = new Dictionary<WinID, GameAssetRequest>(WinIDComparer.Instance);
        _isWinCreatingDict = new Dictionary<WinID, bool>(WinIDComparer.Instance);

        _uiAssestRequestDict = new Dictionary<string, GameAssetRequest>();
        _isUIInitingDict = new Dictionary<string, bool>();
    }

    public IEnumerator LoadWinResources(WinID id)
    {
        // A window loaded or loading already is not made twice
        if ((_isWinCreatingDict.ContainsKey(id) && _isWinCreatingDict[id]) || (_openedWinGameObjectDict.ContainsKey(id) && null != _openedWinGameObjectDict[id])) yield break;
        // Set before the first yield, so a second call in the same frame already sees the flag and
        // stops.
        _isWinCreatingDict[id] = true;
        Global.locked = true;
        GameAssetRequest request = GameAssets.LoadAsync<GameObject>(WinConfig.WinPrefabPathDict[id]);
        // Kept so UnloadAssetRequest can release it when the window is destroyed.
        _winAssetRequestDict[id] = request;
        yield return request;
        // Under the shared canvas, as the other windows are
        _openedWinGameObjectDict[id] = Instantiate(request.asset as GameObject, CanvasSingleton.GetCanvas(), false);

        _isWinCreatingDict[id] = false;
        Global.locked = false;
        if (!_openedWinGameObjectDict.ContainsKey(id))
        {
            Debug.LogError("Load win resource fail with id = " + id);
        }
    }
    
    /// <summary>
    /// onWinClose receives the msg given to UIWin.Close, at most once per open; openParams reaches
    /// the window's OnOpen.
    /// </summary>
    public IEnumerator OpenWin(WinID id, System.Action<object> onWinClose = null, object openParams = null)
    {
        // Waits one frame at a time while another coroutine loads this id, so both callers end up
        // with the same instance.
        while(_isWinCreatingDict.ContainsKey(id) && _isWinCreatingDict[id])
        {
            yield return null;
        }
        
        if(!_openedWinGameObjectDict.ContainsKey(id) || null == _openedWinGameObjectDict[id])
        {
            // Yielding the nested IEnumerator makes Unity run the load to completion before
            // continuing.
            yield return LoadWinResources(id);
        }
        
        UIWin win = _openedWinGameObjectDict[id].GetComponent<UIWin>();
        // Set here so Close and OnDestroy report to this manager under the right key.
        win.ID = id;
        win.Open(onWinClose, openParams);
    }
    
    public void CloseWin(WinID id, object msg = null)
    {
        if (_openedWinGameObjectDict.ContainsKey(id) && null != _openedWinGameObjectDict[id])
        {
            _openedWinGameObjectDict[id].GetComponent<UIWin>().Close(msg);
        }
    }

    /// <summary>
    /// Only forgets the reference; it neither destroys the object nor unloads the asset.
    /// </summary>
    public void CleanWinCache(WinID id)
    {
        if (_openedWinGameObjectDict.ContainsKey(id))
        {
            _openedWinGameObjectDict.Remove(id);
        }
    }

    public void UnloadAssetRequest(WinID id)
    {
        if (_winAssetRequestDict.ContainsKey(id) && _winAssetRequestDict[id] != null)
        {
            _winAssetRequestDict[id].Unload();
        }
    }

    public UIWin GetWinInstance(WinID id)
    {
        if(_openedWinGameObjectDict.ContainsKey(id) && null != _openedWinGameObjectDict[id])
        {
            return _openedWinGameObjectDict[id].GetComponent<UIWin>();
        }
        return null;
    }

    /// <summary>
    /// A window that is cached but whose component is inactive or disabled, such as a hidden popup,
    /// reports false.
    /// </summary>
    public bool IsWinShowing(WinID id)
    {
        if(!_openedWinGameObjectDict.ContainsKey(id) || null == _openedWinGameObjectDict[id])
        {
            return false;
        }

        return _openedWinGameObjectDict[id].GetComponent<UIWin>().isActiveAndEnabled;
    }
    
    /// <summary>
    /// With initingThenBreak true, a call for a path that is still loading returns at once; with
    /// false, the prefab is loaded and instantiated again and the stored request is replaced.
    /// </summary>
    public IEnumerator InitializeUI(string prefabPath, bool initingThenBreak = false)
    {
        if (initingThenBreak && _isUIInitingDict.ContainsKey(prefabPath) && _isUIInitingDict[prefabPath]) yield break;

        _isUIInitingDict[prefabPath] = true;

        GameAssetRequest loadingAssest = GameAssets.LoadAsync<GameObject>(prefabPath);
        yield return loadingAssest;

        // Stored only after loading ends, so UnloadUIAssestRequest does nothing for a path still
        // loading.
        _uiAssestRequestDict[prefabPath] = loadingAssest;

        Instantiate(loadingAssest.asset as GameObject);

        _isUIInitingDict[prefabPath] = false;
    }

    public void UnloadUIAssestRequest(string prefabPath)
    {
        if (_uiAssestRequestDict.ContainsKey(prefabPath) && _uiAssestRequestDict[prefabPath] != null)
        {
            _uiAssestRequestDict[prefabPath].Unload();
        }
    }
}
