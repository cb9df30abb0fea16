/*
 * Holds the game's global settings as static fields, most of them constants fixed at declaration.
 * The static constructor then fills the platform-dependent values by branching on Global.platform,
 * with one branch for Oasis and one for Tencent. On any other platform, iOSAppId,
 * PackedAssetBundles and Base64EncodedPublicKey stay null, TimeZone stays 0 and BuglyAppId keeps
 * its empty initializer. IsRemoteModuleEnable combines the private RemoteModule mode with the
 * release flag from GameSettings.
 */
using System;
using UnityEngine;
using XLua;

public static class Config
{
    // debug used: 版本号会在导出工程时设置成为具体的版本号
    public static readonly string AndroidDebugVersion = "1.3.1";

    // limit FPS
    public static readonly int TargetFrameRate = 45;
    public static readonly string SyncFolder = "assets/sync/";

    public static readonly string AssetBundlePath = "AssetBundles";
    public static readonly string AssetBundlesConfig = "AssetBundlesConfig.json";
    public static readonly string GameAssetsDirectory = "Assets/Exportables/Assets/";
    /// <summary>
    /// Not readonly, so other code can replace the list after the static constructor has set it.
    /// </summary>
    public static string[] PackedAssetBundles;

    // whether let our system know the bundle location by loading @AssetBundles
    public static readonly bool UseManifest = true;
    // whether to use OasisSDK
    public static readonly bool UseOasisSDK = false;
    // This version has the friends feature (friend tab, FriendsController).
    public static readonly bool FriendEnabled = true;

    // UI TWeen
    public static readonly float MainUITweenDuration = 0.4f;

    // 每次登录超时时间():
    public static readonly double ReloginTime = 600;

    // 每次更新的超时时间
    public static readonly double UpdateTime = 180;

    // 可以拿来存东西的硬盘空间
    public static readonly long MaximumAvailableDiskSpace = 200 * 1024 * 1024;


    /// <summary>
    /// Only a flag is stored here; no code in this class reads it.
    /// </summary>
    public static readonly bool OnlyCahcePackedIsland = true;

    // 游戏中全局的超时时间配置
    public static float DefaultTimeout = 10f;
    /// <summary>
    /// Unlike DefaultTimeout, which has no readonly modifier and can be changed at runtime, this
    /// value is fixed.
    /// </summary>
    public static readonly float LoginTimeout = 12f;
    public static readonly float LoadBundleConfigTimeout = 10f;

    // 最大邀请的游戏好友数
    public static int InvitableFriendMaxCount = 300;

    // 头像数
    public static int HeadCount = 21;

    // 公会徽标数
    public static int UnionFlagCount = 20;

    // 本地存储用到的key
    public static readonly string UserDataKey = "braroliaBoOmIsland2016";

    // 苹果平台的公钥
    public static readonly string Base64EncodedPublicKey;

    // 当地的时区设置
    public static int TimeZone;

    // 信鸽的ios的AppID
    public static readonly string iOSAppId;

    /// <summary>
    /// C# allows a readonly static field to be reassigned inside the static constructor, so this
    /// initializer is only the value used when neither branch sets a different one.
    /// </summary>
    public static readonly string BuglyAppId = string.Empty;
    /// <summary>
    /// With Disable, IsRemoteModuleEnable returns false in every environment: it is not
    /// ReleaseOnly, so the first clause fails, and it is not AlwaysEnable, so the second fails too.
    /// </summary>
    private static readonly RemoteModuleEnable RemoteModule = RemoteModuleEnable.Disable;
    public static readonly string[] RemoteModuleNames = new string[]
    {
        "dungeon",
        "union",
        "angrybird"
    };

    public static readonly string CubeApmAppID = "YOUR_APM_APP_ID";
    /// <summary>
    /// Static initializers run in textual order, so this line must stay below CubeApmAppID and
    /// UserDataKey. If it moved above them, it would read them while they were still null.
    /// </summary>
    public static readonly string XOR_KEY_FOR_IM = CubeApmAppID + "_" + UserDataKey;

    /// <summary>
    /// Runs after all field initializers, so values assigned here override the declared defaults.
    /// </summary>
    static Config()
    {
        // 易接接口
        if (Global.platform == Platform.Oasis)
        {
            // 神魔大陆正式App id
            iOSAppId = "YOUR_IOS_APP_ID";
            // The Oasis list has 19 names: map_1 to map_5, island_1 to island_5, the scene
            // bundles, and the two lz4 bundles.
            PackedAssetBundles = new string[] {
                "map_1",
                "map_2",
                "map_3",
                "map_4",
                "map_5",
                "island_1",
                "island_2",
                "island_3",
                "island_4",
                "island_5",
                "ui_island_1",
                "map_scene_1",
                "map_scene_2",
                "map_scene_3",
                "main_scene_1",
                "main_scene_2",
                "main_scene_3",
                "lz4_audios",
                "lz4_debuger"
            };

            Base64EncodedPublicKey = "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAgp5tZ7sGnfM2FAX5JwTg91xyKSb4tgDFTxJA/yIeuE3NzoKqy8CY2GEsiX8QBm2VUoDzzxABw6jUrJJcd8+9jeyL2XgE0R0j8+RSVC1n+OSULSCFohpohldaX2jS5bS2uSqcwu8LCcud+oE+XDk4Hsdtq67BnumGlhSYxkAqlOfFEFGHQMsCRh29jjG9H6bNTXqOZbqUwyPe3oTgS8auxoXdjRiO98kdxSWI9xQcp2xOG3qTyGx8JjJIsQ9MjnMdft2xNZzWNBde4xNfVeJsg2pZu55m1S/Z+Uo6bqXfMPbvecNA1pH3RbACtNoK6kpOOvTPtYEsmPp7QAQeUSUAqwIDAQAB";

            // 当地的时区设置
            TimeZone = 1; //本地-做了归一化，代表正式东八区。外网测试东七区，外网正式东八区

            // Application.platform reports the running player, so an editor or desktop run takes
            // the else branch and gets no Bugly ID.
            if (Application.platform == RuntimePlatform.Android)
            {
                BuglyAppId = "YOUR_BUGLY_ANDROID_APP_ID";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BuglyAppId = "YOUR_BUGLY_IOS_APP_ID";
            }
            else
            {
                BuglyAppId = string.Empty;
            }

        }
        // 腾讯接口
        else if (Global.platform == Platform.Tencent)
        {
            // 神魔大陆正式App id
            iOSAppId = "YOUR_IOS_APP_ID_TENCENT";

            // 腾讯不需要重打包--map3 island3 sound5
            PackedAssetBundles = new string[] {
                "map_1",
                "map_2",
                "map_3",
                "island_1",
                "island_2",
                "island_3",
                "ui_island_1",
                "map_scene_1",
                "map_scene_2",
                "map_scene_3",
                "main_scene_1",
                "main_scene_2",
                "main_scene_3",
                "handbook_page_0",
                "handbook_page_1",
                "handbook_page_2",
                "lz4_audios",
                "lz4_debuger"
            };

            // Empty rather than null here, while platforms other than Oasis and Tencent leave the
            // key null.
            Base64EncodedPublicKey = string.Empty; //不用

            // 腾讯不需要Bugly上报——腾讯自己准备日志报告工具
            BuglyAppId = string.Empty;

            // bugly要求的时区区域
            TimeZone = 8;
        }
    }

    public static bool IsRemoteModuleEnable()
    {
        // Both conditions must hold for ReleaseOnly: ReleaseOnly on a non-release environment
        // gives false. AlwaysEnable returns true without reading GameSettings.
        return (GameSettings.Instance.IsReleaseEnv && RemoteModule == RemoteModuleEnable.ReleaseOnly) ||
               RemoteModule == RemoteModuleEnable.AlwaysEnable;
    }
}
