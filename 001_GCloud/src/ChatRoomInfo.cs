/*
 * Keeps one room's id and the messages that RoomChatMgr allows in the panel. Out-of-range reads
 * return a fresh empty GlobalChatMsg instead of throwing.
 */
using System.Collections.Generic;


public class ChatRoomInfo
{
    public bool isJoinSucc;
    public string RoomId { get; private set; }

    private List<GlobalChatMsg> _msgs = new List<GlobalChatMsg>();
    public int chatCount { get { return _msgs.Count; } }

    public ChatRoomInfo(string roomId)
    {
        // Sets RoomId and marks the room not yet joined.
        ChangeRoom(roomId);
    }

    /// <summary>
    /// Does not clear stored messages. Call CleanUpMsg if the old room's chat must go.
    /// </summary>
    public void ChangeRoom(string roomId)
    {
        RoomId = roomId;
        isJoinSucc = false;
    }

    public void AddMsg(GlobalChatMsg msg)
    {
        // Null messages and types that RoomChatMgr hides from the panel are dropped silently.
        if (null == msg
            || !MonoSingleton<RoomChatMgr>.Instance.IsShowInPanelMsg(msg.matchMsgType))
        {
            return;
        }
        _msgs.Add(msg);
    }

    public GlobalChatMsg GetLastMsg()
    {
        if (_msgs.Count <= 0)
        {
            return new GlobalChatMsg();
        }
        return _msgs[_msgs.Count - 1];
    }

    public GlobalChatMsg GetMsg(int index)
    {
        if (index < 0 || index >= _msgs.Count)
        {
            return new GlobalChatMsg();
        }
        return _msgs[index];
    }

    public void CleanUpMsg()
    {
        _msgs.Clear();
    }
    
    public void CleanByLimit(int count)
    {
        if (_msgs.Count > count)
        {
            // Removes the oldest items, keeping the last count; for
            // 5 messages and count 3, indices 0-1 go and 2,3,4 remain.
            _msgs.RemoveRange(0, _msgs.Count - count);
        }
    }

    /// <summary>
    /// Linear scan, so lookup cost grows with the number of stored messages.
    /// </summary>
    public bool HasMsg(ulong requestId)
    {
        for (int i = 0, imax = _msgs.Count; i < imax; i++)
        {
            if (_msgs[i].requestID == requestId)
            {
                return true;
            }
        }
        return false;
    }
}
