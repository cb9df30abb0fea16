using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LitJson;
using UnityEngine;
using Xunit;
using NetworkTestKit;

public class NetworkTests
{
    [Fact]
    public void GameRequestGoesOutEncryptedWithTheUserKeyAndTheDecryptedAnswerReachesTheCallback()
    {
        using (SymCgiServer server = new SymCgiServer(req => "{\"_d\":{\"ret\":0,\"speaker\":4},\"_t\":\"trace-1\"}"))
        {
            TestGameSession.Start(server);
            WWWForm form = new WWWForm();
            form.AddField("type", "speaker");
            bool called = false;
            JsonData answer = null;
            HTTP.Submit("props/use/", form, json => { called = true; answer = json; });

            Assert.True(EngineLoop.RunUntil(() => called, 300));
            SymCgiServer.Request request = server.Requests.Single();
            Assert.Equal("props/use/", request.Path);
            Assert.Equal(TestGameSession.UserKey, request.Key);
            Assert.Equal("speaker", request.Form["type"]);
            Assert.Equal("1001", request.Form["_uid"]);
            Assert.Equal("1001", request.Headers["Syhm-Uid"]);
            Assert.Equal(Utils.StringToMD5(Global.SymKey + "1001" + Global.SymVersion + "props_use"), request.Headers["Syhm-Sign"]);
            Assert.Equal(4, (int)answer["speaker"]);
            Assert.Equal("trace-1", (string)answer["_t"]);
        }
    }

    [Fact]
    public void LoginUsesTheSharedKeyAndUidZeroWhileUpdateCheckGoesPlain()
    {
        using (SymCgiServer server = new SymCgiServer(req => "{\"_d\":{\"ret\":0}}"))
        {
            TestGameSession.Start(server);
            int answers = 0;
            HTTP.Submit("game/login/", null, json => { if (json != null) answers++; });
            HTTP.Submit("appUpdate/check/", null, json => { if (json != null) answers++; });

            Assert.True(EngineLoop.RunUntil(() => answers == 2, 300));
            SymCgiServer.Request login = server.Requests.Single(r => r.Path == "game/login/");
            Assert.Equal(Global.SymKey, login.Key);
            Assert.Equal("0", login.Headers["Syhm-Uid"]);
            SymCgiServer.Request check = server.Requests.Single(r => r.Path == "appUpdate/check/");
            Assert.Null(check.Key);
            Assert.Equal("1001", check.Form["_uid"]);
        }
    }

    [Fact]
    public void BadAnswersGiveTheCallbackNullAndAFailedRequestIsResentOnceWithTheSameTime()
    {
        using (SymCgiServer server = new SymCgiServer(req => req.Path == "bad/plain/" ? SymCgiServer.PlainPrefix + "{\"_d\":{\"ret\":0}}"
            : req.Path == "bad/status/" ? null : "{\"ret\":0}"))
        {
            TestGameSession.Start(server);
            Dictionary<string, JsonData> called = new Dictionary<string, JsonData>();
            foreach (string url in new[] { "bad/plain/", "bad/status/", "bad/nodata/" })
            {
                HTTP.Submit(url, null, json => called[url] = json);
            }

            Assert.True(EngineLoop.RunUntil(() => called.Count == 3, 600));
            Assert.All(called.Values, Assert.Null);
            SymCgiServer.Request[] failed = server.Requests.Where(r => r.Path == "bad/status/").ToArray();
            Assert.Equal(2, failed.Length);
            Assert.Equal(failed[0].Form["time"], failed[1].Form["time"]);
            Assert.Single(server.Requests, r => r.Path == "bad/plain/");
        }
    }

    [Fact]
    public void WebSocketClientLogsInOnOpenAndHandlesAPushOnTheEngineFrame()
    {
        using (PushSocketServer server = new PushSocketServer("{\"msgType\":\"QuickPay\",\"tili\":7}"))
        {
            TestGameSession.Start(null, server.Url);
            Global.userData.buyNum = 1;
            WebSocketClient client = new WebSocketClient();
            try
            {
                Assert.True(EngineLoop.RunUntil(() => server.LoginReceived.Wait(10), 300));
                server.Push();
                Assert.True(server.Pushed.Wait(5000));
                Thread.Sleep(100);
                Assert.Equal(1, Global.userData.buyNum);
                Assert.True(SpinWait.SpinUntil(() => { EngineLoop.RunFrame(); return Global.userData.buyNum == 7; }, 5000));
                JsonData login = JsonMapper.ToObject(server.FirstMessage);
                Assert.Equal("login", (string)login["msgType"]);
                Assert.Equal(1001, (int)login["uid"]);
                Assert.Equal("mt-1001", (string)login["mtkey"]);
            }
            finally
            {
                client.Disconnect();
            }
        }
    }
}

namespace NetworkTestKit
{
    /// <summary>
    /// Starts the game's controller (its HTTP hooks and managers) and a logged-in user, as after the game's login answer.
    /// </summary>
    internal static class TestGameSession
    {
        public const string UserKey = "user-key-1001";

        public static void Start(SymCgiServer server, string socketUrl = "")
        {
            // The game ends a session with "Logout" before clearing its listeners, so managers such as
            // DailyTaskModule drop their state and register again in the next session.
            EventCenter.Invoke("Logout", null);
            EngineLoop.Reset();
            EventCenter.RemoveAll();
            Global.Reset();
            new GameObject("GameController").AddComponent<GameController>();
            Global.CgiBaseUrl = server != null ? server.BaseUrl : "http://127.0.0.1:" + FreePort() + "/";
            JsonData login = JsonMapper.ToObject("{\"uid\":1001,\"name\":\"Ann\",\"mtkey\":\"mt-1001\",\"secret\":\"" + UserKey + "\"}");
            login["BRODACAST_URL"] = new JsonData();
            login["BRODACAST_URL"].Add(socketUrl);
            Global.userData.Parse(login);
        }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }

    /// <summary>
    /// A local stand-in for the game's CGI server: it decrypts each request body with SymCrypt (the shared key for login,
    /// the user's key otherwise), keeps the plain request, and answers the handler's JSON encrypted with the same key.
    /// A null answer gives HTTP 500; an answer starting with PlainPrefix is sent as it is.
    /// </summary>
    internal sealed class SymCgiServer : IDisposable
    {
        public const string PlainPrefix = "plain:";

        public sealed class Request
        {
            public string Path;
            public string Key;
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
            public Dictionary<string, string> Form = new Dictionary<string, string>();
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly Func<Request, string> answer;
        private readonly ConcurrentQueue<Request> requests = new ConcurrentQueue<Request>();
        public readonly string BaseUrl;

        public SymCgiServer(Func<Request, string> answer)
        {
            this.answer = answer;
            BaseUrl = "http://127.0.0.1:" + TestGameSession.FreePort() + "/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            Task.Run(Serve);
        }

        public Request[] Requests
        {
            get { return requests.ToArray(); }
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status = 200;
            byte[] body = new byte[0];
            try
            {
                Request request = new Request();
                request.Path = context.Request.Url.AbsolutePath.TrimStart('/');
                foreach (string name in context.Request.Headers.AllKeys)
                {
                    request.Headers[name] = context.Request.Headers[name];
                }
                string text = new System.IO.StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                if (request.Headers.ContainsKey("Syhm-Uid"))
                {
                    request.Key = request.Path == "game/login/" ? Global.SymKey : TestGameSession.UserKey;
                    text = Encoding.UTF8.GetString(SymCrypt.DeCrypt(Convert.FromBase64String(text), request.Key));
                }
                foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = pair.Split('=');
                    request.Form[WebUtility.UrlDecode(kv[0])] = WebUtility.UrlDecode(kv.Length > 1 ? kv[1] : string.Empty);
                }
                requests.Enqueue(request);
                string json = answer(request);
                if (json == null)
                {
                    status = 500;
                }
                else if (json.StartsWith(PlainPrefix) || request.Key == null)
                {
                    body = Encoding.UTF8.GetBytes(json.StartsWith(PlainPrefix) ? json.Substring(PlainPrefix.Length) : json);
                }
                else
                {
                    body = Encoding.UTF8.GetBytes(Convert.ToBase64String(SymCrypt.EnCrypt(Encoding.UTF8.GetBytes(json), request.Key)));
                }
            }
            catch (Exception)
            {
                status = 400;
            }
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>
    /// A local WebSocket server taking one connection: it keeps the first text message, then sends one push when told.
    /// </summary>
    internal sealed class PushSocketServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string push;
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        public readonly string Url;
        private readonly TaskCompletionSource<bool> pushNow = new TaskCompletionSource<bool>();
        public readonly ManualResetEventSlim LoginReceived = new ManualResetEventSlim();
        public readonly ManualResetEventSlim Pushed = new ManualResetEventSlim();
        public string FirstMessage;

        public PushSocketServer(string push)
        {
            this.push = push;
            int port = TestGameSession.FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            Url = "ws://127.0.0.1:" + port + "/";
            listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            try
            {
                HttpListenerContext context = await listener.GetContextAsync();
                HttpListenerWebSocketContext ws = await context.AcceptWebSocketAsync(null);
                byte[] buffer = new byte[8192];
                WebSocketReceiveResult result = await ws.WebSocket.ReceiveAsync(new ArraySegment<byte>(buffer), stop.Token);
                FirstMessage = Encoding.UTF8.GetString(buffer, 0, result.Count);
                LoginReceived.Set();
                await pushNow.Task;
                await ws.WebSocket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(push)), WebSocketMessageType.Text, true, stop.Token);
                Pushed.Set();
                while (ws.WebSocket.State == WebSocketState.Open)
                {
                    result = await ws.WebSocket.ReceiveAsync(new ArraySegment<byte>(buffer), stop.Token);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        await ws.WebSocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void Push()
        {
            pushNow.TrySetResult(true);
        }

        public void Dispose()
        {
            pushNow.TrySetResult(false);
            stop.Cancel();
            listener.Close();
        }
    }
}
