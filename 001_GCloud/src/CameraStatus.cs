/// <summary>
/// 摄像机状态
/// </summary>
public enum CameraStatus
{
    /// <summary>
    /// Values are pinned in places, so order here is not numeric order.
    /// </summary>
    None,
    Free,               //自由状态

    ToIsland,           //正在开往岛屿
    Island,             //已经开往岛屿

    ToPlay,             //正在返回玩家所在岛屿
    Play,               //已经返回

    /// <summary>
    /// ToMapGold is 19 and MapGold is 18.
    /// </summary>
    ToMapGold = 19,     //正在开往金币世界
    MapGold = 18,       //已经开往金币世界

    ToMapAerialView = 25,    //正在开往上帝俯视视图
    MapAerialView = 26,      //已经开往上帝俯视视图

    /// <summary>
    /// Numbering resumes at 6 after Play (5). Attack through Seabed then take 7 to 17.
    /// </summary>
    ToAttack = 6,       //正在开往攻击点
    Attack,             //已经开往攻击点

    ToSteal,            //正在开往偷盗视角
    Steal,              //正在开往偷盗视角

    ToStealSelected,    //正在开往鱼塘视角
    StealSelected,      //正在开往鱼塘视角

    NewIsland,          // 视角移动到新岛

    ToFriend,           //正在开往好友视角
    Friend,             //正在开往好友视角

    Sky,                //天空场景视角
    Map,                //地图场景视角
    Seabed,             //海底场景视角

    /// <summary>
    /// ToNewIsland is 20, so ToSky to UiScene take 21 to 24, just below ToMapAerialView (25).
    /// </summary>
    ToNewIsland = 20,   //正在开往牛头怪岛

    ToSky,              //正在开往天空
    ToMap,              //正在开往地图
    ToSeabed,           //正在开往海底
    /// <summary>
    /// A member added here without a value becomes 25, the same as ToMapAerialView.
    /// </summary>
    UiScene,            //ui场景
}
