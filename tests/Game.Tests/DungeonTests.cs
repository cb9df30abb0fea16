using System;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using NetworkTestKit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The dungeon's lock, as the main game's new player meets it: no dungeon in the activity centre, and the unlock button opens
// the locked window with the stars that the next function needs.
[Collection("Main game")]
public class DungeonLockTests
{
    readonly MainGame game;

    public DungeonLockTests(MainGame game)
    {
        this.game = game;
    }

    [Fact]
    public void TheNewPlayersDungeonIsLockedAndTheUnlockButtonShowsTheStarsTheNextFunctionNeeds()
    {
        string unlock = DungeonTests.ActButton("unlock");
        FucUnlockData next = MonoSingleton<FucUnlockMgr>.Instance.curUnlockData;
        Assert.Null(ActivityCenter.mInstance.GetActButton("dungeon"));
        Assert.True(Global.userData.stars < next.star);
        int asked = game.Server.Requests.Length;

        PlayerInput.Step("tap " + unlock);
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIFucUnlock>() != null, 300));
        Text stars = UnityEngine.Object.FindObjectOfType<UIFucUnlock>().transform.Find("_unlockStar").GetComponent<Text>();
        Assert.True(EngineLoop.RunUntil(() => stars.text == next.star.ToString(), 300));
        PlayerInput.Step("tap GlobalCanvas(Clone)/UI_FucUnlock(Clone)/_closeBtn");
        Assert.True(EngineLoop.RunUntil(() => !Popup.popupVisible, 300));
        Assert.DoesNotContain(game.Server.Requests.Skip(asked), r => r.Path == "funcUnlock/set");
    }
}

// The main game of a player the server knows from before, with the stars the dungeon opens at and the seven functions before
// it open, and with a boss of the second player's that the player helped defeat, its reward unclaimed; reached as the main
// game's fixture reaches its new player's.
[CollectionDefinition("Dungeon player")]
public class DungeonPlayerCollection : ICollectionFixture<DungeonPlayer>
{
}

public sealed class DungeonPlayer : IDisposable
{
    public const int HelpDamage = 120;

    public readonly Server Server;

    public DungeonPlayer()
    {
        int port = TestGameSession.FreePort();
        Server = new Server(port);
        Server.Answer("game/login/", (request, unused) =>
        {
            bool isNew;
            Player player = request.Players.SignIn(request["openid"], out isNew);
            if (isNew) Before(player, request.Players.Second);
            return GameServer.Login.SignIn(request, unused);
        });
        MainGame.SignIn(port);
    }

    // The stars that open the dungeon and the functions before it, and a boss of the second player's that the player helped
    void Before(Player player, Player second)
    {
        foreach (JsonNode function in Configs.FunctionUnlock()["ary"].AsArray())
        {
            if ((string)function["id"] == "dungeon") player.Stars = (int)function["star"];
            else player.OpenFunctions.Add((string)function["id"]);
        }
        second.OpenFunctions.Add("dungeon");
        Boss helped = new Boss { Id = second.Uid + "_1", Owner = second, RemainHp = 0, End = GameServer.Dungeon.Now - 60 };
        helped.Damage[second] = GameServer.Dungeon.Hp - HelpDamage;
        helped.Damage[player] = HelpDamage;
        second.Bosses.Add(helped);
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

// The dungeon by a player's taps, on the player who has its stars: the unlock opens it and its guide leads in, a summon wakes
// a boss, the fight's invite goes to the friend who has the dungeon, an old reward is claimed, and a shot takes a shell;
// while the guide leads to the dungeon, the wheel takes no spin.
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

    internal static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    static void Steps(params string[] lines)
    {
        foreach (string line in lines) PlayerInput.Step(line);
    }

    [Fact]
    public void TheUnlockOpensTheDungeonItsGuideLeadsToASummonedBossAndTheFightInvitesClaimsAndShoots()
    {
        Player player = game.Player, second = game.Server.Players.Second;
        long money = player.Money;
        Steps("tap " + ActButton("unlock"), "wait 3", "tap UIFucUnlockAni(Clone)/_starUnlockBtn", "wait 5");
        Assert.Contains("dungeon", player.OpenFunctions);
        Assert.True(DungeonGuide.IsForceGuiding);
        // The guide leads to the dungeon: the wheel, the menu and the island view are locked, a tap on the wheel spins nothing
        Assert.True(WheelButton.Locked && UIMenu.Locked && ViewToIsland.Locked);
        Steps("tap Wheel/wheelButton/btnAnimator", "wait 1");
        Assert.DoesNotContain(game.Server.Requests, r => r.Path == "zhuanpan/play/");

        Steps("tap ActivityCenter(Clone)/spread", "wait 2", "tap " + ActButton("dungeon"), "wait 8");
        Assert.Equal(GameServer.Dungeon.ShellsPerDay.ToString(), Text("UI_DungeonMain(Clone)/shellNum"));
        Steps("tap DungeonGuide(Clone)/beginGuide/nextBtn", "wait 2", "tap UI_DungeonMain(Clone)/summonButton UIDungeonMain.Enter", "wait 2",
            "tap UI_DungeonUseSummon(Clone)/_guideClickTarget UIDungeonUseSummon.EnterDungeon", "wait 30", "tap DungeonGuide(Clone)/click/content", "wait 1");
        Boss boss = player.Boss;
        Assert.NotNull(boss);
        Assert.False(DungeonGuide.IsForceGuiding || WheelButton.Locked || UIMenu.Locked || ViewToIsland.Locked);
        Assert.Equal(GameServer.Dungeon.Hp + "/" + GameServer.Dungeon.Hp, Text("Dungeon(Clone)/BossHp/Hp"));
        Assert.Equal(GameServer.Dungeon.ShellsPerDay + "/" + GameServer.Dungeon.ShellsPerDay, Text("UI_DungeonBattle(Clone)/shellNum"));

        Steps("tap UI_DungeonBattle(Clone)/inviteBtn UIDungeonBattle.InviteFriend", "wait 2", "tap UI_DungeonInvite(Clone)/inviteBtn", "wait 2");
        Assert.Contains(second, boss.Invited);

        Steps("tap UI_DungeonExit(Clone)/child0/child0 UIDungeonExit.Click", "wait 3", "tap UI_DungeonMain(Clone)/rewardAni UIDungeonMain.RewardList", "wait 2");
        const string Reward = "UI_DungeonRewardList(Clone)/list/content/InnerList/UI_DungeonRewardItem(Clone)";
        Steps("tap " + Reward + "/btn UIDungeonRewardItem.Get", "wait 4");
        Assert.Equal(money + DungeonPlayer.HelpDamage * GameServer.Dungeon.MoneyPerDamage, player.Money);
        Steps("tap UI_DungeonMain(Clone)/rewardAni UIDungeonMain.RewardList", "wait 2");
        Assert.True(GameObject.Find(Reward + "/claim").activeInHierarchy);

        Steps("tap UI_DungeonMain(Clone)/summonButton UIDungeonMain.Enter", "wait 5", "tap Dungeon(Clone)/cannon DungeonAttackController.Handle", "wait 0.5",
            "tap Dungeon(Clone)/cannon DungeonAttackController.PointUp", "wait 5");
        Assert.Equal(GameServer.Dungeon.ShellsPerDay - 1, player.Props["dungeongun"]);
        Assert.True(boss.RemainHp < GameServer.Dungeon.Hp);
        Assert.Equal(player.Props["dungeongun"] + "/" + GameServer.Dungeon.ShellsPerDay, Text("UI_DungeonBattle(Clone)/shellNum"));
    }
}
