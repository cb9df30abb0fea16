// The engine's part of loading a scene: no scene ships, so the start makes the objects that the game's code finds in a
// scene and that no code creates, as the scene would hold them, and wakes them as a load does (fields set before Awake).
// The engine's SceneManager.sceneLoaded tells it of each load; a scene's objects are one entry in Objects.
using System;
using System.Collections.Generic;
using System.Reflection;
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
        // The main menu slides in and out (a popup of no type counts as up while it is active), and stays when hidden (it is
        // the menu's for the whole main game)
        BlankScene.Holds("UI_Menu", menu =>
        {
            Popup popup = menu.transform.Find("menuContainer").GetComponent<Popup>();
            popup.type = PopupType.Slider;
            popup.autoDestory = false;
        });
        // The main screen's money counter steps its money display to each new balance; its three shields
        BlankScene.Holds("UI_Main", main =>
        {
            UIMain screen = main.GetComponent<UIMain>();
            MainUIMoney counter = main.transform.Find("Left/Money").gameObject.AddComponent<MainUIMoney>();
            counter.text = screen.moneyDisplay = main.transform.Find("moneyDisplay").gameObject.AddComponent<Text>();
            screen.shieldDisplay = new Image[3];
        });
        // The activity button's prefab holds no button script: the activity centre adds the one each button needs
        BlankScene.Lacks("ActButton", typeof(ActButton));
        // The reward window finds its parts by name among its children (two rows of three places for the rewards); its reward
        // items (one that lights up, one that flies in as a star, a bubble) are prefabs apart from it
        BlankScene.Holds("UIDisplayReward", HoldsRewardWindow);
        // A reward box shows its rewards as it opens
        Spine.Unity.SkeletonDataAsset.Keys("box", "open", "show_reward");
        BlankScene.Holds("UITaskCenter", HoldTaskCenter);
        // The online lottery's eight slots; the seven days' three star boxes (parts of their panel, which resets them as it
        // wakes) and their tips, and the three rewards that a box's tip shows
        BlankScene.Holds("UI_Online", online => online.transform.Find("Container/box").GetChild(7));
        BlankScene.Holds("SevenDaysStarPanel", stars =>
        {
            SevenDaysStarPanel panel = stars.GetComponent<SevenDaysStarPanel>();
            panel.BoxList = new StarUpBox[3];
            for (int i = 0; i < panel.BoxList.Length; i++)
            {
                StarUpBox box = panel.BoxList[i] = stars.transform.Find("BoxList" + i).gameObject.AddComponent<StarUpBox>();
                box.Mparent = panel;
                box.boxImage = box.transform.Find("boxImage").gameObject.AddComponent<Image>();
                box.shadowImage = box.transform.Find("shadowImage").gameObject.AddComponent<Image>();
            }
            panel.tipObjs = new GameObject[3];
            panel.rewardShowPanel = stars.transform.Find("rewardShowPanel").gameObject.AddComponent<StarUpRewardShowPanel>();
            panel.rewardShowPanel.rewardList = new GameObject[3];
        });
        // The leaderboard's tabs (stars, unions), its star rankings (global, local, friends) and union rankings (by stars, by
        // contribution), each ranking with its list, and
        // The feedback window's two kinds of list item: the player's message and the answer
        BlankScene.Holds("FeedbackPanel", feedback => feedback.GetComponent<FeedbackPanel>().itemPrefabs = new GameObject[2]);
        BlankScene.Holds("LeaderboardPanel", board =>
        {
            LeaderboardPanel panel = board.GetComponent<LeaderboardPanel>();
            panel.starLists = new VirtualList[3];
            panel.unionLists = new VirtualList[2];
            Tabs(board, "tabGroup", 2);
            Tabs(board, "starTabGroup", 3);
            Tabs(board, "unionTabGroup", 2);
            // each row's medals for the first three
            board.transform.Find("startItemPrefab").GetComponent<LeaderboardListItem>().rankSprites = new Sprite[3];
            board.transform.Find("unionItemPrefab").GetComponent<LeaderboardUnionItem>().rankSprites = new Sprite[3];
        });
        // The attack's target panel finds its head's parts by walking the head's children, and its two tabs (revenge, friends)
        // by their TabButtons, whose parts it reads before they wake
        BlankScene.Holds("AttackTargetPanel", panel =>
        {
            Transform head = panel.transform.Find("Container/Head");
            foreach (string part in new[] { "HeadBg", "Tab", "GuideTips", "NickBg" }) head.Find(part);
            for (int i = 0; i < 2; i++)
            {
                TabButton tab = head.Find("Tab/TabGroup/TabButton_" + i).gameObject.AddComponent<TabButton>();
                tab.button = tab.transform.Find("button").GetComponent<Button>();
                tab.selectedImage = (RectTransform)tab.transform.Find("selectedImage");
            }
        });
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

    static void HoldsRewardWindow(GameObject window)
    {
        foreach (string part in new[] { "Mask", "VipTitle", "ShadowTitle", "Buttons", "RewardRoot/TopTips", "BottomTips", "ShareToggle" }) window.transform.Find(part);
        for (int i = 1; i <= 3; i++)
        {
            window.transform.Find("RewardRoot/RewardBottom/" + i + "/Anchor");
            window.transform.Find("RewardRoot/RewardTop/" + i + "/Anchor");
        }
        // The new island's bubble is a part of the buttons' row (hiding it leaves the row)
        window.transform.Find("Buttons/NewIslandBubble").gameObject.AddComponent<MultipleNewIslandDisplay>();
        window.transform.Find("prefabs").gameObject.SetActive(false);
        List<GameObject> items = new List<GameObject>();
        foreach (string item in new[] { "LightItem", "StarItem", "BubbleItem" }) items.Add(window.transform.Find("prefabs/" + item).gameObject);
        typeof(UIDisplayReward).GetField("_itemPrefabList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(window.GetComponent<UIDisplayReward>(), items);
    }

    // The task centre: its close button, its tabs (each a TabButton with its red point) over their contents (hidden until their
    // tab opens: the daily tasks with the day's award box, the task list and the main mission's parts, the seven sign-in days,
    // the invites, the recall) and the loading anchor, found by name
    static void HoldTaskCenter(GameObject center)
    {
        Transform container = center.transform.Find("Container");
        container.Find("Close");
        container.Find("LoadingAnchor");
        Type[] contents = { typeof(TaskCenterContentTask), typeof(TaskCenterContentSign), typeof(TaskCenterContentInvite), typeof(TaskCenterContentRecall) };
        string[] tabs = { "Task", "Sign", "Invite", "Recall" };
        for (int i = 0; i < tabs.Length; i++)
        {
            container.Find("TabGroup/" + tabs[i] + "/RedPoint").parent.gameObject.AddComponent<TabButton>();
            GameObject content = container.Find("Content/" + tabs[i]).gameObject;
            content.SetActive(false);
            content.AddComponent(contents[i]);
        }
        container.Find("Content/Task/DailyTask/DayAward/Get");
        container.Find("Content/Task/DailyTask/Scroll");
        foreach (string part in new[] { "NoMissionTips", "Content/Title/NameMask/Name", "Content/Title/Shuaxin_effect", "Content/Description",
            "Content/Target/Tips", "Content/Target/Progress/Foreground", "Content/Target/Progress/Value", "Content/Rewards/Group", "Content/Button" })
            container.Find("Content/Task/MainMission/" + part);
        typeof(TaskCenterContentSign).GetField("items", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(container.Find("Content/Sign").GetComponent<TaskCenterContentSign>(), new TaskSignItem[7]);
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
    // the UI, the player's island, whose IslandController makes it Global.selfIsland, the attacked island (AttackActionMgr,
    // which makes it Global.attackIsland), the AttackController and the StealController with its three raided islands; blank,
    // as the scene's objects would be
    static void MakeMain()
    {
        BlankScene.Make("Main Camera", typeof(Camera), typeof(Animator), typeof(Lean.LeanTouch), typeof(GameCamera), typeof(CameraClips)).tag = "MainCamera";
        BlankScene.Make("UI Camera", typeof(Camera));
        BlankScene.Make("UI Effect Camera", typeof(Camera));
        new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
        BlankScene.Make("SelfIsland", typeof(Island), typeof(IslandController));
        BlankScene.Make("AttackIsland", typeof(Island), typeof(AttackActionMgr));
        BlankScene.Make("AttackController", typeof(AttackController));
        BlankScene.Make("StealController", typeof(StealController));
    }

    // A tab group's buttons in a prefab
    static void Tabs(GameObject prefab, string group, int count)
    {
        Transform tabs = prefab.transform.Find(group);
        for (int i = 0; i < count; i++) tabs.Find("tab" + i).gameObject.AddComponent<TabButton>();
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
