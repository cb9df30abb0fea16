/// <summary>
/// Fills scene asset fields from one JSON scene entry. Parse maps the map_scene and main_scene file
/// names to bundle names and takes the island id range for sceneId. It reads the scene name under
/// the current language key, or under "English" if that key is absent, and passes each bundle and
/// file pair to setUrl.
/// </summary>
public class SceneAsset
{
    public string mapSceneAssetBundle;
    public string mainSceneAssetBundle;
    public int maxIslandId;
    public int minIslandId;
    public string SceneName;

    public void Parse(LitJson.JsonData json, int sceneId, UnityEngine.Events.UnityAction<string, string> setUrl)
    {
        string scene_name = JsonUtils.GetString(json, "map_scene", string.Empty);
        mapSceneAssetBundle = AssetBundleManager.GetBundleNameByFileName(scene_name);
        string scene_name2 = JsonUtils.GetString(json, "main_scene", string.Empty);
        mainSceneAssetBundle = AssetBundleManager.GetBundleNameByFileName(scene_name2);
        maxIslandId = AssetBundleManager.GetMaxIslandNumInScene(sceneId);
        minIslandId = AssetBundleManager.GetMinIslandNumInScene(sceneId);
        SceneName = JsonUtils.GetString(json, json.Keys.Contains(Language.CurrentLanguage) ? Language.CurrentLanguage : "English", string.Empty);
        setUrl(mapSceneAssetBundle, scene_name);
        setUrl(mainSceneAssetBundle, scene_name2);
    }
}
