using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The player's island from the main game, as the README's lines play it: the menu's Build turns the camera to the island and
// opens the build panel, where a tap on a building buys its next level.
[Collection("Main game")]
public class IslandTests
{
    const string Panel = "UIIslandUpgrade(Clone)/";
    readonly MainGame game;

    public IslandTests(MainGame game)
    {
        this.game = game;
    }

    // The level is a star more, as the client counts stars, and the HUD shows them
    [Fact]
    public void ATapOnABuildingInTheBuildPanelBuysItsNextLevelForItsPriceAndAStar()
    {
        Player player = game.Player;
        int building = Array.FindIndex(player.Levels, level => level < Player.BuildingMaxLevel - 1);
        int before = player.Levels[building], stars = player.Stars;
        long money = player.Money;
        OpenBuildPanel();

        PlayerInput.Step("tap " + Panel + "buildButtons" + building);
        Assert.True(EngineLoop.RunUntil(() => !Global.busy && Text("levelTexts" + building) == (before + 1).ToString(), 600));
        Assert.Equal(before + 1, player.Levels[building]);
        Assert.Equal(money - Islands.Price(player.IslandId, building, before + 1), player.Money);
        Assert.Equal(player.Money, Global.userData.Money.Value);
        Assert.Equal(Utils.ShortenMoney(Islands.Price(player.IslandId, building, before + 2)), Text("priceTexts" + building));
        Assert.Equal(stars + 1, player.Stars);
        Assert.Equal(player.Stars, Global.userData.stars);

        CloseBuildPanel();
    }

    // The menu's Map flies the camera over the big map, where the island's ship is locked till fishing opens; the map's aerial
    // view shows how far the player has come, and two fingers pinching together zoom it out
    [Fact]
    public void TheMapsAerialViewShowsTheIslandsReachedAndAPinchZoomsItOut()
    {
        PlayerInput.Step("tap UI_Menu/button UIMenu.ToggleMenu");
        PlayerInput.Step("wait 1");
        PlayerInput.Step("tap UI_Menu/menuContainer UIMenu.clickDelegate type=menuEvt targetName=Map");
        Assert.True(EngineLoop.RunUntil(() => Global.camera.status == CameraStatus.Map && !Global.locked, 1200));
        Assert.Contains(game.Server.Requests, request => request.Path == "bigMap/getData");
        // The island's fishing ship, tapped in the scene, is locked until the fishing function opens: the game's tip
        PlayerInput.Step("tap MapWorld(Clone)/_objIslandRoot/Island#1/m_ShipPosition/_shipPrefab(Clone)/[IslandShip]");
        Assert.False(Global.userData.MapIsOpen);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<TopTip>());

        PlayerInput.Step("tap UIMapMain(Clone)/_buttonGotoMapAerialView");
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("UIMapAerialView(Clone)/_textProgress") != null, 600));
        Assert.Equal("<color=#FFF115>" + game.Player.IslandId + "</color>/" + game.Player.MaxIslandId, MainGame.Text("UIMapAerialView(Clone)/_textProgress"));
        Transform map = GameObject.Find("UIMapAerialView(Clone)/_rtOprRoot").transform;
        float scale = map.localScale.x;
        PlayerInput.Step("pinch 0.5");
        Assert.True(map.localScale.x < scale);

        PlayerInput.Step("tap UIMapAerialView(Clone)/_buttonGoBack");
        Assert.True(EngineLoop.RunUntil(() => Global.camera.status == CameraStatus.Map && GameObject.Find("UIMapAerialView(Clone)") == null, 600));
        PlayerInput.Step("tap UIMapMain(Clone)/_buttonGoBackToMain");
        Assert.True(EngineLoop.RunUntil(() => Global.camera.status == CameraStatus.Play && !Global.busy, 1200));
    }

    // The map's fish button opens its window, a pack of fish for diamonds; the buy with too few opens the diamonds' purchase,
    // which billing answers unpaid: nothing is traded and no diamond comes
    [Fact]
    public void TheMapsFishButtonOffersFishWhoseBuyWithTooFewDiamondsOpensTheirPurchase()
    {
        const string window = "QuickBuyProp(Clone)";
        int diamonds = game.Player.Diamond, trades = game.Server.Requests.Count(r => r.Path == "paycenter/midasPay/");
        MainGame.Steps("tap UI_Menu/button UIMenu.ToggleMenu", "wait 1", "tap UI_Menu/menuContainer UIMenu.clickDelegate type=menuEvt targetName=Map");
        Assert.True(EngineLoop.RunUntil(() => Global.camera.status == CameraStatus.Map && !Global.locked, 1200));
        MainGame.Steps("tap UIMapMain(Clone)/_buttonBuyFish", "wait 3");
        GameObject shown = PlayerInput.Find(window);
        Assert.True(shown.activeInHierarchy);
        Assert.Equal("100", MainGame.Text(window + "/count"));
        Assert.Equal("10", MainGame.Text(window + "/price"));
        Assert.True(int.Parse(MainGame.Text(window + "/price")) > diamonds);

        MainGame.Steps("tap " + window + "/buyButton", "wait 2");
        Assert.False(shown.activeInHierarchy);
        Assert.Equal("60", MainGame.Text("UIPayVerify(Clone)/_count"));
        MainGame.Steps("tap UIPayVerify(Clone) UIPayVerify.OnBtnBuyCLick", "wait 0.5");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<TopTip>());
        MainGame.Steps("wait 3", "tap UIPayVerify(Clone) UIPayVerify.HidePanel", "wait 2");
        Assert.Equal(diamonds, game.Player.Diamond);
        Assert.Equal(diamonds, Global.userData.Diamond.ValueInt);
        Assert.Equal(trades, game.Server.Requests.Count(r => r.Path == "paycenter/midasPay/"));

        PlayerInput.Step("tap UIMapMain(Clone)/_buttonGoBackToMain");
        Assert.True(EngineLoop.RunUntil(() => Global.camera.status == CameraStatus.Play && !Global.busy, 1200));
    }

    internal static void OpenBuildPanel()
    {
        PlayerInput.Step("tap UI_Menu/button UIMenu.ToggleMenu");
        PlayerInput.Step("wait 1");
        PlayerInput.Step("tap UI_Menu/menuContainer UIMenu.clickDelegate type=menuEvt targetName=Build");
        Assert.True(EngineLoop.RunUntil(() => UIIslandUpgrade.Visible && !Global.busy, 600));
    }

    internal static void CloseBuildPanel()
    {
        PlayerInput.Step("tap " + Panel + "closeBtn");
        PlayerInput.Step("tap GlobalCanvas(Clone)/UI_Island(Clone)/_backBtn");
        Assert.True(EngineLoop.RunUntil(() => Global.camera.status == CameraStatus.Play && !Global.busy, 600));
    }

    static string Text(string part)
    {
        return MainGame.Text(Panel + part);
    }
}

// The next island, in a launch of its own: on placeholders its landing leaves the big map standing (a camera clip's event,
// which a blank clip never fires, takes it down), which jobs after it would stand on
[CollectionDefinition("Next island player")]
public class NextIslandPlayerCollection : ICollectionFixture<MainGame>
{
}

[Collection("Next island player")]
public class NextIslandTests
{
    const string Panel = "UIIslandUpgrade(Clone)/";
    readonly MainGame game;

    public NextIslandTests(MainGame game)
    {
        this.game = game;
    }

    // With every building at its top level the game finds the next island (userplanet/next/): its window offers a share
    // (declined here), the camera flies over the map, and the player lands on the new island, its buildings to build anew
    [Fact]
    public void CompletingTheIslandTakesThePlayerToTheNextOneWithNothingBuilt()
    {
        Player player = game.Player;
        int island = player.IslandId;
        long cost = 0;
        for (int building = 0; building < Player.BuildingCount; building++)
            for (int level = player.Levels[building] + 1; level <= Player.BuildingMaxLevel; level++) cost += Islands.Price(island, building, level);
        // Whatever other jobs spent, the player has earned enough (the first build's reply tells the client)
        player.Money = Math.Max(player.Money, cost);
        IslandTests.OpenBuildPanel();
        for (int building = 0; building < Player.BuildingCount; building++)
            while (Global.islandData.buildings[building] < Player.BuildingMaxLevel)
            {
                int before = Global.islandData.buildings[building];
                PlayerInput.Step("tap " + Panel + "buildButtons" + building);
                Assert.True(EngineLoop.RunUntil(() => Global.islandData.buildings[building] > before && !Global.busy, 600));
            }
        // A building at its top level can't be bought again: its button is locked
        Assert.False(GameObject.Find(Panel + "buildButtons0").GetComponent<Button>().interactable);

        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("UINewIsland(Clone)/confirmBtn") != null && !Global.locked, 1200));
        Assert.Equal(island + 1, player.IslandId);
        PlayerInput.Step("tap UINewIsland(Clone)/shareToggle");
        PlayerInput.Step("tap UINewIsland(Clone)/confirmBtn UIFindNewIsland.OnConfirm");
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("GlobalCanvas(Clone)/UI_ToShare(Clone)/CancelBtn") != null, 300));
        PlayerInput.Step("tap GlobalCanvas(Clone)/UI_ToShare(Clone)/CancelBtn");
        Assert.True(EngineLoop.RunUntil(() => Global.islandData.islandId == island + 1 && Global.camera.status == CameraStatus.Play && !Global.busy, 3600));
        Assert.Equal(new int[Player.BuildingCount], Global.islandData.buildings);
        Assert.Equal(Islands.Price(island + 1, 0, 1), Global.islandData.prices[0, 0]);

        PlayerInput.Step("tap " + Panel + "closeBtn");
        Assert.False(UIIslandUpgrade.Visible);
    }
}
