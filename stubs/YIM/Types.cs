// Stand-in for the YIM chat SDK (YIMEngine, YIM): its codes, messages and listener interfaces.
using System.Collections.Generic;

namespace YIMEngine
{
    public enum ErrorCode
    {
        Success = 0,
        YERR_OK = Success,
        YIMErrorcode_Success = Success,
        NotInit,
        InvalidParam,
        NotLogin,
        AlreadyLogin
    }

    public enum ChatType
    {
        PrivateChat = 1,
        RoomChat = 2,
        ChatType_PersonalChat = PrivateChat,
        ChatType_ChatRoom = RoomChat
    }

    // Indexes of the service's regions; one process has one service, so the zone changes nothing.
    public enum ServerZone
    {
    }

    public class MessageInfoBase
    {
        public ulong RequestID;
        public ChatType ChatType;
        public string SenderID = string.Empty;
        public string RecvID = string.Empty;
        // Seconds since 1970 (UTC) when the service took the message.
        public uint CreateTime;
    }

    public class TextMessage : MessageInfoBase
    {
        public string Content = string.Empty;

        // The sender's id as the game's numeric user id.
        public int SenderId
        {
            get
            {
                int id;
                int.TryParse(SenderID, out id);
                return id;
            }
        }
    }

    // A message kept in a room's history.
    public class HistoryMsg : TextMessage
    {
    }

    public interface LoginListen
    {
        void OnLogin(ErrorCode errorcode, string strYouMeID);
        void OnLogout();
    }

    public interface MessageListen
    {
        void OnSendMessageStatus(ulong iRequestID, ErrorCode errorcode);
        void OnRecvMessage(MessageInfoBase message);
        void OnQueryHistoryMessage(ErrorCode errorcode, string targetID, int remain, List<HistoryMsg> messageList);
    }

    public interface ChatRoomListen
    {
        void OnJoinRoom(ErrorCode errorcode, string strChatRoomID);
        void OnLeaveRoom(ErrorCode errorcode, string strChatRoomID);
    }
}

namespace YIM
{
    public enum ChatType
    {
        GroupChat = (int)YIMEngine.ChatType.RoomChat
    }

    public class TextMessage : YIMEngine.TextMessage
    {
        public new ChatType ChatType
        {
            get { return (ChatType)base.ChatType; }
            set { base.ChatType = (YIMEngine.ChatType)value; }
        }
    }
}
