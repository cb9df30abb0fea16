using System;
using GameServer;
using UnityEngine;
using Xunit;

// Fishing as a player opens it: the stars of the fisher function and the three functions before it open, little money. The
// unlock starts the map's guide, which leads to the first island's ship: a ship bought, a fish the ship brings collected;
// the next ship, dearer than the money left, is refused by the game.
[CollectionDefinition("Fisher player")]
public class FisherPlayerCollection : ICollectionFixture<FisherPlayer>
{
}

public sealed class FisherPlayer : KnownPlayer
{
    public const int Money = 1500;

    public FisherPlayer() : base((player, second) =>
    {
        Open(player, "fisher", false);
        player.Money = Money;
    })
    {
    }
}

[Collection("Fisher player")]
public class FishingTests
{
    const string Ship = "tap MapWorld(Clone)/_objIslandRoot/Island#1/m_ShipPosition/_shipPrefab(Clone)/[IslandShip]";

    readonly FisherPlayer game;

    public FishingTests(FisherPlayer game)
    {
        this.game = game;
    }

    [Fact]
    public void TheMapsGuideLeadsToAShipWhoseFishAreCollectedAndTheNextShipIsBeyondTheMoney()
    {
        Player player = game.Player;
        // The sign-in's unlock guide shows on the unlock button a moment after the buttons are there, and ends on its tap
        MainGame.Steps("wait 3", "tap " + DungeonTests.ActButton("unlock"), "wait 3", "tap UIFucUnlockAni(Clone)/_starUnlockBtn", "wait 12");
        Assert.Contains("fisher", player.OpenFunctions);
        MainGame.Steps("tap UI_Menu/menuContainer UIMenu.clickDelegate type=menuEvt targetName=Map", "wait 15");
        Assert.Equal(CameraStatus.Map, Global.camera.status);
        MainGame.Steps(Ship, "wait 5",
            "tap UIMapShipUpgrade(Clone)/ShipUpgradeItem#0/_buttonForClick", "wait 10");
        Assert.Equal(1, player.ShipLevels[0]);
        Assert.Equal(FisherPlayer.Money - GameServer.Map.ShipPrice(1, 1), player.Money);

        MainGame.Steps("wait 60", "tap UIMapMain(Clone)/_componentFishCollecting/_buttonTakeCollected", "wait 10");
        Assert.True(player.Props["fish"] >= 1);
        Assert.Equal(player.Props["fish"].ToString(), MainGame.Text("UIMapMain(Clone)/_componentUserFishCount/_textUserFishCount"));

        MainGame.Steps("wait 5", Ship, "wait 5", "tap UIMapShipUpgrade(Clone)/ShipUpgradeItem#1/_buttonForClick", "wait 3");
        Assert.Single(game.Server.Requests, r => r.Path == "bigMap/buy");
        Assert.Equal(1, player.ShipLevels[0]);

        // A second change of the fish while the count still runs to the first: it runs on to the last, its pulse back to size
        Transform count = GameObject.Find("UIMapMain(Clone)/_componentUserFishCount/_textUserFishCount").transform;
        Vector3 size = count.localScale;
        Global.userData.Fish.Value += 1;
        MainGame.Steps("wait 0.5");
        Global.userData.Fish.Value += 1;
        MainGame.Steps("wait 2");
        Assert.Equal(Global.userData.Fish.Value.ToString(), MainGame.Text("UIMapMain(Clone)/_componentUserFishCount/_textUserFishCount"));
        Assert.Equal(size, count.localScale);
    }
}

// The map's gold mine and the slingshot, each on its own launch of a player who opened them in an earlier session: the six
// functions up to the slingshot open, the slingshot's first snowballs and a shot set of pieces (one of each of the first
// three kinds)
[CollectionDefinition("Mine player")]
public class MinePlayerCollection : ICollectionFixture<MapPlayer>
{
}

[CollectionDefinition("Slingshot player")]
public class SlingshotPlayerCollection : ICollectionFixture<MapPlayer>
{
}

public sealed class MapPlayer : KnownPlayer
{
    public MapPlayer() : base((player, second) =>
    {
        Open(player, "slingshot", true);
        GameServer.Slingshot.Open(player);
        for (int piece = 0; piece < 3; piece++) player.Pieces[piece] = 1;
    })
    {
    }
}

// The mine from the menu: two levels bought, the gold they make collected; the third level, dearer than the money left, is
// refused by the game (it offers the money packs instead, whose purchase goes to billing)
[Collection("Mine player")]
public class MapGoldTests
{
    const string LevelUp = "tap UI_MapGold(Clone)/levelUpgrade UIMapGold.LevelUp";

    readonly MapPlayer game;

    public MapGoldTests(MapPlayer game)
    {
        this.game = game;
    }

    [Fact]
    public void TheMineIsBoughtItsGoldCollectedAndALevelBeyondTheMoneyIsRefused()
    {
        Player player = game.Player;
        long money = player.Money;
        MainGame.Steps("tap UI_Menu/button UIMenu.ToggleMenu", "wait 1", "tap UI_Menu/_goldItem UIMenu.clickDelegate type=menuEvt targetName=Gold",
            "wait 8", LevelUp, "wait 3", LevelUp, "wait 3");
        Assert.Equal(2, player.MineLevel);
        money -= MapGold.Price(player, 1) + MapGold.Price(player, 2);
        Assert.Equal(money, player.Money);
        Assert.Equal("2", MainGame.Text("UI_MapGold(Clone)/curLevel"));

        MainGame.Steps("wait 120", "tap UI_MapGold(Clone)/claim UIMapGold.Claim", "wait 3");
        Assert.True(player.Money > money + 100);

        MainGame.Steps(LevelUp, "wait 3");
        Assert.Equal(2, Array.FindAll(game.Server.Requests, r => r.Path == "mineShell/buy/").Length);

        // The packs it offers are bought with diamonds, which the player lacks: the first opens the diamonds' purchase, which
        // the billing stand-in answers unpaid (the game's tip), and no diamond comes
        MainGame.Steps("tap UI_QuickPayment/_listItems0 UIQuickPayment.Buy 1", "wait 1");
        Assert.Equal("60", MainGame.Text("UIPayVerify(Clone)/_count"));
        Assert.True(ShopAndActivityJobTests.ShowsATip("tap UIPayVerify(Clone) UIPayVerify.OnBtnBuyCLick"));
        Assert.Equal(0, player.Diamond);
        Assert.Equal(0, Global.userData.Diamond.ValueInt);
        MainGame.Steps("tap UIPayVerify(Clone) UIPayVerify.HidePanel", "wait 2");
    }
}

// The slingshot from its activity button: its window with the snowballs held, a set of pieces traded for its reward; a set
// whose pieces the player lacks is refused by the game
[Collection("Slingshot player")]
public class SlingshotTests
{
    const string Exchange = "AngryBirdExchangePanel(Clone)";

    readonly MapPlayer game;

    public SlingshotTests(MapPlayer game)
    {
        this.game = game;
    }

    [Fact]
    public void TheSlingshotsWindowTradesASetOfPiecesAndRefusesASetNotHeld()
    {
        Player player = game.Player;
        long money = player.Money;
        MainGame.Steps("tap " + DungeonTests.ActButton("slingshot"), "wait 8");
        Assert.Equal(GameServer.Slingshot.FirstSnowballs.ToString(), MainGame.Text("AngryBirdView(Clone)/mainUI/birdCount"));

        MainGame.Steps("tap AngryBirdView(Clone)/mainUI AngryBirdMainUI.OnExchangeClick", "wait 3",
            "tap " + Exchange + "/list/itemPrefab(Clone)/exchangeBtn AngryBirdExchangeItem.OnClick", "wait 2",
            "tap " + Exchange + "/rewardPanel/rewardBtn AngryBirdRewardPanel.Reward", "wait 3");
        Assert.Equal(new[] { 0, 0, 0 }, player.Pieces[0..3]);
        Assert.True(player.Money > money);

        MainGame.Steps("tap " + Exchange + "/list/itemPrefab(Clone)#2/exchangeBtn AngryBirdExchangeItem.OnClick", "wait 2",
            "tap " + Exchange + "/rewardPanel/rewardBtn AngryBirdRewardPanel.Reward", "wait 2");
        Assert.Single(game.Server.Requests, r => r.Path == "action/reward/");
    }
}
