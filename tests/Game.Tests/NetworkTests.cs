using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using LitJson;
using UnityEngine;
using Xunit;
using GameServer;
using NetworkTestKit;

public class NetworkTests
{
    [Fact]
    public void GameRequestGoesOutEncryptedWithTheUserKeyAndTheDecryptedAnswerReachesTheCallback()
    {
        using (Server server = TestGameSession.Start())
        {
            // The handler returns the payload the callback should receive; its speaker value of 4
            // is read back from the answer at the end.
            server.Answer("props/use/", (request, player) => new JsonObject { ["ret"] = 0, ["speaker"] = 4 });
            WWWForm form = new WWWForm();
            form.AddField("type", "speaker");
            bool called = false;
            JsonData answer = null;
            HTTP.Submit("props/use/", form, json => { called = true; answer = json; });

            Assert.True(EngineLoop.RunUntil(() => called, 300));
            // Last() is the props/use/ request, because the login request was already sent by
            // Start.
            Request sent = server.Requests.Last();
            string uid = Global.userData.uid.ToString();
            Assert.Equal("props/use/", sent.Path);
            // Key is the key the server found the body encrypted with, and it must be this
            // player's own secret.
            Assert.Equal(server.Players.Find(Global.userData.uid).Secret, sent.Key);
            Assert.Equal("speaker", sent.Form["type"]);
            Assert.Equal(uid, sent.Form["_uid"]);
            Assert.Equal(uid, sent.Headers["Syhm-Uid"]);
            // The path enters the sign with its slashes turned into underscores and the trailing
            // one dropped, so "props/use/" appears as "props_use".
            Assert.Equal(Utils.StringToMD5(Global.SymKey + uid + Global.SymVersion + "props_use"), sent.Headers["Syhm-Sign"]);
            Assert.Equal(4, (int)answer["speaker"]);
            // The envelope's time reaches the payload
            Assert.InRange(JsonUtils.GetLong(answer, "_t"), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }
    }

    [Fact]
    public void LoginUsesTheSharedKeyAndUidZeroWhileUpdateCheckGoesPlain()
    {
        using (Server server = TestGameSession.Start())
        {
            JsonData check = null;
            HTTP.Submit("appUpdate/check/", null, json => check = json);

            Assert.True(EngineLoop.RunUntil(() => check != null, 300));
            // Start sent the only login, so exactly one game/login/ request is expected.
            Request login = server.Requests.Single(r => r.Path == "game/login/");
            // Before login there is no user secret or uid yet, so login uses the shared SymKey and
            // carries uid "0".
            Assert.Equal(Global.SymKey, login.Key);
            Assert.Equal("0", login.Headers["Syhm-Uid"]);
            Request sent = server.Requests.Single(r => r.Path == "appUpdate/check/");
            // A null Key means the server received this body unencrypted, yet the form still
            // carries the logged-in uid.
            Assert.Null(sent.Key);
            Assert.Equal(Global.userData.uid.ToString(), sent.Form["_uid"]);
            Assert.Equal(Global.version, (string)check["version"]);
        }
    }

    [Fact]
    public void BadAnswersGiveTheCallbackNullAndAFailedRequestIsResentOnceWithTheSameTime()
    {
        using (Server server = TestGameSession.Start())
        {
            // Sent plain where the client decrypts; failing with HTTP 500; encrypted but without the "_d" envelope
            server.Answer("bad/plain/", (request, player) => "{\"_d\":{\"ret\":0}}");
            server.Answer("bad/status/", (request, player) => null);
            // This answer is encrypted with the request's own key, so it decrypts; only the
            // missing "_d" wrapper makes it bad.
            server.Answer("bad/nodata/", (request, player) => Convert.ToBase64String(SymCrypt.EnCrypt(Encoding.UTF8.GetBytes("{\"ret\":0}"), request.Key)));
            Dictionary<string, JsonData> called = new Dictionary<string, JsonData>();
            foreach (string url in new[] { "bad/plain/", "bad/status/", "bad/nodata/" })
            {
                // A null answer is stored too, so called.Count reaches 3 only once every callback
                // has run.
                HTTP.Submit(url, null, json => called[url] = json);
            }

            Assert.True(EngineLoop.RunUntil(() => called.Count == 3, 600));
            Assert.All(called.Values, Assert.Null);
            Request[] failed = server.Requests.Where(r => r.Path == "bad/status/").ToArray();
            // Only the failed status is resent, and only once, so two records exist; both carry
            // the same "time" form field.
            Assert.Equal(2, failed.Length);
            Assert.Equal(failed[0].Form["time"], failed[1].Form["time"]);
            // An answer that fails to decrypt is not resent.
            Assert.Single(server.Requests, r => r.Path == "bad/plain/");
        }
    }

    [Fact]
    public void WebSocketClientLogsInOnOpenAndHandlesAPushOnTheEngineFrame()
    {
        using (TestGameSession.Start())
        using (PushSocketServer server = new PushSocketServer("{\"msgType\":\"QuickPay\",\"tili\":7}"))
        {
            // No connect call follows, because the client opens the socket and sends its login by
            // itself, so the URL must be set before the client is made.
            Global.userData.socketUrl = server.Url;
            Global.userData.buyNum = 1;
            WebSocketClient client = new WebSocketClient();
            try
            {
                // Wait(10) blocks for at most 10 ms per frame, so engine frames keep running while
                // the socket thread connects.
                Assert.True(EngineLoop.RunUntil(() => server.LoginReceived.Wait(10), 300));
                server.Push();
                Assert.True(server.Pushed.Wait(5000));
                Thread.Sleep(100);
                // The push has arrived and a pause has passed, yet buyNum is still 1, so the
                // message is not applied on the socket's thread.
                Assert.Equal(1, Global.userData.buyNum);
                // Each spin runs one engine frame, and the push's tili of 7 only reaches buyNum
                // inside such a frame.
                Assert.True(SpinWait.SpinUntil(() => { EngineLoop.RunFrame(); return Global.userData.buyNum == 7; }, 5000));
                JsonData login = JsonMapper.ToObject(server.FirstMessage);
                Assert.Equal("login", (string)login["msgType"]);
                Assert.Equal(Global.userData.uid, (int)login["uid"]);
                Assert.Equal(Global.userData.mtkey, (string)login["mtkey"]);
            }
            finally
            {
                // Disconnecting in finally closes the socket even when an assertion fails, and the
                // server's receive loop answers that close.
                client.Disconnect();
            }
        }
    }
}

namespace NetworkTestKit
{
    /// <summary>
    /// Starts the game's controller (its HTTP hooks and managers) and logs an account in on the game's server stand-in through
    /// the game's login request, as after the game's login answer; a given server keeps its players for the next session.
    /// </summary>
    internal static class TestGameSession
    {
        public static Server Start(Server server = null)
        {
            server = Open(server);
            WWWForm form = new WWWForm();
            form.AddField("openid", "test-account");
            JsonData login = null;
            // The login goes through the newly created controller, so it takes the same path as
            // any game request.
            HTTP.Submit("game/login/", form, json => login = json);
            Assert.True(EngineLoop.RunUntil(() => login != null, 300));
            // Parse fills Global.userData, and the tests then expect its uid in every request's
            // _uid field.
            Global.userData.Parse(login);
            return server;
        }

        // The game's controller before login, pointed at the server
        public static Server Open(Server server = null)
        {
            // The game ends a session with "Logout" before clearing its listeners, so managers such as
            // DailyTaskModule drop their state and register again in the next session.
            EventCenter.Invoke("Logout", null);
            EngineLoop.Reset();
            EventCenter.RemoveAll();
            // A module that a Logout listener after its own asked for again has lost its listeners with the rest: made anew
            typeof(DailyTaskModule).GetField("taskModule", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            Global.Reset();
            new GameObject("GameController").AddComponent<GameController>();
            server = server ?? new Server(FreePort());
            Global.CgiBaseUrl = server.CgiUrl;
            return server;
        }

        public static int FreePort()
        {
            // Port 0 makes the system pick a free loopback port, which is read back and released
            // for the caller.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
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
        /// <summary>
        /// This gate holds the single push until Push or Dispose completes it.
        /// </summary>
        private readonly TaskCompletionSource<bool> pushNow = new TaskCompletionSource<bool>();
        public readonly ManualResetEventSlim LoginReceived = new ManualResetEventSlim();
        public readonly ManualResetEventSlim Pushed = new ManualResetEventSlim();
        /// <summary>
        /// FirstMessage is written on the server task before LoginReceived is set, so it is read
        /// only after that wait.
        /// </summary>
        public string FirstMessage;

        public PushSocketServer(string push)
        {
            this.push = push;
            int port = TestGameSession.FreePort();
            // The HTTP prefix and the ws Url share host and port, because HttpListener accepts the
            // WebSocket upgrade on that prefix.
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            Url = "ws://127.0.0.1:" + port + "/";
            listener.Start();
            // Serve runs in the background, so the constructor returns while the listener waits
            // for the client.
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            try
            {
                HttpListenerContext context = await listener.GetContextAsync();
                HttpListenerWebSocketContext ws = await context.AcceptWebSocketAsync(null);
                byte[] buffer = new byte[8192];
                // One receive of up to 8192 bytes is taken as the whole first message.
                WebSocketReceiveResult result = await ws.WebSocket.ReceiveAsync(new ArraySegment<byte>(buffer), stop.Token);
                FirstMessage = Encoding.UTF8.GetString(buffer, 0, result.Count);
                LoginReceived.Set();
                await pushNow.Task;
                await ws.WebSocket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(push)), WebSocketMessageType.Text, true, stop.Token);
                Pushed.Set();
                // After the push, receiving continues so that a close from the client is answered
                // with a normal close, which ends the loop.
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
            // TrySetResult makes a repeated Push, or a Push after Dispose, have no effect.
            pushNow.TrySetResult(true);
        }

        public void Dispose()
        {
            // Releasing the gate, cancelling pending receives and closing the listener stops
            // Serve, and the exceptions this raises end it through its catch.
            pushNow.TrySetResult(false);
            stop.Cancel();
            listener.Close();
        }
    }
}
