using System;
using GameServer;
using NetworkTestKit;
using UnityEngine;
using Xunit;

// The main game, reached once for the job tests as a player reaches it: the start's scene objects, StartScene to the login
// window, a tap on its QQ button, the sign-in stand-in's account logged in on the game's server stand-in.
[CollectionDefinition("Main game")]
public class MainGameCollection : ICollectionFixture<MainGame>
{
}

public sealed class MainGame : IDisposable
{
    public const string QQButton = "GlobalCanvas(Clone)/Login(Clone)/LoginButtons/LoginButton(Clone)/QQButton/QQButton";

    public readonly Server Server;

    public MainGame()
    {
        int port = TestGameSession.FreePort();
        Server = new Server(port);
        SignIn(port);
    }

    // A first launch, from the start to the main game by a tap on the QQ button, on the server at the port
    internal static void SignIn(int port)
    {
        Launch.New();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("Debug.Cgi", "127.0.0.1:" + port);
        SceneObjects.Watch();
        StartScene start = SceneObjects.MakeStartScene();
        Assert.True(EngineLoop.RunUntil(() => start == null && StartTests.SignInWaits(), 60 * 60));
        PlayerInput.Step("tap " + QQButton);
        Assert.True(EngineLoop.RunUntil(() => Global.gameStatus == GameStatus.Playing && UIMain.uimain != null, 60 * 60));
    }

    // Out by the settings' logout (the build reminder asks while a building's level is affordable) and in again by the QQ
    // button
    internal static void SignInAgain()
    {
        Assert.True(EngineLoop.RunUntil(() => UIMenu.instance.button.interactable, 300));
        Steps("tap UI_Menu/button UIMenu.ToggleMenu", "wait 1", "tap UI_Menu/menuContainer UIMenu.clickDelegate type=menuEvt targetName=Settings", "wait 3");
        Steps("tap SettingsPanel(Clone)/disconnetButton", "wait 2", "tap UI_QuitPreEvent(Clone)/_logoutOrquit");
        Assert.True(EngineLoop.RunUntil(StartTests.SignInWaits, 60 * 30));
        Assert.Equal(GameStatus.Login, Global.gameStatus);
        PlayerInput.Step("tap " + QQButton);
        Assert.True(EngineLoop.RunUntil(() => Global.gameStatus == GameStatus.Playing && UIMain.uimain != null, 60 * 60));
    }

    // A player's lines, one a step
    internal static void Steps(params string[] lines)
    {
        foreach (string line in lines) PlayerInput.Step(line);
    }

    // The text of the Text at the path
    internal static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;
    }

    // An object's path from its root, as screen prints it without the "#N" of same-named siblings
    internal static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    // The island and builds that give a player the stars, as the server counts them
    internal static void Build(Player player, int stars)
    {
        int perIsland = Player.BuildingCount * Player.BuildingMaxLevel;
        player.IslandId = 1 + stars / perIsland;
        for (int i = 0; i < Player.BuildingCount; i++) player.Levels[i] = Math.Max(0, Math.Min(Player.BuildingMaxLevel, stars % perIsland - i * Player.BuildingMaxLevel));
    }

    // The player as the server keeps it
    public Player Player
    {
        get { return Server.Players.Find(Global.userData.uid); }
    }

    // The main game ends as the game ends a session, while its sign-in platform is still there to sign out: with "Logout",
    // so its managers drop their state before later tests reset the engine
    public void Dispose()
    {
        EventCenter.Invoke("Logout", null);
        PlayerPrefs.DeleteKey("Debug.Cgi");
        Server.Dispose();
    }
}
