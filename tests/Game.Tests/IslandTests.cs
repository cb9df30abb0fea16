using System;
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

    [Fact]
    public void ATapOnABuildingInTheBuildPanelBuysItsNextLevelForItsPrice()
    {
        Player player = game.Player;
        int building = Array.FindIndex(player.Levels, level => level < Player.BuildingMaxLevel - 1);
        int before = player.Levels[building];
        long money = player.Money;
        OpenBuildPanel();

        PlayerInput.Step("tap " + Panel + "buildButtons" + building);
        Assert.True(EngineLoop.RunUntil(() => !Global.busy && Text("levelTexts" + building) == (before + 1).ToString(), 600));
        Assert.Equal(before + 1, player.Levels[building]);
        Assert.Equal(money - Islands.Price(player.IslandId, building, before + 1), player.Money);
        Assert.Equal(player.Money, Global.userData.Money.Value);
        Assert.Equal(Utils.ShortenMoney(Islands.Price(player.IslandId, building, before + 2)), Text("priceTexts" + building));

        CloseBuildPanel();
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
        return GameObject.Find(Panel + part).GetComponent<Text>().text;
    }
}
