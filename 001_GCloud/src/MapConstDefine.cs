/// <summary>
/// Holds shared constants for the world map: the resource paths handed to the asset loader for the
/// map's UI panels, world, animations and guide, plus the map's center line X of 200 and a ship
/// level cap of 3.
/// </summary>
public class MapConstDefine
{
    //UI
    public const string MapMainUIAssetPath = "Map/UIMapMain";

    public const string MapWorldAssetPath = "Map/MapWorld";
    public const string MapFriendHeadUiPath = "Map/UIMapFriendHead";
    public const string MapShipUpgradeUiPath = "Map/UIMapShipUpgrade";
    public const string MapLoadResConfirmUiPath = "Map/UIMapLoadResConfirm";
    public const string MapAerialViewUiPath = "Map/UIMapAerialView";

    public const string MapFishCollectingAnimation = "Map/MapFishCollectingAnimation";
    public const string FindNewIslandPath = "Map/FindNewIslandPath";

    /// <summary>
    /// 世界地图新手引导
    /// </summary>
    public const string MapGuide = "Guide/MapGuide";

    //world map
    public const float CenterLineX = 200f;
    public const int ShipMaxLevel = 3;
}
