using GameServer;
using UnityEngine;
using Xunit;

// Sign-in, as the main game's fixture does it from the start: the sign-in stand-in's QQ account, the game's login request to
// the game's server stand-in, and what the game loads after it on its way into the main game.
[Collection("Main game")]
public class LoginTests
{
    readonly MainGame game;

    public LoginTests(MainGame game)
    {
        this.game = game;
    }

    [Fact]
    public void AQQSignInLogsTheDevicesAccountInAndTheMainGameShowsItsPlayer()
    {
        Player player = game.Player;
        Assert.Equal(Msdk.WGPlatform.Instance.WGGetLoginRecord().openId, player.Account);
        Assert.Equal(TencentDelegate.Instance.UserInfo.nickName, Global.userData.nick);
        Assert.Equal(player.Money, Global.userData.Money.Value);
        Assert.Equal(player.Levels.Length, Global.islandData.buildings.Length);
        Assert.Equal(GameServer.Wheel.PrizeTypes.Length, Global.wheelData.items.Length);
        Assert.NotNull(Global.selfIsland);
        Assert.NotNull(Object.FindObjectOfType<UIMenu>());
        Assert.Equal("island_1", AssetBundleManager.GetIslandAsset(1).islandAssetBundle);
        // What the game start asks for
        Assert.True(EngineLoop.RunUntil(() => HandbookMgr.Instance.IsDataBack && Pet.maxLevel > 0, 300));
    }
}
