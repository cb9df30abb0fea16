using System.IO;
using GameServer;
using LitJson;
using NetworkTestKit;
using UnityEngine;
using Xunit;

// Sign-in: a QQ login on the sign-in stand-in, the game's login request to the game's server stand-in, and what the game loads
// after it on its way into the main game.
public class LoginTests
{
    [Fact]
    public void AQQSignInLogsTheDevicesAccountInAndTheGameLoadsWhatItStartsWith()
    {
        using (Server server = TestGameSession.Open())
        {
            // The configs come from the server, not from an earlier run's cache
            string cache = Path.Combine(Application.persistentDataPath, "Config");
            if (Directory.Exists(cache)) Directory.Delete(cache, true);
            MsdkUtil.InitMsdk();
            EngineLoop.RunFrame();
            ILoginPlatform qq = LoginPlatformManager.Instance.SwitchPlatform(LoginType.QQ);
            LoginUserDataBase user = null;
            qq.Login(signedIn => user = signedIn, (isCancel, error) => { }, false);
            JsonData login = null;
            HTTP.Submit("game/login/", qq.CreateLoginForm(user), json => login = json);
            Assert.True(EngineLoop.RunUntil(() => login != null, 300));

            // As LoginMgr goes on after a ret 0: the login's listeners, the islands' bundle config, the super wheel's
            EventCenter.Invoke("LoginSuccess", login);
            CoroutineProxy.Start(AssetBundleManager.ParseIslandAssets(JsonUtils.GetString(login, "AssetBundles"), string.Empty));
            CoroutineProxy.Start(Wheel.Download_SuperWheelConfig());
            FucUnlockMgr unlocks = MonoSingleton<FucUnlockMgr>.Instance;
            Assert.True(EngineLoop.RunUntil(() => AssetBundleManager.isInitialized && PaymentData.IsDataBack() && unlocks.unlockDataList.Count > 0, 600));
            Player player = server.Players.Find(Global.userData.uid);
            Assert.Equal(Msdk.WGPlatform.Instance.WGGetLoginRecord().openId, player.Account);
            Assert.Equal(TencentDelegate.Instance.UserInfo.nickName, Global.userData.nick);
            Assert.Equal(player.Money, Global.userData.Money.Value);
            Assert.Equal(player.Levels.Length, Global.islandData.buildings.Length);
            Assert.Equal(GameServer.Wheel.PrizeTypes.Length, Global.wheelData.items.Length);
            Assert.Equal("island_1", AssetBundleManager.GetIslandAsset(1).islandAssetBundle);
            Assert.Equal("main_scene_1", AssetBundleManager.GetSceneAsset(MapUtil.GetSceneNumFromIslandNum(1)).mainSceneAssetBundle);
            Assert.False(unlocks.IsActOpen("pet"));

            // What the game start asks for
            EventCenter.Invoke("GameStart", null);
            Assert.True(EngineLoop.RunUntil(() => HandbookMgr.Instance.IsDataBack && Pet.maxLevel > 0, 300));
        }
    }
}
