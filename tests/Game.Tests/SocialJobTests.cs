using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The union's lock, the settings' feedback, the tester's commands, the profile's picture and the logout, each as a player
// reaches it from the main game's menu, on the server stand-in.
[Collection("Main game")]
public class SocialJobTests
{
    readonly MainGame game;

    public SocialJobTests(MainGame game)
    {
        this.game = game;
    }

    // The menu's entry, as its item's ClickDelegate sends it up
    internal static void Menu(string target)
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

    // The union's function is locked for a player without its stars: the profile's union button shows its lock window, and
    // no union window opens nor asks the server
    [Fact]
    public void TheProfilesUnionButtonShowsTheUnionsLockToAPlayerWithoutItsStars()
    {
        int asked = game.Server.Requests.Length;
        Menu("Edit");
        PlayerInput.Step("tap UI_Profile/JoinUnionButton");
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UIFucUnlock>() != null, 300));
        EngineLoop.RunFrames(60);
        Assert.Null(Object.FindObjectOfType<UINonUnionPanel>());
        Assert.DoesNotContain(game.Server.Requests.Skip(asked), r => r.Path.StartsWith("family/"));

        PlayerInput.Step("tap GlobalCanvas(Clone)/UI_FucUnlock(Clone)/_closeBtn");
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UIFucUnlock>() == null && GameObject.Find("UI_Profile") == null, 300));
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
        Assert.True(EngineLoop.RunUntil(() => !Object.FindObjectOfType<FeedbackPanel>().popup.visible && !Object.FindObjectOfType<SettingsPanel>().popup.visible, 300));
    }

    [Fact]
    public void AHeadPickedInTheProfileIsThePlayersNewPicture()
    {
        int head = game.Player.Head == 4 ? 5 : 4;
        Menu("Edit");
        PlayerInput.Step("tap UI_Profile UIProfile.clickDelegate type=HeadEvt targetName=" + head);
        Assert.True(EngineLoop.RunUntil(() => game.Player.Head == head && Global.userData.head == head, 300));
        PlayerInput.Step("tap UI_Profile UIProfile.hide");
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("UI_Profile") == null, 300));
    }

    [Fact]
    public void LoggingOutInTheSettingsBringsTheLoginWindowBackWithItsButtons()
    {
        MainGame.SignInAgain();
    }
}
