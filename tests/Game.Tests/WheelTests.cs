using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The wheel, as a player spins it from the main game: a tap on the spin button, the spin the server picks, its prize in the
// player's purse and on the screen (the wheel's energy, the menu's balance); with no energy left the button takes no spin and
// the game offers the island's build instead.
[Collection("Main game")]
public class WheelTests
{
    internal const string SpinButton = "Wheel/wheelButton/btnAnimator";

    readonly MainGame game;

    public WheelTests(MainGame game)
    {
        this.game = game;
    }

    internal static void Spin()
    {
        PlayerInput.Step("tap " + SpinButton);
        Assert.True(Wheel.playing);
        Assert.True(EngineLoop.RunUntil(() => !Wheel.playing, 60 * 60));
    }

    [Fact]
    public void ASpinTakesEnergyAndAddsTheMoneyOfTheSlotItStopsAtAndNoEnergyTakesNoSpin()
    {
        Player player = game.Player;
        // The wheel's first slot, a money prize
        player.Spins = 0;
        long money = player.Money;
        int energy = player.Energy;
        Spin();
        Assert.Equal(money + GameServer.Wheel.PrizeValue(player.IslandId, 0), player.Money);
        Assert.Equal(energy - 1, player.Energy);
        Assert.Equal(Math.Min(player.Energy, player.MaxEnergy) + "/" + player.MaxEnergy, MainGame.Text("Wheel/wheelCanvas/energy"));
        PlayerInput.Step("tap UI_Menu/button UIMenu.ToggleMenu");
        PlayerInput.Step("wait 1");
        Assert.Equal(player.Money.ToString("N0"), MainGame.Text("UI_Menu/money"));
        PlayerInput.Step("tap UI_Menu/button UIMenu.ToggleMenu");
        PlayerInput.Step("wait 1");

        // The last spin's energy: the button then takes no spin, and the game offers the island's build (the first time the
        // energy runs out only counts, the second opens the offer)
        player.Energy = 1;
        player.Spins = 0;
        Spin();
        Assert.Equal("0/" + player.MaxEnergy, MainGame.Text("Wheel/wheelCanvas/energy"));
        int spins = game.Server.Requests.Count(r => r.Path == "zhuanpan/play/");
        PlayerInput.Step("tap " + SpinButton);
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIToIsland>() != null, 300));
        Assert.False(Wheel.playing);
        Assert.Equal(spins, game.Server.Requests.Count(r => r.Path == "zhuanpan/play/"));
        PlayerInput.Step("tap UIToIsland(Clone)/closeBtn");
    }
}
