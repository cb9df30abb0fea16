// Stand-in for BestHTTP's connection layer (BestHTTP.Connections, BestHTTP): the network work of one WebSocket on a worker task, and the delegator that hands its events to the engine's frame.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP.Connections
{
    internal sealed class WebSocketConnection
    {
        private const ushort NormalClosure = 1000;
        private const ushort NoStatus = 1005;
        private const ushort Abnormal = 1006;

        private readonly BestHTTP.WebSocket.WebSocket owner;
        private readonly Uri uri;
        private readonly ClientWebSocket socket = new ClientWebSocket();
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        // Sends run one after another, as the socket allows one at a time.
        private Task sending = Task.CompletedTask;
        private int ended;

        public WebSocketConnection(BestHTTP.WebSocket.WebSocket owner, Uri uri)
        {
            this.owner = owner;
            this.uri = uri;
        }

        public bool IsOpen
        {
            get { return socket.State == WebSocketState.Open; }
        }

        public void Open()
        {
            HTTPUpdateDelegator.CheckInstance();
            Task.Run(Run);
        }

        public void Send(string message)
        {
            byte[] data = Encoding.UTF8.GetBytes(message);
            Chain(() => socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, cancel.Token));
        }

        // An open socket says goodbye and waits for the server's reply; one still connecting is dropped.
        public void Close()
        {
            if (IsOpen)
            {
                Chain(() => socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None));
            }
            else
            {
                cancel.Cancel();
            }
        }

        private void Chain(Func<Task> step)
        {
            sending = sending.ContinueWith(t => step()).Unwrap().ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    Failed(t.Exception.GetBaseException());
                }
            });
        }

        private async Task Run()
        {
            try
            {
                await socket.ConnectAsync(uri, cancel.Token);
                Post(() =>
                {
                    if (owner.OnOpen != null)
                    {
                        owner.OnOpen(owner);
                    }
                });
                byte[] buffer = new byte[8192];
                MemoryStream message = new MemoryStream();
                while (true)
                {
                    WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), cancel.Token);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        if (socket.State == WebSocketState.CloseReceived)
                        {
                            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                        }
                        Closed(result.CloseStatus.HasValue ? (ushort)result.CloseStatus.Value : NoStatus, result.CloseStatusDescription);
                        return;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage)
                    {
                        continue;
                    }
                    byte[] data = message.ToArray();
                    message.SetLength(0);
                    if (result.MessageType == WebSocketMessageType.Text)
                    {
                        string text = Encoding.UTF8.GetString(data);
                        Post(() =>
                        {
                            if (owner.OnMessage != null)
                            {
                                owner.OnMessage(owner, text);
                            }
                        });
                    }
                    else
                    {
                        Post(() =>
                        {
                            if (owner.OnBinary != null)
                            {
                                owner.OnBinary(owner, data);
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                if (cancel.IsCancellationRequested)
                {
                    Closed(NormalClosure, string.Empty);
                }
                else
                {
                    Failed(ex);
                }
            }
            finally
            {
                socket.Dispose();
            }
        }

        private void Closed(ushort code, string reason)
        {
            if (Interlocked.Exchange(ref ended, 1) == 1)
            {
                return;
            }
            Post(() =>
            {
                if (owner.OnClosed != null)
                {
                    owner.OnClosed(owner, code, reason ?? string.Empty);
                }
            });
        }

        private void Failed(Exception ex)
        {
            if (Interlocked.Exchange(ref ended, 1) == 1)
            {
                return;
            }
            Post(() =>
            {
                if (owner.OnError != null)
                {
                    owner.OnError(owner, ex);
                }
                if (owner.OnErrorDesc != null)
                {
                    owner.OnErrorDesc(owner, ex.Message);
                }
                if (owner.OnClosed != null)
                {
                    owner.OnClosed(owner, Abnormal, ex.Message);
                }
            });
        }

        private static void Post(Action action)
        {
            HTTPUpdateDelegator.Post(action);
        }
    }
}

namespace BestHTTP
{
    // Raises the connections' events from the engine's frame.
    internal sealed class HTTPUpdateDelegator : MonoBehaviour
    {
        private static HTTPUpdateDelegator instance;
        private static readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();

        public static void CheckInstance()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("HTTP Update Delegator");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<HTTPUpdateDelegator>();
            }
        }

        public static void Post(Action action)
        {
            events.Enqueue(action);
        }

        private void Update()
        {
            Action action;
            while (events.TryDequeue(out action))
            {
                action();
            }
        }
    }
}
