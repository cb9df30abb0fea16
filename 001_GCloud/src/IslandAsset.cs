using LitJson;

/// <summary>
/// Bundles and settings of one island from the asset bundle config: island, island UI, map and
/// wheel bundles, the scene it belongs to, its localized name and a list of int settings read
/// with GetConfig.
/// </summary>
public class IslandAsset
{
    public string islandAssetBundle;
    public string uiIslandAssetBundle;
    public string mapAssetBundle;
    public string wheelAssetBundle;
    public int sceneIndex;
    public string islandName = string.Empty;
    private int[] _configs = new int[0];

    /// <summary>
    /// Reads one "island" entry and reports each bundle with its source file name through setUrl.
    /// </summary>
    public void Parse(JsonData json, UnityEngine.Events.UnityAction<string, string> setUrl)
    {
        string island = JsonUtils.GetString(json, "island", string.Empty);
        string uiIsland = JsonUtils.GetString(json, "ui_island", string.Empty);
        string map = JsonUtils.GetString(json, "map", string.Empty);
        string wheel = JsonUtils.GetString(json, "wheel", string.Empty);
        islandAssetBundle = AssetBundleManager.GetBundleNameByFileName(island);
        uiIslandAssetBundle = AssetBundleManager.GetBundleNameByFileName(uiIsland);
        mapAssetBundle = AssetBundleManager.GetBundleNameByFileName(map);
        wheelAssetBundle = AssetBundleManager.GetBundleNameByFileName(wheel);
        sceneIndex = JsonUtils.GetInt(json, "scene", 1);
        // The same fallback as SceneAsset: the current language, else "English".
        islandName = JsonUtils.GetString(json, json.Keys.Contains(Language.CurrentLanguage) ? Language.CurrentLanguage : "English", string.Empty);

        JsonData configs = JsonUtils.GetJson(json, "config");
        int count = configs != null ? configs.Count : 0;
        _configs = new int[count];
        for (int i = 0; i < count; ++i)
        {
            _configs[i] = (int)configs[i];
        }

        setUrl(islandAssetBundle, island);
        setUrl(uiIslandAssetBundle, uiIsland);
        setUrl(mapAssetBundle, map);
        if (!string.IsNullOrEmpty(wheel))
            setUrl(wheelAssetBundle, wheel);
    }

    /// <summary>
    /// A setting the config leaves out reads as 0.
    /// </summary>
    public int GetConfig(IslandAssetConfig config)
    {
        int index = (int)config;
        return index < _configs.Length ? _configs[index] : 0;
    }
}
