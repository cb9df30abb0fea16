/// <summary>
/// Pairs a scene id with its map and main asset bundle names.
/// </summary>
public class ScenesAssets
{
    public int sceneId;
    public string mapSceneAssetBundle;
    public string mainSceneAssetBundle;
}
