using System.Collections;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The leaderboard, the profile's figures, the gift codes and the notice board, each as a player reaches it from the main
// game, on the server stand-in.
[Collection("Main game")]
public class MenuJobTests
{
    const string Board = "LeaderboardPanel(Clone)", Code = "BonusExchangePanel(Clone)";
    readonly MainGame game;

    public MenuJobTests(MainGame game)
    {
        this.game = game;
    }

    // The menu opens the friends' ranking; the tabs switch to the global ranking, its rows with the medals of their ranks and
    // the player's place, and to the unions, whose first row opens that union's info
    [Fact]
    public void TheLeaderboardShowsTheRankingsByItsTabsAndAUnionsInfo()
    {
        SocialJobTests.Menu("Leaderboards");
        string row = Board + "/starLists{0}/content/InnerList/startItemPrefab(Clone)/nick";
        Assert.Equal(Utils.ShortenNick(Global.userData.nick, 6), MainGame.Text(string.Format(row, 2)));
        Assert.Equal("1", MainGame.Text(Board + "/rankTip"));

        MainGame.Steps("tap " + Board + "/starTabGroup/buttons0/button", "wait 2");
        Player[] ranked = game.Server.Players.All.OrderByDescending(p => p.Stars).ThenBy(p => p.Uid).ToArray();
        Assert.Equal(Utils.ShortenNick(ranked[0].Name, 6), MainGame.Text(string.Format(row, 0)));
        Assert.Equal(Utils.ShortenNick(ranked[1].Name, 6), PlayerInput.Find(Board + "/starLists0/content/InnerList/startItemPrefab(Clone)#2/nick").GetComponent<Text>().text);
        Assert.Equal(game.Server.Players.All.Count(p => p.Stars > game.Player.Stars || p.Stars == game.Player.Stars && p.Uid < game.Player.Uid) + 1,
            int.Parse(MainGame.Text(Board + "/rankTip")));

        MainGame.Steps("tap " + Board + "/tabGroup/buttons1/button", "wait 2",
            "tap " + Board + "/unionLists0/content/InnerList/unionItemPrefab(Clone)/unionInfoBtn", "wait 3");
        Assert.Equal(game.Server.Players.Second.Union.Name, MainGame.Text("UI_UnionInfoPanel(Clone)/UnionNameLabel"));

        MainGame.Steps("tap UI_UnionInfoPanel(Clone)/CloseButton", "tap " + Board + " LeaderboardPanel.OnCloseClick");
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find(Board + "/popup") == null && UIMenu.instance.button.interactable, 300));
    }

    // The server's profile/get reaches the profile: its show, which cuts the text table's daily form at its '/', ends by
    // hiding the picture's edit button from a player signed in on a platform
    [Fact]
    public void TheProfileShowsWhatTheServerGives()
    {
        SocialJobTests.Menu("Edit");
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("UI_Profile/_EditButton") == null, 300));
        Assert.Contains(game.Server.Requests, r => r.Path == "profile/get");
        Assert.Equal(string.Format("(UID：{0})", game.Player.Uid), MainGame.Text("UI_Profile/UidLabel"));
        PlayerInput.Step("tap UI_Profile UIProfile.hide");
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("UI_Profile") == null, 300));
    }

    static void Exchange(string code)
    {
        SocialJobTests.Menu("Settings");
        MainGame.Steps("tap SettingsPanel(Clone)/bonusExchangeButton", "wait 3", "type " + Code + "/inputField " + code, "tap " + Code + "/exchangButton", "wait 2");
    }

    // A code the server keeps pays its money once, the two panels close, and the reward's window, closed, puts it in the purse
    [Fact]
    public void AGiftCodeGivesItsRewardOnce()
    {
        game.Player.CodesUsed.Remove("ISLAND1000");
        long money = game.Player.Money;
        Exchange("ISLAND1000");
        Assert.Equal(money + 1000, game.Player.Money);
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find(Code + "/popup") == null && GameObject.Find("SettingsPanel(Clone)/popup") == null, 300));
        MainGame.Steps("wait 1", "tap GlobalCanvas(Clone)/UIDisplayReward(Clone)/Buttons/Close", "wait 2");
        Assert.False(UIManager.Instance.IsWinShowing(WinID.UIDisplayReward));
        Assert.Equal(game.Player.Money, Global.userData.Money.Value);
    }

    // A code used before and one the server doesn't keep are refused: nothing is paid and the panel stays, its field empty
    [Fact]
    public void AUsedOrUnknownGiftCodeIsRefused()
    {
        game.Player.CodesUsed.Add("ISLAND1000");
        long money = game.Player.Money;
        foreach (string code in new[] { "ISLAND1000", "NOSUCHCODE" })
        {
            if (GameObject.Find(Code + "/popup") == null) Exchange(code);
            else MainGame.Steps("type " + Code + "/inputField " + code, "tap " + Code + "/exchangButton", "wait 2");
            Assert.Equal(money, game.Player.Money);
            Assert.NotNull(GameObject.Find(Code + "/popup"));
            Assert.Equal("", GameObject.Find(Code + "/inputField").GetComponent<InputField>().text);
        }
        MainGame.Steps("tap " + Code + "/closeButton", "tap SettingsPanel(Clone)/closeButton", "wait 2");
    }

    // The game asks the notice board's notice at its start; one the server keeps shows on the board, once
    [Fact]
    public void ANoticeTheServerKeepsShowsOnceOnTheBoard()
    {
        Assert.Contains(game.Server.Requests, r => r.Path == "changeLog/get");
        game.Player.Notices.Add(new JsonObject { ["id"] = 7, ["title"] = "t", ["content"] = "c" });
        bool done = false;
        CoroutineProxy.Start(GameStart(() => done = true));
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UINoticeBoard>() != null, 300));
        EngineLoop.RunFrames(120);
        Assert.Equal("c", Object.FindObjectOfType<UINoticeBoard>().content.text);
        PlayerInput.Step("tap " + MainGame.PathOf(Object.FindObjectOfType<UINoticeBoard>().closeButton.transform));
        Assert.True(EngineLoop.RunUntil(() => done && Object.FindObjectOfType<UINoticeBoard>() == null, 300));

        // The next start's ask finds the same notice, which the board has shown already
        done = false;
        CoroutineProxy.Start(GameStart(() => done = true));
        Assert.True(EngineLoop.RunUntil(() => done, 300));
        Assert.Null(Object.FindObjectOfType<UINoticeBoard>());
        game.Player.Notices.Clear();
    }

    // The notice board's part of the game's start (GameStartTask)
    static IEnumerator GameStart(System.Action done)
    {
        yield return UINoticeBoard.RequestData();
        yield return UINoticeBoard.ShowNotice();
        done();
    }
}
