/// <summary>
/// Names the events that parts of the world map raise and listen for. They cover ship upgrades,
/// fish collecting and its animations, viewing or building islands, leaving for the main scene or
/// the miner island, and the steps of hiding and showing the map world. Each value is its field
/// name prefixed with the class name, which keeps the keys apart from other events. The fields are
/// static but not readonly or const, so their values can be reassigned at run time.
/// </summary>
public class MapInnerEvent
{
    //event
    public static string ShowShipLevelUpEffect = "MapInnerEvent.ShowShipLevelUpEffect";
    public static string WantUpgradeShip = "MapInnerEvent.WantUpgradeShip"; //请求升级船
    public static string GoBackToMainSceneClick = "MapInnerEvent.GoBackToMainSceneClick";

    //前往挖矿岛
    public static string GoToMinerIslandClick = "MapInnerEvent.GoToMinerIslandClick";

    //前往主场景建造界面
    public static string GoToMainSceneBuild = "MapInnerEvent.GoToMainSceneBuild";

    public static string WantCollectFish = "MapInnerEvent.WantCollectFish";
    public static string PlayFishCollectingFlyAnimation = "MapInnerEvent.PlayFishCollectingFlyAnimation";
    public static string PlayCollectFishSucceedAnimationAfterRequest = "MapInnerEvent.PlayCollectFishSucceedAnimationAfterRequest";

    public static string PlayStarFlyAnimation = "MapInnerEvent.PlayStarFlyAnimation";

    public static string WantViewOrBuildIsland = "MapInnerEvent.WantViewOrBuildIsland";

    public static string PreHideMapWorld = "MapInnerEvent.PreHideMapWorld";
    public static string PreShowMapWorld = "MapInnerEvent.PreShowMapWorld";
    public static string HideMapWorldGameObject = "MapInnerEvent.HideMapWorldGameObject";
    public static string ShowMapWorldGameObject = "MapInnerEvent.ShowMapWorldGameObject";

    /// <summary>
    /// 隐藏临时弹出的二级界面，包括FriendHeadUi/ShipUpgradeUi/PanelViewSelect
    /// </summary>
    public static string HideTempPopupUi = "MapInnerEvent.HideTempPopupUi";

    public static string FishCollectDataUpdated = "MapInnerEvent.FishCollectDataUpdated";
}
