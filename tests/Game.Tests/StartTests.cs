using System.Text.Json.Nodes;
using GameServer;
using NetworkTestKit;
using UnityEngine;
using Xunit;

public class StartTests
{
    const string QQButton = "GlobalCanvas(Clone)/Login(Clone)/LoginButtons/LoginButton(Clone)/QQButton/QQButton";

    internal static bool SignInWaits()
    {
        LoginButtonProxy buttons = Object.FindObjectOfType<LoginButtonProxy>();
        return buttons != null && buttons.IsButtonCreated;
    }

    // The start's path, on the start's own scene objects and taps: StartScene to the login window; a tap on its QQ
    // button signs in, and a login that the game's server refuses shows the game's failure tip and logs out to the login window
    [Fact]
    public void StartReachesTheLoginWindowAndARefusedQQSignInShowsTheFailureTip()
    {
        int port = TestGameSession.FreePort();
        using (Server server = new Server(port))
        {
            // A first launch: no saved data but the tester's host
            Launch.New();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("Debug.Cgi", "127.0.0.1:" + port);
            SceneObjects.Watch();
            StartScene start = SceneObjects.MakeStartScene();

            Assert.True(EngineLoop.RunUntil(() => start == null && SignInWaits(), 60 * 60));
            // The tester's host from the local cache wins over the build's own (a QA build)
            Assert.Equal(server.CgiUrl, Global.CgiBaseUrl);
            Assert.Null(Object.FindObjectOfType<TopTip>());

            server.Answer("game/login/", (request, player) => Reply.Refused(-3));
            PlayerInput.Step("tap " + QQButton);
            Assert.Equal(3, Global.loginType);
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<TopTip>() != null, 300));
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UILogin>() != null && Object.FindObjectOfType<GameCanvas>() != null, 600));
            Assert.Equal(GameStatus.Login, Global.gameStatus);
            PlayerPrefs.DeleteKey("Debug.Cgi");
        }
    }

    // A session's logout by the settings and a sign-in that the game's server then refuses: the failure tip, and the game
    // stays at the login window instead of loading the main game on the earlier session's login answer
    [Fact]
    public void ARefusedSignInAfterALogoutStaysAtTheLoginWindow()
    {
        int port = TestGameSession.FreePort();
        using (Server server = new Server(port))
        {
            MainGame.SignIn(port);
            Assert.True(EngineLoop.RunUntil(() => UIMenu.instance.button.interactable, 300));
            MainGame.Steps("tap UI_Menu/button UIMenu.ToggleMenu", "wait 1", "tap UI_Menu/menuContainer UIMenu.clickDelegate type=menuEvt targetName=Settings",
                "wait 3", "tap SettingsPanel(Clone)/disconnetButton", "wait 2", "tap UI_QuitPreEvent(Clone)/_logoutOrquit");
            Assert.True(EngineLoop.RunUntil(SignInWaits, 60 * 30));

            server.Answer("game/login/", (request, player) => Reply.Refused(-3));
            PlayerInput.Step("tap " + QQButton);
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<TopTip>() != null, 300));
            Assert.False(EngineLoop.RunUntil(() => Global.gameStatus != GameStatus.Login, 60 * 30));
            Assert.NotNull(Object.FindObjectOfType<UILogin>());
            PlayerPrefs.DeleteKey("Debug.Cgi");
        }
    }
}
