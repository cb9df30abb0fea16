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
}
