using UnityEngine;

/// <summary>
/// Marks the main scene's object of fixed assets and registers it in Global while it exists.
/// </summary>
public class MainSceneStaticAssets : MonoBehaviour
{
    private void Awake()
    {
        Global.mainSceneStaticAssets = this;
    }

    private void OnDestroy()
    {
        if (Global.mainSceneStaticAssets == this)
        {
            Global.mainSceneStaticAssets = null;
        }
    }
}
