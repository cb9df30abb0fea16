using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The leaderboards, the union that the second player leads, the settings' feedback, the tester's commands and the logout,
// each as a player reaches it from the main game's menu, on the server stand-in.
[Collection("Main game")]
public class SocialJobTests
{
    readonly MainGame game;

    public SocialJobTests(MainGame game)
    {
        this.game = game;
    }

    // The menu's entry, as its item's ClickDelegate sends it up
    static void Menu(string target)
    {
        Assert.True(EngineLoop.RunUntil(() => UIMenu.instance.button.interactable, 300));
        PlayerInput.Step("tap UI_Menu/button UIMenu.ToggleMenu");
        EngineLoop.RunFrames(120);
        PlayerInput.Step("tap UI_Menu/menuContainer UIMenu.clickDelegate type=menuEvt targetName=" + target);
        EngineLoop.RunFrames(180);
    }

    static string[] Texts(string path)
    {
        GameObject at = GameObject.Find(path);
        return at == null ? new string[0] : at.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
    }

    [Fact]
    public void TheGlobalLeaderboardRanksThePlayersAndAUnionRowShowsItsMembersButTheLockRefusesTheJoin()
    {
        Player second = game.Server.Players.Second;
        Menu("Leaderboards");
        PlayerInput.Step("tap LeaderboardPanel(Clone)/starTabGroup/tab0/button");
        EngineLoop.RunFrames(180);
        string[] rows = Texts("LeaderboardPanel(Clone)/starLists0/content/InnerList");
        Assert.Contains(second.Name, rows);
        Assert.Contains(second.Union.Name, rows);

        PlayerInput.Step("tap LeaderboardPanel(Clone)/tabGroup/tab1/button");
        EngineLoop.RunFrames(120);
        PlayerInput.Step("tap LeaderboardPanel(Clone)/unionLists0/content/InnerList/unionItemPrefab(Clone)/unionInfoBtn");
        EngineLoop.RunFrames(180);
        Assert.Equal(second.Union.Name, GameObject.Find("UI_UnionInfoPanel(Clone)/UnionNameLabel").GetComponent<Text>().text);
        Assert.Equal("1/30", GameObject.Find("UI_UnionInfoPanel(Clone)/MemberNumLabel").GetComponent<Text>().text);
        Assert.Contains(Utils.ShortenNick(second.Name, 5), Texts("UI_UnionInfoPanel(Clone)/Vlist/content/InnerList"));
        // The player has not the stars that open the union: the game's tip, and no request
        int asked = game.Server.Requests.Length;
        PlayerInput.Step("tap UI_UnionInfoPanel(Clone)/ApplyButton");
        Assert.NotNull(Object.FindObjectOfType<TopTip>());
        EngineLoop.RunFrames(60);
        Assert.DoesNotContain(game.Server.Requests.Skip(asked), r => r.Path == "family/begJoin");
        Assert.DoesNotContain(game.Player, second.Union.Members);

        PlayerInput.Step("tap UI_UnionInfoPanel(Clone)/CloseButton");
        PlayerInput.Step("tap LeaderboardPanel(Clone) LeaderboardPanel.OnCloseClick");
        Assert.True(EngineLoop.RunUntil(() => !Popup.popupVisible, 300));
    }

    [Fact]
    public void FeedbackTypedInTheSettingsReachesTheServerAndATestersCommandIsRunInstead()
    {
        Menu("Settings");
        PlayerInput.Step("tap SettingsPanel(Clone)/feedbackButton");
        EngineLoop.RunFrames(180);
        PlayerInput.Step("type FeedbackPanel(Clone)/inputField the bridge is slow");
        PlayerInput.Step("tap FeedbackPanel(Clone)/submitButton");
        EngineLoop.RunFrames(120);
        Assert.Equal("the bridge is slow", (string)game.Player.Feedback[0]["content"]);
        Assert.Contains("the bridge is slow", Texts("FeedbackPanel(Clone)/scrollRect/content"));

        // @CHAT n, the tester's command, sends n test messages to the chat and nothing to the server
        int asked = game.Server.Requests.Length;
        int messages = MyChatMgr.instance.GetRoomChatCount(MyChatMgr.RoomType.global);
        PlayerInput.Step("type FeedbackPanel(Clone)/inputField @CHAT 2");
        PlayerInput.Step("tap FeedbackPanel(Clone)/submitButton");
        EngineLoop.RunFrames(60);
        Assert.Equal(messages + 2, MyChatMgr.instance.GetRoomChatCount(MyChatMgr.RoomType.global));
        Assert.DoesNotContain(game.Server.Requests.Skip(asked), r => r.Path == "feedback/submit/");
        Assert.Equal("", GameObject.Find("FeedbackPanel(Clone)/inputField").GetComponent<InputField>().text);

        PlayerInput.Step("tap FeedbackPanel(Clone)/closeButton");
        PlayerInput.Step("tap SettingsPanel(Clone)/closeButton");
        Assert.True(EngineLoop.RunUntil(() => !Popup.popupVisible, 300));
    }

    [Fact]
    public void AHeadPickedInTheProfileIsThePlayersNewPicture()
    {
        int head = game.Player.Head == 4 ? 5 : 4;
        Menu("Edit");
        PlayerInput.Step("tap UI_Profile UIProfile.clickDelegate type=HeadEvt targetName=" + head);
        Assert.True(EngineLoop.RunUntil(() => game.Player.Head == head && Global.userData.head == head, 300));
        PlayerInput.Step("tap UI_Profile UIProfile.hide");
        Assert.True(EngineLoop.RunUntil(() => !Popup.popupVisible, 300));
    }

    [Fact]
    public void LoggingOutInTheSettingsBringsTheLoginWindowBackWithItsButtons()
    {
        Menu("Settings");
        PlayerInput.Step("tap SettingsPanel(Clone)/disconnetButton");
        EngineLoop.RunFrames(120);
        PlayerInput.Step("tap UI_QuitPreEvent(Clone)/_logoutOrquit");
        Assert.True(EngineLoop.RunUntil(StartTests.SignInWaits, 60 * 30));
        Assert.Equal(GameStatus.Login, Global.gameStatus);

        // The player signs in again, back to the main game
        PlayerInput.Step("tap " + MainGame.QQButton);
        Assert.True(EngineLoop.RunUntil(() => Global.gameStatus == GameStatus.Playing && UIMain.uimain != null, 60 * 60));
    }
}
