// The engine's part of loading a scene: no scene ships, so the start makes the objects that the game's code finds in a
// scene and that no code creates, as the scene would hold them, and wakes them as a load does (fields set before Awake).
// The engine's SceneManager.sceneLoaded tells it of each load; a scene's objects are one entry in Objects.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class SceneObjects
{
    static readonly Dictionary<string, Action> Objects = new Dictionary<string, Action>
    {
        { "Login", MakeLogin },
        { "Main", MakeMain },
    };

    internal static void Watch()
    {
        // Windows that are no popups: the login window, destroyed at login success, and the island view's, open for the
        // whole main game (a popup counted as up for good would keep the main UI hidden)
        BlankScene.Lacks("Login", typeof(Popup));
        BlankScene.Lacks("UI_Island", typeof(Popup));
        // The main menu slides in and out (a popup of no type counts as up while it is active)
        BlankScene.Holds("UI_Menu", menu => menu.transform.Find("menuContainer").GetComponent<Popup>().type = PopupType.Slider);
        SceneManager.sceneLoaded -= OnLoaded;
        SceneManager.sceneLoaded += OnLoaded;
        // The bet's tip pops in and out (UIBet shows and hides it)
        BlankScene.Holds("UI_Bet", bet => bet.transform.Find("textPop").GetComponent<Popup>().type = PopupType.Fade);
        // A guide's mask lays plain panels around its hole (a mask nests only as GuideMaskNew's top mask)
        foreach (string panel in new[] { "top", "bottom", "right", "left", "maskNormalTop" })
        {
            BlankScene.Lacks(panel, typeof(GuideMask));
            BlankScene.Lacks(panel, typeof(GuideMaskNew));
        }
        // The unlock animation and the locked window hold a role picture for each function (the functionUnlock config's ids)
        BlankScene.Holds("UIFucUnlockAni", RolePictures);
        BlankScene.Holds("UI_FucUnlock", RolePictures);
        // The dungeon's cannon is its shooting control, pressed and held (DungeonAttackController.Handle, then PointUp)
        BlankScene.Holds("Dungeon", dungeon => dungeon.transform.Find("cannon").gameObject.AddComponent<DungeonAttackController>());
    }

    static void RolePictures(GameObject window)
    {
        window.transform.Find("RoleAssets").GetComponent<ObjectCache>().sprites = Array.ConvertAll(
            new[] { "superWheel", "bet", "pet", "fisher", "mineShell", "slingshot", "family", "dungeon" },
            id => new ObjectCache.CacheSprite { name = id, sp = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero) });
    }

    static void OnLoaded(Scene scene, LoadSceneMode mode)
    {
        Action make;
        if (Objects.TryGetValue(scene.name, out make)) make();
    }

    // StartScene, the first scene: a canvas with StartScene on it, its CanvasScaler and the two splash images
    internal static StartScene MakeStartScene()
    {
        GameObject canvas = Make("StartScene", null, typeof(Canvas), typeof(CanvasScaler));
        canvas.SetActive(false);
        StartScene start = canvas.AddComponent<StartScene>();
        start.splash = Make("Splash", canvas.transform, typeof(Image)).GetComponent<Image>();
        start.secondSplash = Make("SecondSplash", canvas.transform, typeof(Image)).GetComponent<Image>();
        start.canvasScaler = canvas.GetComponent<CanvasScaler>();
        canvas.SetActive(true);
        return start;
    }

    // Login: the GameController, and the "Canvas" that Global.canvas looks up, its GameCanvas holding the content and
    // popup layers (each with its three match containers), the world canvas and the modal
    static void MakeLogin()
    {
        new GameObject("GameController", typeof(GameController));
        GameObject canvas = Make("Canvas", null, typeof(Canvas), typeof(CanvasScaler), typeof(CanvasGroup));
        canvas.SetActive(false);
        GameCanvas game = canvas.AddComponent<GameCanvas>();
        game.content = MakeLayer("Content", canvas.transform);
        game.popup = MakeLayer("Popup", canvas.transform);
        game.world = Make("World", canvas.transform, typeof(Canvas)).GetComponent<Canvas>();
        game.modal = Make("Modal", canvas.transform, typeof(Image));
        canvas.SetActive(true);
    }

    // Main: the cameras that Global looks up by name ("Main Camera", the scene's main camera, with the GameCamera and its touch
    // input, "UI Camera"),
    // and the player's island, whose IslandController makes it Global.selfIsland; blank, as the scene's objects would be
    static void MakeMain()
    {
        BlankScene.Make("Main Camera", typeof(Camera), typeof(Animator), typeof(Lean.LeanTouch), typeof(GameCamera)).tag = "MainCamera";
        BlankScene.Make("UI Camera", typeof(Camera));
        BlankScene.Make("SelfIsland", typeof(Island), typeof(IslandController));
    }

    static CanvasLayer MakeLayer(string name, Transform canvas)
    {
        CanvasLayer layer = Make(name, canvas, typeof(CanvasLayer)).GetComponent<CanvasLayer>();
        layer.matchHeight = (RectTransform)Make("MatchHeight", layer.transform).transform;
        layer.matchWidth = (RectTransform)Make("MatchWidth", layer.transform).transform;
        layer.adaptive = (RectTransform)Make("Adaptive", layer.transform).transform;
        return layer;
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }
}
