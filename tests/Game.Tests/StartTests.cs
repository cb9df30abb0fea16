using UnityEngine;
using Xunit;

public class StartTests
{
    const string QQButton = "GlobalCanvas(Clone)/Login(Clone)/LoginButtons/LoginButton(Clone)/QQButton/QQButton";

    static bool SignInWaits()
    {
        LoginButtonProxy buttons = Object.FindObjectOfType<LoginButtonProxy>();
        return buttons != null && buttons.IsButtonCreated;
    }

    // The start's path, on the start's own scene objects and taps: StartScene to the login window; a tap on its QQ
    // button, which the sign-in stand-in answers "not logged in", shows the game's failure tip and brings the button back
    [Fact]
    public void StartReachesTheLoginWindowAndAFailedQQSignInBringsTheLoginButtonBack()
    {
        // A first launch: no saved data but the tester's host
        Launch.New();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("Debug.Cgi", "127.0.0.1:5999");
        Scenes.Watch();
        StartScene start = Scenes.MakeStartScene();

        Assert.True(EngineLoop.RunUntil(() => start == null && SignInWaits(), 60 * 60));
        // The tester's host from the local cache wins over the build's own (a QA build)
        Assert.Equal("http://127.0.0.1:5999/islandwg/m/", Global.CgiBaseUrl);
        Assert.Null(Object.FindObjectOfType<TopTip>());

        Player.Step("tap " + QQButton);
        Assert.Equal(3, Global.loginType);
        Assert.NotNull(Object.FindObjectOfType<TopTip>());
        Assert.True(SignInWaits());
        Assert.Equal(GameStatus.Login, Global.gameStatus);
        PlayerPrefs.DeleteKey("Debug.Cgi");
    }
}
