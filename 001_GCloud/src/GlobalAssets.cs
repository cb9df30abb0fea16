/*
 * Loads and holds shared sprites, materials and prefabs, and hands out cached prefabs and object
 * pools. PreLoadAssets and LoadAssets are coroutines that await one load at a time, each callback
 * storing its result in a field. Assets whose components are needed are first cloned under a
 * persistent container. Other prefabs are loaded synchronously on request, cached by path and
 * released by Unload, which also destroys the pools.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GlobalAssets
{
    public Sprite[] heads = null;
    public Sprite[] unionFlags = null;
    public Material uiGreyMat = null;
    public Material headMat = null;
    public GameObject wheelPrefab = null;
    public PetAndPropSpriteAssets petAndPropIcon = null;
    public PuzzleAssets puzzle = null;
    public NickImgAsset nickAssets = null;
    public FriendSrcIconSprite friendSrcIcon = null;
    public CurveRecord curves = null;

    public ObjectCache activeIcon = null;
    public SpriteCache rewardAssets = null;
    public ObjectCache shopAssets = null; // shop item sprites by image name

    public GameObject uiMainPrefab = null;
    public GameObject uiMenuPrefab = null;
    public GameObject loadingPrefab = null;
    public GameObject emojiPrefab = null;
    public GameObject alertDialogPrefab = null;
    public GameObject friendsListPrefab = null;
    public GameObject globalCanvasPrefab = null;

    public GameObject secondBlackMask = null;

    private Dictionary<string,GameObject> _loadedPrefabDic = new Dictionary<string, GameObject>();

    private IEnumerator LoadAssetToGO(string assetPath, Action<GameObject> OnFinish,bool isNeedInst = false)
    {
        yield return LoadAsset<GameObject>(assetPath, (o) => OnFinish(o as GameObject), isNeedInst);
    }

    /// <summary>
    /// Waits for the async request, then passes on the loaded asset itself or, when isNeedInst is
    /// true, a new instance under container, so a component read from it survives scene loads.
    /// </summary>
    private IEnumerator LoadAsset<T>(string assetPath, Action<UnityEngine.Object> OnFinish, bool isNeedInst = false)
    where T : UnityEngine.Object
    {
        GameAssetRequest request = GameAssets.LoadAsync<T>(assetPath);
        yield return request;
        if (!isNeedInst)
        {
            OnFinish(request.asset);
        }
        else
        {
            GameObject goTemp = UnityEngine.Object.Instantiate(request.asset) as UnityEngine.GameObject;
            goTemp.transform.SetParent(this.container);
            OnFinish(goTemp);
        }
    }

    /// <summary>
    /// Bundles load before any asset and are skipped when simulated in the editor. Names are
    /// lower-cased, e.g. "Assets/Localization/English" becomes "assets/localization/english".
    /// </summary>
    public IEnumerator PreLoadAssets()
    {
        if (!AssetBundleManager.SimulateAssetBundleInEditor)
        {
            yield return AssetBundleManager.Load(("Assets/Platform/" + Global.platform).ToLower());
            yield return AssetBundleManager.Load(("Assets/Localization/" + Language.CurrentLanguage).ToLower());
        }

        yield return LoadAssetToGO("Common/GlobalCanvas", o => globalCanvasPrefab = o);
        yield return LoadAssetToGO("Common/SecondPopMask", o => secondBlackMask = o);
        yield return LoadAsset<Material>("Common/UIGrey", o => uiGreyMat = o as Material);
        yield return LoadAssetToGO("Common/CurveRecord", o => curves = o.GetComponent<CurveRecord>(), true);
        yield return TopTip.Initialize();
    }

    /// <summary>
    /// Holders whose components are read are instantiated; the UI, loading, emoji, wheel and
    /// friends-list entries stay prefabs for callers to instantiate, such as Global.loadingActive
    /// with loadingPrefab.
    /// </summary>
    public IEnumerator LoadAssets()
    {
        yield return LoadAsset<Material>("Common/Head", o => headMat = o as Material);
        yield return LoadAssetToGO("Common/TextureAssets/RewardAssets", o => rewardAssets = o.GetComponent<SpriteCache>(), true);
        yield return LoadAssetToGO("Common/TextureAssets/HeadAssets", o => heads = o.GetComponent<SpriteAssets>().sprites, true);
        yield return LoadAssetToGO("Common/TextureAssets/UnionFlagAssets", o => unionFlags = o.GetComponent<SpriteAssets>().sprites, true);
        yield return LoadAssetToGO("Common/TextureAssets/ShopAssets", o => shopAssets = o.GetComponent<ObjectCache>(), true);
        yield return LoadAssetToGO("Common/TextureAssets/PetIcon", o => petAndPropIcon = o.GetComponent<PetAndPropSpriteAssets>(), true);
        yield return LoadAssetToGO("Common/TextureAssets/vip", o => nickAssets = o.GetComponent<NickImgAsset>(), true);
        yield return LoadAssetToGO("Common/Loading", o => loadingPrefab = o);
        yield return LoadAssetToGO("Common/EmojiItem", o => emojiPrefab = o);
        yield return LoadAssetToGO("Common/UI/UI_Main", o => uiMainPrefab = o);
        yield return LoadAssetToGO("Common/UI/UI_Menu", o => uiMenuPrefab = o);
        yield return LoadAssetToGO("Common/Wheel/Wheel", o => wheelPrefab = o);
        yield return LoadAssetToGO("Common/TextureAssets/FriendSrcIcon", o => friendSrcIcon = o.GetComponent<FriendSrcIconSprite>(), true);
        yield return LoadAssetToGO("Common/FriendsList/FriendsList", o => friendsListPrefab = o);
    }

    private Transform _container = null;

    /// <summary>
    /// Marked DontDestroyOnLoad; if destroyed, it compares equal to null and is recreated.
    /// </summary>
    public Transform container
    {
        get
        {
            if (_container == null)
            {
                var go = new GameObject("GlobalAssets");
                _container = go.transform;
                GameObject.DontDestroyOnLoad(go);
            }
            return _container;
        }
    }

    /// <summary>
    /// Releases every prefab cached by LoadPrefab and empties the cache, so the next request loads
    /// again; pools are destroyed and nulled so their getters rebuild them. Coroutine-loaded fields
    /// are kept.
    /// </summary>
    public void Unload()
    {
        foreach (GameObject goTemp in _loadedPrefabDic.Values)
        {
            GameAssets.Unload(goTemp);
        }
        _loadedPrefabDic.Clear();
        if (_defendBombPool != null)
        {
            _defendBombPool.Destroy();
            _defendBombPool = null;
        }
        if (_buildingDamagePool != null)
        {
            _buildingDamagePool.Destroy();
            _buildingDamagePool = null;
        }
    }

    /// <summary>
    /// Loads synchronously on the first request for a path; later calls share the cached object.
    /// </summary>
    private GameObject LoadPrefab(string path)
    {
        GameObject goRet = null;
        if (!_loadedPrefabDic.TryGetValue(path,out goRet))
        {
            goRet = GameAssets.Load<GameObject>(path);
            _loadedPrefabDic.Add(path, goRet);
        }
        return goRet;
    }

    /// <summary>
    /// Both shield properties use one path and return the same cached prefab.
    /// </summary>
    public GameObject ShiledForAttackPrefab
    {
        get { return LoadPrefab("Sync/Sync_Shield/Shield"); }
    }

    public GameObject ShiledPrefab
    {
        get { return LoadPrefab("Sync/Sync_Shield/Shield"); }
    }

    public GameObject BuildingDestoryPrefab
    {
        get { return LoadPrefab("Sync/Sync_Island/BuildingDestory"); }
    }

    public GameObject Splash
    {
        get { return LoadPrefab("Sync/Sync_Island/Splash"); }
    }

    ObjectPool _defendBombPool = null;

    /// <summary>
    /// Built on first access from the cached prefab, and rebuilt after Unload.
    /// </summary>
    public ObjectPool DefendBombPool
    {
        get
        {
            if (_defendBombPool == null)
            {
                GameObject prefab = LoadPrefab("Sync/Sync_Island/DefendBomb");
                _defendBombPool = new ObjectPool(prefab, 1, false, true);
            }
            return _defendBombPool;
        }
    }

    ObjectPool _buildingDamagePool = null;

    public ObjectPool BuildingDamagePool
    {
        get
        {
            if (_buildingDamagePool == null)
            {
                GameObject prefab = LoadPrefab("Sync/Sync_Island/BuildingDamage");
                _buildingDamagePool = new ObjectPool(prefab, 5, false, true);
            }
            return _buildingDamagePool;
        }
    }

    /// <summary>
    /// Guests get the Connect item, others the Invite item, e.g.
    /// "Common/SocialListItem/InviteListItem". The clone has no parent; the caller places it.
    /// </summary>
    public SocialListItem CreatSocialListItem()
    {
        string strKey = !Global.isGuest ? "Invite" : "Connect";
        string strPrefabPath = string.Format("Common/SocialListItem/{0}ListItem", strKey);
        var go = LoadPrefab(strPrefabPath);
        var newGO = GameObject.Instantiate(go);
        SocialListItem item = newGO.GetComponent<SocialListItem>();
        return item;
    }
}
