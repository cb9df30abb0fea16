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
        // A Popup's settings (its animation, whether it counts as a popup, masks the game, hides the main UI, goes when
        // hidden) and a wheel rotor's (whether it turns a super wheel) are the ticks of a prefab's author: a blank one's are
        // off, so a blank Popup shows and hides its panel and nothing else, and a blank rotor turns a plain wheel
        BlankScene.Unticked(typeof(Popup));
        BlankScene.Unticked(typeof(WheelRotate));
        SceneManager.sceneLoaded -= OnLoaded;
        SceneManager.sceneLoaded += OnLoaded;
    }

    static void OnLoaded(Scene scene, LoadSceneMode mode)
    {
        Action make;
        if (Objects.TryGetValue(scene.name, out make)) make();
    }

    // StartScene, the first scene: a canvas with StartScene on it, its CanvasScaler and the two splash images; and the game's
    // native bridge, AndroidNative, which the Java side's messages find by its name
    internal static StartScene MakeStartScene()
    {
        new GameObject("AndroidNative", typeof(AndroidNative));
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

    // Main: the cameras that Global looks up by name ("Main Camera", the scene's main camera, with the GameCamera, its touch
    // input and its clips' ends, "UI Camera", "UI Effect Camera"), the EventSystem that the map asks whether a press is over
    // the UI, the player's island, whose IslandController makes it Global.selfIsland, the island looked at (FriendIsland, which
    // flies the camera to another's island and shows it), the attacked island (AttackActionMgr,
    // which makes it Global.attackIsland), the AttackController, the StealController with its three raided islands and the
    // EnterSeabedEffect (the pet window's way under the sea, found by the static instance its Awake sets); blank, as the
    // scene's objects would be
    static void MakeMain()
    {
        BlankScene.Make("Main Camera", typeof(Camera), typeof(Animator), typeof(Lean.LeanTouch), typeof(GameCamera), typeof(CameraClips)).tag = "MainCamera";
        BlankScene.Make("UI Camera", typeof(Camera));
        BlankScene.Make("UI Effect Camera", typeof(Camera));
        new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
        BlankScene.Make("SelfIsland", typeof(Island), typeof(IslandController));
        BlankScene.Make("FriendIsland", typeof(Island), typeof(FriendIsland));
        BlankScene.Make("AttackIsland", typeof(Island), typeof(AttackActionMgr));
        BlankScene.Make("AttackController", typeof(AttackController));
        BlankScene.Make("StealController", typeof(StealController));
        BlankScene.Make("EnterSeabedEffect", typeof(EnterSeabedEffect));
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

// The main camera's animation clips, which don't ship: a clip that the animator plays ends a clip's length later with its last
// event, GameCamera.PauseAnimation at the move's target (a "To..." status moves to the camera's destination; the camera is
// already at any other)
class CameraClips : MonoBehaviour
{
    const float ClipLength = 1;
    float m_playing;

    void Update()
    {
        GameCamera camera = GetComponent<GameCamera>();
        m_playing = camera.AniMoving ? m_playing + Time.deltaTime : 0;
        if (m_playing < ClipLength) return;
        m_playing = 0;
        camera.PauseAnimation(camera.status.ToString().StartsWith("To") ? camera.destStatus : camera.status);
    }
}
