/*
 * Xunit tests that drive the game's own classes and check where each job ends. Each test first
 * resets the engine loop and the globals so no state carries over, or starts a TestGameSession
 * server that records requests and answers the paths it is given. The tests then step frames with
 * EngineLoop until a condition holds or the frame bound runs out. Reflection with the Hidden flags
 * reaches non-public fields and puts objects in place that the real scene would otherwise build.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using GameServer;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using NetworkTestKit;

// Where a job ends: the union's task list and yesterday's reward, the notice board at game start, reward items
// reaching their slots, a shield's burst and the attack targets' show, through the game's own code.
public class JobEndTests
{
    /// <summary>
    /// One set of flags covers both instance and static non-public members, so it serves
    /// UIManager's instance dictionary as well as the static mInstance and prefabs fields.
    /// </summary>
    const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>
    /// Passing false to SetParent keeps the new object's local transform, so the localPosition
    /// given is relative to the parent.
    /// </summary>
    static GameObject Child(Transform parent, string name, Vector3 localPosition)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    [Fact]
    public void ARefreshedUnionTaskListFillsTheTaskTabInServerOrder()
    {
        EngineLoop.Reset();
        Global.Reset();
        UnionTaskData data = UnionManager.Instance.UnionTaskData;
        List<UnionTaskInfoData> shown = data.GetTaskData();
        // The refresh reply as UIUnionRefreshTask passes it to UIUnionTaskPanel.OnRefreshTask
        data.SetTaskData(JsonMapper.ToObject("{\"ret\":0,\"isDinner\":true,\"list\":[" +
            "{\"content\":\"steal\",\"times\":5,\"realTimes\":2,\"scenes\":3,\"type\":\"steal\"}," +
            "{\"content\":\"spin\",\"times\":100,\"realTimes\":100,\"level\":2}]}"));
        // The list taken before the refresh is the same object afterwards, so SetTaskData refills
        // it in place and any view holding the list sees the new tasks.
        Assert.Same(shown, data.GetTaskData());
        Assert.Equal(new[] { "steal", "spin" }, shown.Select(t => t.TaskDesc));
        // The reply's times 5, realTimes 2 and scenes 3 land in Times, RealTimes and Scene, and
        // level 2 lands in the second task's Level.
        Assert.True(shown[0].RealTimes == 2 && shown[0].Times == 5 && shown[0].Scene == 3 && shown[1].Level == 2);
        Assert.True(data.IsDinner);
        // The next refresh replaces the list rather than adding to it
        data.SetTaskData(JsonMapper.ToObject("{\"ret\":0,\"list\":[{\"content\":\"fire\"}]}"));
        // One entry replaces the two, so the count goes from 2 to 1 and nothing is appended.
        Assert.Equal("fire", Assert.Single(shown).TaskDesc);
        // The second reply carries no isDinner key, and the flag reads false.
        Assert.False(data.IsDinner);
    }

    [Fact]
    public void ThePickOfYesterdaysUnionRewardIsClaimedAsYesterdays()
    {
        const string reward = "{\"ret\":0,\"dnLevel\":1,\"level\":1,\"must\":{\"money\":10},\"props\":{\"fish\":1,\"heart\":1}}";
        using (Server server = TestGameSession.Start())
        {
            // Every family/dinnerReward request gets a fresh copy of the same reward, which offers
            // fish and heart as props.
            server.Answer("family/dinnerReward", (request, player) => JsonNode.Parse(reward).AsObject());
            // A reward window is on screen, so the union's reward waits its turn in the queue
            GameObject window = new GameObject("UIDisplayReward");
            window.AddComponent<UIWin>();
            // Listing the bare object under WinID.UIDisplayReward makes UIManager count the window
            // as open without building the real one.
            var windows = (Dictionary<WinID, GameObject>)typeof(UIManager).GetField("_openedWinGameObjectDict", Hidden).GetValue(UIManager.Instance);
            windows[WinID.UIDisplayReward] = window;

            UnionManager.Instance.GetBackReward();
            RewardObject next = null;
            // The reward only reaches the queue's head after the request's reply has come back,
            // and the assert fails if that has not happened within the bound of 300.
            Assert.True(EngineLoop.RunUntil(() => (next = MonoSingleton<RewardMgr>.Instance.GetNextDisplayRewardParams()) != null, 300));
            // As the window's close button does once the player has picked
            next.optionalRewardData.onRequestOptionalReward(next.optionalRewardData, new HashSet<string> { "fish" }, json => { });
            Assert.True(EngineLoop.RunUntil(() => server.Requests.Any(r => r.Path == "family/reward"), 300));
            GameServer.Request claim = server.Requests.First(r => r.Path == "family/reward");
            // "yestoday" is the form key as the game spells it, and "1" marks the claim as
            // yesterday's.
            Assert.Equal("1", claim.Form["yestoday"]);
            Assert.Equal("fish", claim.Form["props"]);
        }
    }

    [Fact]
    public void TheGameStartAsksForTheNoticeBoardBeforeShowingIt()
    {
        using (Server server = TestGameSession.Start())
        {
            // The task gets an empty JSON object, and the test watches only for the notice board
            // request.
            CoroutineProxy.Start(new GameStartTask().Start(JsonMapper.ToObject("{}")));   // as GameController does after login
            Assert.True(EngineLoop.RunUntil(() => server.Requests.Any(r => r.Path == URLs.NoticeBoard), 60));
        }
    }

    [Fact]
    public void EachWayOfShowingRewardsBringsEveryItemToItsSlot()
    {
        EngineLoop.Reset();
        Global.Reset();
        SpriteCache icons = new GameObject("RewardAssets").AddComponent<SpriteCache>();
        // An empty resource array gives the items no icons, but they still load.
        icons.resources = new SpriteCache.CacheResources[0];
        Global.assets.rewardAssets = icons;
        // The window with its box below the centre and three slots above it; a plain reward item
        GameObject window = new GameObject("UIDisplayReward", typeof(RectTransform));
        // The box sits at y -200, below the three anchors at y 140, so every strategy moves its
        // items away from the box before they reach their slots.
        Child(window.transform, "BoxSpine", new Vector3(0, -200, 0)).AddComponent<DynamicSpine>();
        UIDisplayReward displayWin = window.AddComponent<UIDisplayReward>();
        List<Transform> anchors = new[] { -300f, 0f, 300f }.Select(x => Child(window.transform, "Anchor", new Vector3(x, 140, 0)).transform).ToList();
        GameObject item = new GameObject("RewardItem", typeof(RectTransform));
        Child(Child(item.transform, "Root", Vector3.zero).transform, "Image", Vector3.zero).AddComponent<Image>();
        Child(item.transform, "Num", Vector3.zero).AddComponent<Text>();
        item.AddComponent<RewardItem>();
        // One frame runs before loading so the window and the item template have been through a
        // frame.
        EngineLoop.RunFrame();

        // Three reward kinds give three items, one for each anchor, in order.
        RewardData rewards = new RewardData(JsonMapper.ToObject("{\"money\":50,\"fish\":2,\"heart\":1}"), false);
        foreach (DisplayRewardStrategy strategy in new DisplayRewardStrategy[] { new DisplayRewardStrategy_PopIn(item, displayWin),
            new DisplayRewardStrategy_FlyIn(item, displayWin), new DisplayRewardStrategy_ScaleIn(item, displayWin) })
        {
            List<RewardItem> items = new List<RewardItem>();
            bool loaded = false;
            CoroutineProxy.Start(strategy.LoadRewardItems(rewards, anchors, items, () => loaded = true, null));
            Assert.True(EngineLoop.RunUntil(() => loaded, 300));
            Assert.Equal(3, items.Count);
            for (int i = 0; i < 3; i++)
            {
                // World positions are compared within 0.01, and the strategy's name in the message
                // shows which way of showing failed.
                Assert.True(Vector3.Distance(anchors[i].position, items[i].transform.position) < 0.01f, strategy + " item " + i);
                // The scale must end at one, including after the scale-in.
                Assert.Equal(Vector3.one, items[i].transform.localScale);
            }
        }
    }

    [Fact]
    public void AShieldBurstsWhereTheShellBrokeItAndAtItsOwnSize()
    {
        EngineLoop.Reset();
        Global.Reset();
        // The private pool is built on an object named "DefendBomb", so each burst it hands out
        // has a name that the filter below can find.
        typeof(GlobalAssets).GetField("_defendBombPool", Hidden).SetValue(Global.assets, new ObjectPool(new GameObject("DefendBomb"), 1, false, true));
        Transform island = new GameObject("Island").transform;
        GameObject shieldObject = Child(island, "Shield", Vector3.zero);
        shieldObject.AddComponent<Animator>();
        Shield shield = shieldObject.AddComponent<Shield>();
        GameObject building = Child(island, "Building2", new Vector3(3, 0, 5));

        // As IslandController does on a defended attack: the break position first, then the shield over the target
        shield.breakPosition = new Vector3(4, 1, 6);
        shield.TransformMiniShieldScale(building, building.transform.localPosition);
        shield.PlayBomb();
        shield.breakPosition = new Vector3(3, 1, 7);
        shield.TransformScale(building, building.transform.localPosition);
        shield.PlayBomb();

        // The bursts are read as the island's children in sibling order, so the first PlayBomb
        // gives bombs[0].
        Transform[] bombs = island.Cast<Transform>().Where(t => t.name.StartsWith("DefendBomb")).ToArray();
        Assert.Equal(2, bombs.Length);
        // Each burst sits at the breakPosition set just before it, (4,1,6) and then (3,1,7), and
        // not at the building's (3,0,5).
        Assert.Equal(new Vector3(4, 1, 6), bombs[0].localPosition);
        // The mini shield's burst is 0.35 wide, while the full shield's below is 1.
        Assert.Equal(0.35f, bombs[0].localScale.x, 3);
        Assert.Equal(new Vector3(3, 1, 7), bombs[1].localPosition);
        Assert.Equal(1f, bombs[1].localScale.x, 3);
    }

    [Fact]
    public void HidingTheAttackTargetsStopsTheirStaggeredShow()
    {
        EngineLoop.Reset();
        Global.Reset();
        // The targets' prefab (IslandButton/AttackSelect) and the island model load as null here
        GameObject select = new GameObject("AttackSelect");
        // The select object stays inactive until every button is assigned, and it is activated
        // again after the loop.
        select.SetActive(false);
        AttackSelect targets = select.AddComponent<AttackSelect>();
        GameObject model = new GameObject("Island");
        // Every building index gets a button and a model child BuildingN with a Bomb child.
        for (int i = 0; i < IslandData.buildingCount; i++)
        {
            GameObject button = Child(select.transform, "Button" + i, Vector3.zero);
            button.AddComponent<Image>();
            button.AddComponent<Button>();
            targets.buttons[i] = button.AddComponent<IslandButton>();
            Child(Child(model.transform, "Building" + i, new Vector3(i, 0, 0)).transform, "Bomb", Vector3.up);
        }
        select.SetActive(true);
        // Writing the static instance lets the static Show and Hide reach this object.
        typeof(AttackSelect).GetField("mInstance", Hidden).SetValue(null, targets);
        ((Dictionary<int, GameObject>)typeof(Island).GetField("prefabs", Hidden).GetValue(null))[1] = model;
        Global.attackIsland = new GameObject("AttackIsland").AddComponent<Island>();
        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.SetActive(false);
        GameCamera gameCamera = mainCamera.AddComponent<GameCamera>();
        gameCamera.cameraComponent = mainCamera.AddComponent<Camera>();
        Global.camera = gameCamera;
        Global.uiCamera = new GameObject("UI Camera").AddComponent<Camera>();
        IslandData data = new IslandData { islandId = 1, buildings = new[] { 2, 3, 1, 0, 4 }, buildingHps = new[] { 1f, 0.5f, 1f, 0f, 1f } };

        CoroutineProxy.Start(AttackSelect.Show(data));   // as UISkillSelector does
        EngineLoop.RunFrame();
        // After one frame only the first button shows, because the show reveals the buttons over
        // later frames.
        Assert.True(AttackSelect.Visible && targets.buttons[0].visible && !targets.buttons[1].visible);
        AttackSelect.Hide();                             // as Manta does
        // A run of 120 frames would let a show that was still going reveal more buttons, so none
        // being visible means Hide stopped it.
        EngineLoop.RunFrames(120);
        Assert.DoesNotContain(targets.buttons, b => b.visible);
    }
}
