using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using LitJson;
using UnityEngine;
using Xunit;

// Shop and pay, and the daily tasks, through PayController, PaymentData and DailyTaskModule.
public class ShopTests
{
    [Fact]
    public void APurchaseOnTheBillingStandInIsNeverDelivered()
    {
        EngineLoop.Reset();
        Global.Reset();
        Global.userData.Parse(JsonMapper.ToObject("{\"uid\":7,\"diamond\":20}"));
        PayController.Init();                       // Tencent channel, as GameController starts it
        var paid = new List<object>();
        EventCenter.AddListener("PaySucc", paid.Add);
        try
        {
            // Items bought with game money never reach billing.
            PayController.Pay(new ShopListItem(JsonMapper.ToObject("{\"pid\":\"e1\",\"buyType\":2,\"buyNum\":5}")), "shop", "energy");
            Assert.False(PayController.LoadingActive);

            var gems = new ShopListItem(JsonMapper.ToObject("{\"pid\":\"gem60\",\"buyType\":100,\"buyNum\":60,\"price\":\"6\"}"));
            PayController.Pay(gems, "shop", "diamond");
            EngineLoop.RunFrames(120);
            // The order went to billing, which never answers paid: the purchase stays pending and
            // nothing is delivered.
            Assert.True(PayController.LoadingActive);
            Assert.Equal(20, Global.userData.Diamond.ValueInt);
            Assert.Empty(paid);
        }
        finally
        {
            EventCenter.RemoveListener("PaySucc", paid.Add);
            PayController.LoadingActive = false;
        }
    }

    [Fact]
    public void QuickPayPicksTheShopItemThatCoversWhatIsMissing()
    {
        EngineLoop.Reset();
        Global.Reset();
        Global.userData.Parse(JsonMapper.ToObject("{\"uid\":7,\"money\":500,\"payHabbit\":{\"tili\":25}}"));
        using (var server = new LocalGameServer())
        {
            server.Answer("paycenter/list/", "{\"ret\":0,\"list\":{" +
                "\"money\":[{\"pid\":\"m1\",\"buyType\":1,\"buyNum\":1000,\"quickDis\":2},{\"pid\":\"m2\",\"buyType\":1,\"buyNum\":1200}]," +
                "\"tili\":[{\"pid\":\"t1\",\"buyType\":2,\"buyNum\":10},{\"pid\":\"t2\",\"buyType\":2,\"buyNum\":30},{\"pid\":\"t3\",\"buyType\":2,\"buyNum\":100}]," +
                "\"diamond\":[{\"pid\":\"d1\",\"buyType\":100,\"buyNum\":60},{\"pid\":\"d2\",\"buyType\":100,\"buyNum\":300,\"quickDis\":1.2}]}}");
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
        EngineLoop.Reset();
        Global.Reset();
        using (var server = new LocalGameServer())
        {
            server.Answer("task/list/", "{\"ret\":0,\"finish\":0,\"data\":[" +
                "{\"id\":\"steal\",\"target\":1,\"real\":1,\"isReward\":1,\"reward\":{\"money\":50}}," +
                "{\"id\":\"attack\",\"target\":3,\"real\":1,\"reward\":{\"money\":100,\"tili\":2}}," +
                "{\"id\":\"building\",\"target\":2,\"real\":0}]}");
            DailyTaskModule.LoadDatas();
            Assert.True(EngineLoop.RunUntil(() => !DailyTaskModule.isLoading && DailyTaskModule.datas.Count == 3, 300));
        }
        DailyTaskData attack = DailyTaskModule.datas[1];
        Assert.Equal(100, attack.rewards["money"]);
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
}

// A game server on 127.0.0.1 answering fixed replies, wrapped as the game's server wraps them ("_d"),
// reached through the HTTP hooks GameController installs (plain, without the symmetric crypt).
sealed class LocalGameServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, string> replies = new Dictionary<string, string>();
    readonly string oldBase = Global.CgiBaseUrl;
    readonly bool oldCrypt = Global.IsEnableSymCrypt;
    readonly HTTPBeforRequest oldRequest = HTTP.beforeReqeust;
    readonly HTTPBeforeCallback oldCallback = HTTP.beforeCallback;

    public LocalGameServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string prefix = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(prefix);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();

        Global.CgiBaseUrl = prefix;
        Global.IsEnableSymCrypt = false;
        object game = RuntimeHelpers.GetUninitializedObject(typeof(GameController));
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
        HTTP.beforeReqeust = (HTTPBeforRequest)Delegate.CreateDelegate(typeof(HTTPBeforRequest), game,
            typeof(GameController).GetMethod("GameHTTPBeforeRequest", flags));
        HTTP.beforeCallback = (HTTPBeforeCallback)Delegate.CreateDelegate(typeof(HTTPBeforeCallback), game,
            typeof(GameController).GetMethod("GameHTTPBeforeCallback", flags));
    }

    public void Answer(string path, string json) { lock (replies) replies[path] = json; }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); } catch { return; }
            string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
            string body;
            lock (replies) body = replies.TryGetValue(path, out body) ? body : "{\"ret\":-1}";
            byte[] bytes = Encoding.UTF8.GetBytes("{\"_d\":" + body + "}");
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }

    public void Dispose()
    {
        listener.Stop();
        Global.CgiBaseUrl = oldBase;
        Global.IsEnableSymCrypt = oldCrypt;
        HTTP.beforeReqeust = oldRequest;
        HTTP.beforeCallback = oldCallback;
    }
}
