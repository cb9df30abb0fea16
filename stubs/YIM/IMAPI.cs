// Stand-in for the YIM chat SDK's engine (YIMEngine.IMAPI): a small chat service inside the process. It keeps who is logged in, the rooms with their members and history, and hands each message to the listeners of its room or user, one frame later, as the SDK answers from the engine's frame; a private message to a user who is not logged in is held until their login. Log, where set, hears of each message it takes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace YIMEngine
{
    public class IMAPI
    {
        private sealed class Room
        {
            public readonly List<IMAPI> members = new List<IMAPI>();
            public readonly List<HistoryMsg> history = new List<HistoryMsg>();
        }

        // The service, shared by every engine of the process.
        private static readonly Dictionary<string, IMAPI> users = new Dictionary<string, IMAPI>();
        private static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        private static readonly Dictionary<string, List<HistoryMsg>> held = new Dictionary<string, List<HistoryMsg>>();
        public static Action<string> Log;
        private static ulong lastRequestId;

        private static readonly IMAPI instance = new IMAPI();

        private bool inited;
        private string userId;
        private LoginListen loginListen;
        private MessageListen messageListen;
        private ChatRoomListen chatRoomListen;

        public static IMAPI Instance()
        {
            return instance;
        }

        public ErrorCode Init(string appKey, string secretKey)
        {
            inited = true;
            return ErrorCode.Success;
        }

        public void SetLoginListen(LoginListen listen)
        {
            loginListen = listen;
        }

        public void SetMessageListen(MessageListen listen)
        {
            messageListen = listen;
        }

        public void SetChatRoomListen(ChatRoomListen listen)
        {
            chatRoomListen = listen;
        }

        public void SetServerZone(ServerZone zone)
        {
        }

        public ErrorCode Login(string strYouMeID, string strPasswd, string strToken)
        {
            if (!inited)
            {
                return ErrorCode.NotInit;
            }
            if (userId != null)
            {
                return ErrorCode.AlreadyLogin;
            }
            if (string.IsNullOrEmpty(strYouMeID))
            {
                return ErrorCode.InvalidParam;
            }
            userId = strYouMeID;
            users[userId] = this;
            List<HistoryMsg> waiting;
            if (held.TryGetValue(userId, out waiting))
            {
                held.Remove(userId);
            }
            Post(() =>
            {
                if (loginListen != null)
                {
                    loginListen.OnLogin(ErrorCode.Success, strYouMeID);
                }
                foreach (HistoryMsg msg in waiting ?? new List<HistoryMsg>())
                {
                    if (messageListen != null)
                    {
                        messageListen.OnRecvMessage(msg);
                    }
                }
            });
            return ErrorCode.Success;
        }

        public ErrorCode Logout()
        {
            if (userId == null)
            {
                return ErrorCode.NotLogin;
            }
            foreach (Room room in rooms.Values)
            {
                room.members.Remove(this);
            }
            users.Remove(userId);
            userId = null;
            Post(() =>
            {
                if (loginListen != null)
                {
                    loginListen.OnLogout();
                }
            });
            return ErrorCode.Success;
        }

        public ErrorCode JoinChatRoom(string strChatRoomID)
        {
            if (userId == null)
            {
                return ErrorCode.NotLogin;
            }
            Room room = GetRoom(strChatRoomID);
            if (!room.members.Contains(this))
            {
                room.members.Add(this);
            }
            Post(() =>
            {
                if (chatRoomListen != null)
                {
                    chatRoomListen.OnJoinRoom(ErrorCode.Success, strChatRoomID);
                }
            });
            return ErrorCode.Success;
        }

        public ErrorCode LeaveChatRoom(string strChatRoomID)
        {
            if (userId == null)
            {
                return ErrorCode.NotLogin;
            }
            GetRoom(strChatRoomID).members.Remove(this);
            Post(() =>
            {
                if (chatRoomListen != null)
                {
                    chatRoomListen.OnLeaveRoom(ErrorCode.Success, strChatRoomID);
                }
            });
            return ErrorCode.Success;
        }

        // A room message reaches every other member of the room; a private one reaches the user if logged in.
        public ErrorCode SendTextMessage(string strRecvID, ChatType chatType, string strContent, ref ulong iRequestID)
        {
            if (userId == null)
            {
                return ErrorCode.NotLogin;
            }
            if (string.IsNullOrEmpty(strRecvID))
            {
                return ErrorCode.InvalidParam;
            }
            HistoryMsg msg = new HistoryMsg();
            msg.RequestID = ++lastRequestId;
            msg.ChatType = chatType;
            msg.SenderID = userId;
            msg.RecvID = strRecvID;
            msg.Content = strContent;
            msg.CreateTime = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            iRequestID = msg.RequestID;

            List<IMAPI> receivers = new List<IMAPI>();
            if (chatType == ChatType.RoomChat)
            {
                Room room = GetRoom(strRecvID);
                room.history.Add(msg);
                receivers.AddRange(room.members);
                receivers.Remove(this);
            }
            else
            {
                IMAPI receiver;
                if (users.TryGetValue(strRecvID, out receiver))
                {
                    receivers.Add(receiver);
                }
                else
                {
                    if (!held.ContainsKey(strRecvID))
                    {
                        held[strRecvID] = new List<HistoryMsg>();
                    }
                    held[strRecvID].Add(msg);
                }
            }
            if (Log != null)
            {
                Log(userId + (chatType == ChatType.RoomChat ? " to room " : " to ") + strRecvID + (receivers.Count == 0 && chatType != ChatType.RoomChat ? ", held until they log in: " : ": ") + strContent);
            }
            Post(() =>
            {
                if (messageListen != null)
                {
                    messageListen.OnSendMessageStatus(msg.RequestID, ErrorCode.Success);
                }
            });
            foreach (IMAPI receiver in receivers)
            {
                Post(() =>
                {
                    if (receiver.messageListen != null)
                    {
                        receiver.messageListen.OnRecvMessage(msg);
                    }
                });
            }
            return ErrorCode.Success;
        }

        public ErrorCode QueryRoomHistoryMessageFromServer(string roomID)
        {
            if (userId == null)
            {
                return ErrorCode.NotLogin;
            }
            List<HistoryMsg> messages = new List<HistoryMsg>(GetRoom(roomID).history);
            Post(() =>
            {
                if (messageListen != null)
                {
                    messageListen.OnQueryHistoryMessage(ErrorCode.Success, roomID, 0, messages);
                }
            });
            return ErrorCode.Success;
        }

        private static Room GetRoom(string roomId)
        {
            Room room;
            if (!rooms.TryGetValue(roomId, out room))
            {
                room = new Room();
                rooms[roomId] = room;
            }
            return room;
        }

        private static void Post(Action answer)
        {
            IMDispatcher.Post(answer);
        }
    }

    // Hands the service's answers to the listeners from the engine's frame.
    internal sealed class IMDispatcher : MonoBehaviour
    {
        private static IMDispatcher instance;
        private static readonly Queue<Action> answers = new Queue<Action>();

        public static void Post(Action answer)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("YIMEngine");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<IMDispatcher>();
            }
            answers.Enqueue(answer);
        }

        private void Update()
        {
            // Answers posted while these run wait for the next frame.
            for (int n = answers.Count; n > 0; n--)
            {
                answers.Dequeue()();
            }
        }
    }
}
