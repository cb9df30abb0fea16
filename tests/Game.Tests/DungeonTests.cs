using System;
using System.Text.Json.Nodes;
using GameServer;
using NetworkTestKit;
using UnityEngine;
using Xunit;

// The dungeon's lock, as a new player meets it: no dungeon in the activity centre, and the unlock button opens the locked
// window, which opens nothing. Its own launch: the window's role picture is missing on a blank window, and the activity
// buttons then wait on it for the rest of the session.
[CollectionDefinition("New player")]
public class NewPlayerCollection : ICollectionFixture<MainGame>
{
}

[Collection("New player")]
public class DungeonLockTests
{
    readonly MainGame game;

    public DungeonLockTests(MainGame game)
    {
        this.game = game;
    }

    [Fact]
    public void TheNewPlayersDungeonIsLockedAndTheUnlockButtonOpensOnlyTheLockedWindow()
    {
        string unlock = DungeonTests.ActButton("unlock");
        Assert.Null(ActivityCenter.mInstance.GetActButton("dungeon"));
        Assert.False(MonoSingleton<FucUnlockMgr>.Instance.IsCanUnlock());

        PlayerInput.Step("tap " + unlock);
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIFucUnlock>() != null, 300));
        PlayerInput.Step("wait 1");
        Assert.DoesNotContain(game.Server.Requests, r => r.Path == "funcUnlock/set");
        Assert.Empty(game.Player.OpenFunctions);
    }
}

// The main game of a player the server knows from before: made on the server before the sign-in as the fixture says,
// and reached as the main game's fixture reaches its new player's
public abstract class KnownPlayer : IDisposable
{
    public readonly Server Server;

    protected KnownPlayer(Action<Player, Player> before)
    {
        int port = TestGameSession.FreePort();
        Server = new Server(port);
        Server.Answer("game/login/", (request, unused) =>
        {
            bool isNew;
            Player player = request.Players.SignIn(request["openid"], out isNew);
            if (isNew) before(player, request.Players.Second);
            return GameServer.Login.SignIn(request, unused);
        });
        MainGame.SignIn(port);
    }

    // The stars that open the function, and the functions before it open (and it too, if asked)
    protected static void Open(Player player, string id, bool opened)
    {
        foreach (JsonNode function in Configs.FunctionUnlock()["ary"].AsArray())
        {
            MainGame.Build(player, Math.Max(player.Stars, (int)function["star"]));
            if (opened || (string)function["id"] != id) player.OpenFunctions.Add((string)function["id"]);
            if ((string)function["id"] == id) return;
        }
    }

    public Player Player
    {
        get { return Server.Players.Find(Global.userData.uid); }
    }

    public void Dispose()
    {
        PlayerPrefs.DeleteKey("Debug.Cgi");
        Server.Dispose();
    }
}

// A player with the stars of the dungeon and the seven functions before it open
[CollectionDefinition("Unlock player")]
public class UnlockPlayerCollection : ICollectionFixture<UnlockPlayer>
{
}

public sealed class UnlockPlayer : KnownPlayer
{
    public UnlockPlayer() : base((player, second) => Open(player, "dungeon", false))
    {
    }
}

// The guides to a function, by a player's taps: the unlock guide's finger on the unlock button, its mask laid each frame
// without a fault, and the tap on the button ends its step; the window's button opens the dungeon, whose guide then starts
// and locks the wheel, which takes no spin
[Collection("Unlock player")]
public class UnlockGuideTests
{
    readonly UnlockPlayer game;

    public UnlockGuideTests(UnlockPlayer game)
    {
        this.game = game;
    }

    [Fact]
    public void TheUnlockGuideLeadsToTheDungeonsUnlockAndTheDungeonsGuideLocksTheWheel()
    {
        string unlock = DungeonTests.ActButton("unlock");
        Assert.True(EngineLoop.RunUntil(() => GuideMgr.Instance.GetTarget("ActivityUnlockBtn") != null, 600));
        Assert.True(GuideMgr.Instance.IsGuideingById(GuideID.FucUnlock));
        Assert.Equal(ActivityCenter.mInstance.GetActButton("unlock"), GuideMgr.Instance.GetTarget("ActivityUnlockBtn").transform);
        string faults = "";
        Application.LogCallback log = (condition, stack, type) => faults += type == LogType.Exception && stack.Contains("GuideMask") ? condition : "";
        Application.logMessageReceived += log;
        MainGame.Steps("wait 1");
        Application.logMessageReceived -= log;
        Assert.Equal("", faults);
        MainGame.Steps("tap " + unlock, "wait 3");
        Assert.False(GuideMgr.Instance.IsGuideingById(GuideID.FucUnlock));
        MainGame.Steps("tap UIFucUnlockAni(Clone)/_starUnlockBtn", "wait 5");
        Assert.Contains("dungeon", game.Player.OpenFunctions);
        Assert.NotNull(ActivityCenter.mInstance.GetActButton("dungeon"));

        Assert.True(DungeonGuide.IsForceGuiding && WheelButton.Locked && UIMenu.Locked && ViewToIsland.Locked);
        MainGame.Steps("tap Wheel/wheelButton/btnAnimator", "wait 1");
        Assert.DoesNotContain(game.Server.Requests, r => r.Path == "zhuanpan/play/");
    }
}

// The main game of a player who opened the dungeon in an earlier session, the second player's friend since its first sign-in,
// with an earlier boss of the second player's that the player helped defeat, its reward unclaimed (the second player has the
// dungeon open and a boss of his running from the server's start)
[CollectionDefinition("Dungeon player")]
public class DungeonPlayerCollection : ICollectionFixture<DungeonPlayer>
{
}

// The same player in a main game of its own for the friend's boss: the shell never lands, so a session shoots once
[CollectionDefinition("Dungeon friend")]
public class DungeonFriendCollection : ICollectionFixture<DungeonPlayer>
{
}

public sealed class DungeonPlayer : KnownPlayer
{
    public const int HelpDamage = 120;

    public DungeonPlayer() : base(Before)
    {
    }

    static void Before(Player player, Player second)
    {
        Open(player, "dungeon", true);
        Friends.MakeFriends(player, second);
        Boss helped = new Boss { Id = second.Uid + "_" + (second.Bosses.Count + 1), Owner = second, RemainHp = 0, End = GameServer.Dungeon.Now - 60 };
        helped.Damage[second] = GameServer.Dungeon.Hp - HelpDamage;
        helped.Damage[player] = HelpDamage;
        second.Bosses.Add(helped);
    }
}

// The dungeon by a player's taps, from its button: a summon wakes a boss, the fight's invite goes to the friend who has the
// dungeon, an old reward is claimed, and a shot takes a shell; a second shot while the first flies is refused
[Collection("Dungeon player")]
public class DungeonTests
{
    readonly DungeonPlayer game;

    public DungeonTests(DungeonPlayer game)
    {
        this.game = game;
    }

    // The path of an activity button, as screen prints it
    internal static string ActButton(string id)
    {
        Assert.True(EngineLoop.RunUntil(() => ActivityCenter.mInstance.isInitialized && ActivityCenter.mInstance.GetActButton(id) != null && !Global.busy, 600));
        Transform button = ActivityCenter.mInstance.GetActButton(id);
        return "ActivityCenter(Clone)/" + button.parent.name + "/" + PlayerInput.Named(button) + "/content/Button";
    }


    [Fact]
    public void TheDungeonSummonsABossAndTheFightInvitesClaimsAndShoots()
    {
        Player player = game.Player, second = game.Server.Players.Second;
        long money = player.Money;
        MainGame.Steps("tap ActivityCenter(Clone)/spread", "wait 2", "tap " + ActButton("dungeon"), "wait 8");
        Assert.Equal(GameServer.Dungeon.ShellsPerDay.ToString(), MainGame.Text("UI_DungeonMain(Clone)/shellNum"));
        MainGame.Steps("tap UI_DungeonMain(Clone)/summonButton UIDungeonMain.Enter", "wait 2",
            "tap UI_DungeonUseSummon(Clone)/_guideClickTarget UIDungeonUseSummon.EnterDungeon", "wait 30");
        Boss boss = player.Boss;
        Assert.NotNull(boss);
        Assert.Equal(GameServer.Dungeon.Hp + "/" + GameServer.Dungeon.Hp, MainGame.Text("Dungeon(Clone)/BossHp/Hp"));
        Assert.Equal(GameServer.Dungeon.ShellsPerDay + "/" + GameServer.Dungeon.ShellsPerDay, MainGame.Text("UI_DungeonBattle(Clone)/shellNum"));

        MainGame.Steps("tap UI_DungeonBattle(Clone)/inviteBtn UIDungeonBattle.InviteFriend", "wait 2", "tap UI_DungeonInvite(Clone)/inviteBtn", "wait 2");
        Assert.Contains(second, boss.Invited);

        MainGame.Steps("tap UI_DungeonExit(Clone)/child0/child0 UIDungeonExit.Click", "wait 3", "tap UI_DungeonMain(Clone)/rewardAni UIDungeonMain.RewardList", "wait 2");
        const string Reward = "UI_DungeonRewardList(Clone)/listParent1/list/content/InnerList/UI_DungeonRewardItem(Clone)";
        MainGame.Steps("tap " + Reward + "/btn UIDungeonRewardItem.Get", "wait 4");
        Assert.Equal(money + DungeonPlayer.HelpDamage * GameServer.Dungeon.MoneyPerDamage, player.Money);
        MainGame.Steps("tap UI_DungeonMain(Clone)/rewardAni UIDungeonMain.RewardList", "wait 2");
        Assert.True(GameObject.Find(Reward + "/claim").activeInHierarchy);

        const string Shot = "tap Dungeon(Clone)/cannon DungeonAttackController.Handle", Release = "tap Dungeon(Clone)/cannon DungeonAttackController.PointUp";
        MainGame.Steps("tap UI_DungeonMain(Clone)/summonButton UIDungeonMain.Enter", "wait 5", Shot, "wait 0.5", Release, "wait 5");
        Assert.Equal(GameServer.Dungeon.ShellsPerDay - 1, player.Props["dungeongun"]);
        Assert.True(boss.RemainHp < GameServer.Dungeon.Hp);
        Assert.Equal(player.Props["dungeongun"] + "/" + GameServer.Dungeon.ShellsPerDay, MainGame.Text("UI_DungeonBattle(Clone)/shellNum"));
        MainGame.Steps(Shot, "wait 0.5", Release, "wait 5");
        Assert.Single(game.Server.Requests, r => r.Path == "dungeon/attack");
    }
}

// The friend's boss by a player's taps, with no boss of the player's own: the friends' list holds the second player's running
// boss, its row joins his fight, where the invite button is hidden and invites no one, and the shot hurts his boss
[Collection("Dungeon friend")]
public class DungeonFriendTests
{
    readonly DungeonPlayer game;

    public DungeonFriendTests(DungeonPlayer game)
    {
        this.game = game;
    }

    [Fact]
    public void TheFriendsListJoinsTheSecondPlayersBossAndTheShotHurtsIt()
    {
        Boss boss = game.Server.Players.Second.Boss;
        const string Friend = "UI_DungeonFriendList(Clone)/listParent1/list/content/InnerList/UI_DungeonFriendItem(Clone)";
        MainGame.Steps("tap ActivityCenter(Clone)/spread", "wait 2", "tap " + DungeonTests.ActButton("dungeon"), "wait 8",
            "tap UI_DungeonMain(Clone) UIDungeonMain.ShowFriend", "wait 3");
        Assert.Equal("Second", MainGame.Text(Friend + "/_nick"));
        MainGame.Steps("tap " + Friend + "/btn UIDungeonFriendItem.JoinOthers", "wait 5", "tap UI_DungeonBattle(Clone)/inviteBtn UIDungeonBattle.InviteFriend", "wait 2");
        Assert.DoesNotContain(game.Server.Requests, r => r.Path == "dungeon/inviteList");

        MainGame.Steps("tap Dungeon(Clone)/cannon DungeonAttackController.Handle", "wait 0.5", "tap Dungeon(Clone)/cannon DungeonAttackController.PointUp", "wait 5");
        Assert.Single(game.Server.Requests, r => r.Path == "dungeon/attack" && r["dungeon_id"] == boss.Id);
        Assert.True(boss.RemainHp < GameServer.Dungeon.Hp);
        Assert.Null(game.Player.Boss);
    }
}
