using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The wheel, as a player spins it from the main game: a tap on the spin button, the spin the server picks, its prize on the
// screen and in the player's purse; with no energy left the button takes no spin.
[Collection("Main game")]
public class WheelTests
{
    const string SpinButton = "Wheel/wheelButton/btnAnimator";

    readonly MainGame game;

    public WheelTests(MainGame game)
    {
        this.game = game;
    }

    static void Spin()
    {
        PlayerInput.Step("tap " + SpinButton);
        Assert.True(Wheel.playing);
        Assert.True(EngineLoop.RunUntil(() => !Wheel.playing, 60 * 60));
    }

    static int Spins(Server server)
    {
        return server.Requests.Count(r => r.Path == "zhuanpan/play/");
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
        Assert.Equal(player.Money, Global.userData.Money.Value);
        Assert.Equal(player.Money.ToString("N0"), UIMain.uimain.moneyDisplay.text);
        Assert.Equal(player.Energy + "/" + player.MaxEnergy, GameObject.Find("Wheel/wheelCanvas/energy").GetComponent<UnityEngine.UI.Text>().text);

        // The last spin's energy: the button then takes no spin
        player.Energy = 1;
        player.Spins = 0;
        Spin();
        Assert.Equal(0, Global.userData.Energy.ValueInt);
        int spins = Spins(game.Server);
        PlayerInput.Step("tap " + SpinButton);
        EngineLoop.RunFrames(60);
        Assert.False(Wheel.playing);
        Assert.Equal(spins, Spins(game.Server));
    }
}
