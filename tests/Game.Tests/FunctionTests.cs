using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The first three functions that the stars open, each on a player that the server knows with its stars and the functions
// before it open (a KnownPlayer), by a player's taps as README.md's lines give them

[CollectionDefinition("Super wheel player")]
public class SuperWheelPlayerCollection : ICollectionFixture<SuperWheelPlayer>
{
}

public sealed class SuperWheelPlayer : KnownPlayer
{
    public SuperWheelPlayer() : base((player, second) => Open(player, "superWheel", false))
    {
    }
}

// The super wheel: its unlock's tutorial fills the meter and leads to a spin, the full meter's tap turns the wheel into a
// super wheel, whose spin plays on it (the game's wheel stays the wheel)
[Collection("Super wheel player")]
public class SuperWheelTests
{
    const string SuperWheel = "Wheel/superWheelBody/Wheel(Clone)";

    readonly SuperWheelPlayer game;

    public SuperWheelTests(SuperWheelPlayer game)
    {
        this.game = game;
    }

    [Fact]
    public void TheUnlocksTutorialTurnsTheWheelIntoASuperWheelWhoseSpinsPlayOnIt()
    {
        Wheel wheel = Wheel.Instance;
        MainGame.Steps("tap " + DungeonTests.ActButton("unlock"), "wait 3", "tap UIFucUnlockAni(Clone)/_starUnlockBtn");
        Assert.True(EngineLoop.RunUntil(() => SuperWheelGuide.IsGuiding && Global.wheelButtonEnabled, 60 * 20));
        Assert.Contains("superWheel", game.Player.OpenFunctions);
        WheelTests.Spin();
        MainGame.Steps("wait 6", "tap Wheel/_superwheelRaycastHelper Wheel.ShowSuperWheel", "wait 3", "tap " + SuperWheel + " SuperWheelAniController.OnShowFinish");
        Assert.True(EngineLoop.RunUntil(() => !SuperWheelGuide.IsGuiding, 600));
        Assert.True(Wheel.OnSuperWheel);

        WheelTests.Spin();
        Assert.Same(wheel, Wheel.Instance);
        Assert.Equal(GameServer.Wheel.SuperWheelSpinCount - 1, game.Player.SuperWheelSpins);
        Assert.Equal(game.Player.SuperWheelSpins.ToString(), MainGame.Text(SuperWheel + "/remainCount"));
    }
}

[CollectionDefinition("Bet player")]
public class BetPlayerCollection : ICollectionFixture<BetPlayer>
{
}

public sealed class BetPlayer : KnownPlayer
{
    public BetPlayer() : base((player, second) => Open(player, "bet", false))
    {
    }
}

// The bet: its unlock starts its guide, which waits on the bet dial (a blank wheel has none) and holds the wheel; signing
// out takes the guide and its hold with it
[Collection("Bet player")]
public class BetTests
{
    readonly BetPlayer game;

    public BetTests(BetPlayer game)
    {
        this.game = game;
    }

    [Fact]
    public void TheBetsUnlockStartsItsGuideWhichHoldsTheWheelUntilTheSessionEnds()
    {
        MainGame.Steps("tap " + DungeonTests.ActButton("unlock"), "wait 3", "tap UIFucUnlockAni(Clone)/_starUnlockBtn", "wait 12");
        Assert.Contains("bet", game.Player.OpenFunctions);
        Assert.True(BetGuide.inGuide && BetGuide.guide != null);
        MainGame.Steps("tap " + WheelTests.SpinButton, "wait 1");
        Assert.DoesNotContain(game.Server.Requests, r => r.Path == "zhuanpan/play/");

        MainGame.SignInAgain();
        Assert.True(EngineLoop.RunUntil(() => !Global.busy, 600));
        Assert.False(BetGuide.inGuide);
    }
}

[CollectionDefinition("Pet player")]
public class PetPlayerCollection : ICollectionFixture<PetPlayer>
{
}

// The pet function open, with the octopus it gives, a heart and the fish of its next level
public sealed class PetPlayer : KnownPlayer
{
    public PetPlayer() : base(Before)
    {
    }

    static void Before(Player player, Player second)
    {
        Open(player, "pet", true);
        Pets.Gain(player, PetID.octopus);
        player.Props["heart"] = 1;
        player.Props["fish"] = Pets.LevelCost(1);
    }
}

// The pets: the activity list's pet button shows the pet window with the octopus carried in the one open slot (the window's
// cards can't show on placeholders: see README.md); its feed and level (the calls of the detail's buttons) take the heart
// and the fish, and then the map's pet button, which wants a pet that can level up, opens nothing
[Collection("Pet player")]
public class PetTests
{
    readonly PetPlayer game;

    public PetTests(PetPlayer game)
    {
        this.game = game;
    }

    [Fact]
    public void ThePetButtonShowsTheCarriedOctopusWhichIsFedAndLevelledAndThenTheMapsButtonWantsFish()
    {
        MainGame.Steps("tap ActivityCenter(Clone)/spread", "wait 2", "tap " + DungeonTests.ActButton("pet"), "wait 8");
        Assert.True(UIPet.active);
        Assert.Equal(new[] { -2, -1, PetID.octopus }, Object.FindObjectsOfType<UIPetCarry>().Select(slot => slot.id).OrderBy(id => id));
        MainGame.Steps("tap UI_PetBG(Clone) UIPet.OnBtnBackClick", "wait 5");
        Assert.False(UIPet.active);

        PetData octopus = Pet.GetData(PetID.octopus);
        Pet.Feed(PetID.octopus);
        Assert.True(EngineLoop.RunUntil(() => !Global.loadingActive, 300));
        Pet.LevelUp(PetID.octopus);
        Assert.True(EngineLoop.RunUntil(() => !Global.loadingActive, 300));
        Assert.Equal(2, octopus.level);
        Assert.Equal(2, game.Player.Pets[PetID.octopus].Level);
        Assert.Equal(0, Global.userData.Heart.Value + Global.userData.Fish.Value);

        MainGame.Steps("tap UI_Menu/button UIMenu.ToggleMenu", "wait 1", "tap UI_Menu/menuContainer UIMenu.clickDelegate type=menuEvt targetName=Map", "wait 8");
        MainGame.Steps("tap UIMapMain(Clone)/_buttonGotoPetPanel", "wait 5");
        Assert.False(UIPet.active);
    }
}
