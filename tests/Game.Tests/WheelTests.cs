using System;
using System.Linq;
using GameServer;
using NetworkTestKit;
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

// A player the server knows from before, with the stars that open the super wheel (the first of the functions), reached as
// the main game's fixture reaches its new player's
[CollectionDefinition("Super wheel player")]
public class SuperWheelPlayerCollection : ICollectionFixture<SuperWheelPlayer>
{
}

public sealed class SuperWheelPlayer : IDisposable
{
    public readonly Server Server;

    public SuperWheelPlayer()
    {
        int port = TestGameSession.FreePort();
        Server = new Server(port);
        Server.Answer("game/login/", (request, unused) =>
        {
            bool isNew;
            Player player = request.Players.SignIn(request["openid"], out isNew);
            if (isNew) MainGame.Build(player, (int)Configs.FunctionUnlock()["ary"][0]["star"]);
            return GameServer.Login.SignIn(request, unused);
        });
        MainGame.SignIn(port);
    }

    public void Dispose()
    {
        PlayerPrefs.DeleteKey("Debug.Cgi");
        Server.Dispose();
    }
}

// The super wheel where the code opens it: the unlock opens the function and its tutorial, which fills the meter, leads to a
// spin and then to the full meter, whose tap turns it into a super wheel of the meter's kind with its spins
[Collection("Super wheel player")]
public class SuperWheelTests
{
    readonly SuperWheelPlayer game;

    public SuperWheelTests(SuperWheelPlayer game)
    {
        this.game = game;
    }

    [Fact]
    public void TheUnlocksTutorialFillsTheMeterAndItsTapTurnsTheWheelIntoASuperWheel()
    {
        Player player = game.Server.Players.Find(Global.userData.uid);
        SuperWheelDataBase meter = Global.wheelData.superWheelData;
        PlayerInput.Step("tap " + DungeonTests.ActButton("unlock"));
        PlayerInput.Step("wait 3");
        PlayerInput.Step("tap UIFucUnlockAni(Clone)/_starUnlockBtn");
        Assert.True(EngineLoop.RunUntil(() => SuperWheelGuide.IsGuiding, 600));
        Assert.Contains("superWheel", player.OpenFunctions);
        Assert.True(meter.FullEnergy);

        Assert.True(EngineLoop.RunUntil(() => Global.wheelButtonEnabled, 60 * 20));
        WheelTests.Spin();
        PlayerInput.Step("wait 6");
        PlayerInput.Step("tap Wheel/_superwheelRaycastHelper Wheel.ShowSuperWheel");
        Assert.True(EngineLoop.RunUntil(() => !SuperWheelGuide.IsGuiding, 600));
        Assert.True(Wheel.OnSuperWheel);
        Assert.Equal(player.SuperWheelType, meter.wheelType);
        Assert.Equal(GameServer.Wheel.SuperWheelSpinCount, meter.remainSpinCount);
        Assert.Equal(GameServer.Wheel.SuperWheelSpinCount, player.SuperWheelSpins);
        Assert.Equal(0, player.SuperWheelEnergy);
    }
}
