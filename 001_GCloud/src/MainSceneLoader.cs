using System.Collections;
using UnityEngine;

/// <summary>
/// Fills the main scene's background once the scene is loaded: the prefab of the scene's fixed
/// assets (which registers itself as Global.mainSceneStaticAssets) goes under this object.
/// </summary>
public class MainSceneLoader : MonoBehaviour
{
    private const string StaticAssetsPath = "Common/MainScene/MainSceneStaticAssets";

    private GameAssetRequest _request;

    public IEnumerator Initialize()
    {
        _request = GameAssets.LoadAsync<GameObject>(StaticAssetsPath);
        yield return _request;
        GameObject go = Instantiate(_request.asset as GameObject);
        go.transform.SetParent(transform, false);
    }

    private void OnDestroy()
    {
        if (_request != null)
            _request.Unload();
    }
}
