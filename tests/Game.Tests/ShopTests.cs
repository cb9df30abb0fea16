using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using LitJson;
using UnityEngine;
using Xunit;
using NetworkTestKit;

// The shop's quick pay, the daily tasks' counts and the daily sign-in, through PaymentData, DailyTaskModule and DailySignModel.
public class ShopTests
{
    // A logged-in session whose game server answers one path with the given data.
    private static Server StartWithServerAnswering(string path, string json)
    {
        Server server = TestGameSession.Start();
        server.Answer(path, (request, player) => JsonNode.Parse(json).AsObject());
        return server;
    }

    [Fact]
    public void QuickPayPicksTheShopItemThatCoversWhatIsMissing()
    {
        const string list = "{\"ret\":0,\"list\":{" +
            "\"money\":[{\"pid\":\"m1\",\"buyType\":1,\"buyNum\":1000,\"quickDis\":2},{\"pid\":\"m2\",\"buyType\":1,\"buyNum\":1200}]," +
            "\"tili\":[{\"pid\":\"t1\",\"buyType\":2,\"buyNum\":10},{\"pid\":\"t2\",\"buyType\":2,\"buyNum\":30},{\"pid\":\"t3\",\"buyType\":2,\"buyNum\":100}]," +
            "\"diamond\":[{\"pid\":\"d1\",\"buyType\":100,\"buyNum\":60},{\"pid\":\"d2\",\"buyType\":100,\"buyNum\":300,\"quickDis\":1.2}]}}";
        using (StartWithServerAnswering("paycenter/list/", list))
        {
            Global.userData.Money.Value = 500;
            Global.userData.buyNum = 25;         // the bought-energy habit
            PaymentData.Init();
            Assert.True(EngineLoop.RunUntil(() => PaymentData.IsDataBack(), 300));
        }
        // 1500 short of 2000: m1 gives 1000 x 2 = 2000 and covers it; m2 gives 1200 and does not.
        Assert.Equal("m1", PaymentData.GetItemByMoney4QuickPay(2000).pid);
        Assert.Equal("m2", PaymentData.GetItemByMoney4QuickPay(1700).pid);   // exactly 1200 short
        Assert.Equal("t2", PaymentData.GetItemByTili().pid);                  // nearest to the habit of 25
        Assert.Equal("d2", PaymentData.GetItemByDiamond4Quick(100).pid);
        Assert.Equal(2f, PaymentData.GetMaxShopDiscount());
    }

    [Fact]
    public void DailyTasksLoadAndCountProgressUpToTheirTarget()
    {
        const string tasks = "{\"ret\":0,\"finish\":0,\"data\":[" +
            "{\"id\":\"steal\",\"target\":1,\"real\":1,\"isReward\":1,\"reward\":{\"money\":50}}," +
            "{\"id\":\"attack\",\"target\":3,\"real\":1,\"reward\":{\"money\":100,\"tili\":2}}," +
            "{\"id\":\"building\",\"target\":2,\"real\":0}]}";
        using (StartWithServerAnswering("task/list/", tasks))
        {
            DailyTaskModule.LoadDatas();
            Assert.True(EngineLoop.RunUntil(() => !DailyTaskModule.isLoading && DailyTaskModule.datas.Count == 3, 300));
        }
        DailyTaskData attack = DailyTaskModule.datas[1];
        Assert.False(attack.canClaim);

        EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "attack", "record", 5));
        Assert.Equal(3, attack.cur);                          // clamped at the target
        Assert.True(attack.canClaim && attack.schedule == 1f);
        EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "building", "record", -4));
        Assert.Equal(0, DailyTaskModule.datas[2].cur);       // never below zero
        EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "building"));
        Assert.Equal(1, DailyTaskModule.datas[2].cur);       // no record counts one

        DailyTaskModule.Sort();                               // claimable first, claimed last
        Assert.Equal("attack", DailyTaskModule.datas[0].id);
        Assert.Equal("steal", DailyTaskModule.datas[2].id);
        Assert.Equal(1, DailyTaskModule.GetFinishTaskCount());
    }

    // The task centre's sign-in tab calls DailySignModel's claim, which counts the day's sign-in task done in the client
    [Fact]
    public void TheDailySignInPaysTodaysTotalsAndCountsTheDaysSignInTask()
    {
        using (Server server = TestGameSession.Start())
        {
            DailyTaskModule.LoadDatas();
            Assert.True(EngineLoop.RunUntil(() => !DailyTaskModule.isLoading && DailyTaskModule.datas.Count > 0, 300));
            DailyTaskData signIn = DailyTaskModule.datas.Find(t => t.id == "daiyBouns");
            Assert.False(signIn.canClaim);

            JsonData reply = null;
            DailySignModel.Instance.GetReward(json => reply = json);
            Assert.True(EngineLoop.RunUntil(() => reply != null, 300));
            Assert.True(DailySignModel.Instance.Rewarded);       // the claim button locks
            Assert.True(signIn.canClaim);                        // the day's sign-in task is done
            // The reply holds the player's new totals, which the reward window applies as it ends
            MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(reply).ModifyDirectly();
            Assert.Equal(server.Players.Find(Global.userData.uid).Money, Global.userData.Money.Value);
        }
    }

    [Fact]
    public void AMissionWhoseGoIsCheckSelfIslandTakesThePlayerToTheMap()
    {
        using (Server server = StartWithServerAnswering("bigMap/getData", "{\"ret\":0}"))
        {
            // A new session's map data, as its game start drops the last one's
            CSharpSingleton<MapDataManager>.Instance.Destroy();
            // The scene's camera rig, whose status the map entry waits on.
            GameObject rig = new GameObject("Main Camera", typeof(Camera), typeof(Animator));
            new GameObject("Depth", typeof(Camera), typeof(DepthCameraSettings)).transform.SetParent(rig.transform);
            rig.AddComponent<GameCamera>();
            MainMissionData mission = new MainMissionData(JsonMapper.ToObject("{\"id\":\"9\",\"type\":\"goNext\",\"go\":2}"));
            CoroutineProxy.Start(JumpInfoHelper.Jump(mission.jumpType, JumpFormType.DailyTask, mission.key));
            // Entering the map begins by asking the server for the map's data.
            Assert.True(EngineLoop.RunUntil(() => server.Requests.Any(r => r.Path == "bigMap/getData"), 300));
        }
    }
}
