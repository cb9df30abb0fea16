// Stand-in for BestHTTP's WebSocket (BestHTTP.WebSocket): a real client on System.Net.WebSockets whose events are raised from the engine's frame, not from the network thread.
using System;
using BestHTTP.Connections;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, ushort code, string message);
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);
    public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);

    public class WebSocket
    {
        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketBinaryDelegate OnBinary;
        public OnWebSocketClosedDelegate OnClosed;
        // An error is followed by OnClosed.
        public OnWebSocketErrorDelegate OnError;
        public OnWebSocketErrorDescriptionDelegate OnErrorDesc;

        private readonly WebSocketConnection connection;

        public WebSocket(Uri uri)
        {
            connection = new WebSocketConnection(this, uri);
        }

        public bool IsOpen
        {
            get { return connection.IsOpen; }
        }

        public void Open()
        {
            connection.Open();
        }

        public void Send(string message)
        {
            connection.Send(message);
        }

        public void Close()
        {
            connection.Close();
        }
    }
}
