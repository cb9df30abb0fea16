using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;

// The main game of a player from before: on the second island with four buildings at their top level (45 stars, and the
// functions they open, open), holding a mini shield; the second player, a friend, is a star ahead
[CollectionDefinition("Veteran player")]
public class VeteranPlayerCollection : ICollectionFixture<VeteranPlayer>
{
}

public sealed class VeteranPlayer : KnownPlayer
{
    public const int Stars = 45;

    public VeteranPlayer() : base(Before)
    {
    }

    static void Before(Player player, Player second)
    {
        MainGame.Build(player, Stars);
        foreach (JsonNode function in Configs.FunctionUnlock()["ary"].AsArray())
            if ((int)function["star"] <= Stars) player.OpenFunctions.Add((string)function["id"]);
        player.Props["miniShield"] = 1;
        MainGame.Build(second, Stars + 1);
        GameServer.Friends.MakeFriends(player, second);
    }
}

[Collection("Veteran player")]
public class VeteranTests
{
    readonly VeteranPlayer game;

    public VeteranTests(VeteranPlayer game)
    {
        this.game = game;
    }

    // The offer's button (its shop pack from paycenter/list/) opens its window; the purchase goes to billing, which answers
    // unpaid: nothing is delivered
    [Fact]
    public void TheFirstPurchaseOfferOpensFromItsButtonAndIsNeverDelivered()
    {
        long money = game.Player.Money;
        MainGame.Steps("tap " + DungeonTests.ActButton("firstPay"));
        Assert.True(EngineLoop.RunUntil(() => UIFirstPay.mInstance != null && UIFirstPay.popUp.visible && !UIFirstPay.mInstance.loading.activeSelf, 60 * 10));
        string window = MainGame.PathOf(UIFirstPay.mInstance.transform);
        Assert.Equal("50", MainGame.Text(window + "/itemNum1"));

        TopTip before = Object.FindObjectOfType<TopTip>();
        MainGame.Steps("tap " + window + " UIFirstPay.BuyDelegate");
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<TopTip>() != null && Object.FindObjectOfType<TopTip>() != before && !PayController.LoadingActive, 60 * 5));
        Assert.Equal(money, game.Player.Money);
        MainGame.Steps("tap " + window + " UIFirstPay.CloseBtnDelegate", "wait 2");
        Assert.False(UIFirstPay.popUp.visible);
    }

    // The build panel's mini shield button picks a building, and its window's OK shields it; with none left the button hides
    [Fact]
    public void AMiniShieldGoesOnABuildingFromTheBuildPanel()
    {
        IslandTests.OpenBuildPanel();
        MainGame.Steps("tap UIIslandUpgrade(Clone)/miniShieldButton", "tap UIIslandUpgrade(Clone)/buildButtons0", "wait 2", "tap UIUseMiniShield(Clone)/okBtn", "wait 2");
        Assert.Equal(new[] { 1 }, game.Player.MiniShielded);
        Assert.True(GameObject.Find("UIIslandUpgrade(Clone)/miniShieldMarks0").activeInHierarchy);
        Assert.False(PlayerInput.Find("UIIslandUpgrade(Clone)/miniShieldButton").activeInHierarchy);
        IslandTests.CloseBuildPanel();
    }

    // A star short of the second player's, nothing shows; the build that passes him opens the reward for it, paid once
    [Fact]
    public void PassingTheSecondPlayersStarsOpensItsRewardWhichPaysOnce()
    {
        Player second = game.Server.Players.Second;
        Assert.Equal(second.Uid, game.Player.BeyondUid);
        Assert.Null(Object.FindObjectOfType<BeyondFriendReward>());
        IslandTests.OpenBuildPanel();
        MainGame.Steps("tap UIIslandUpgrade(Clone)/buildButtons4", "wait 3");
        IslandTests.CloseBuildPanel();
        Assert.Equal(second.Stars, Global.userData.stars);
        Assert.True(EngineLoop.RunUntil(() => PlayerInput.Find("BeyondFriendReward(Clone)/RewardButton") != null && PlayerInput.Find("BeyondFriendReward(Clone)/RewardButton").activeInHierarchy, 60 * 10));

        long money = game.Player.Money;
        MainGame.Steps("tap BeyondFriendReward(Clone)/RewardButton BeyondFriendReward.OnClick", "wait 2");
        Assert.Equal(money + GameServer.Friends.BeyondMoney, game.Player.Money);
        Assert.Contains(second.Uid, game.Player.BeyondRewarded);
        UIManager.Instance.CloseWin(WinID.UIDisplayReward);
    }
}

// A VIP, whose reward of the day the game asks as it starts (its own launch: the reward window can't end on a blank one, and
// the game's queue of windows waits on it for the rest of the session)
[CollectionDefinition("VIP player")]
public class VipPlayerCollection : ICollectionFixture<VipPlayer>
{
}

public sealed class VipPlayer : KnownPlayer
{
    public VipPlayer() : base((player, second) => player.Props["vip"] = 30 * 24 * 3600)
    {
    }
}

[Collection("VIP player")]
public class VipTests
{
    readonly VipPlayer game;

    public VipTests(VipPlayer game)
    {
        this.game = game;
    }

    [Fact]
    public void TheVipsRewardOfTheDayIsGivenAtTheGameStart()
    {
        Assert.True(EngineLoop.RunUntil(() => UIManager.Instance.IsWinShowing(WinID.UIDisplayReward), 60 * 30));
        Assert.Single(game.Server.Requests, r => r.Path == "props/reward/");
        Assert.Equal(game.Player.MaxEnergy + Props.VipEnergy, game.Player.Energy);
    }
}
