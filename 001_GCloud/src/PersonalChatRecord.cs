/*
 * Stores one friend's private chat with a snapshot of their uid, name, avatar and VIP state. 100
 * is only the initial capacity, not a limit.
 */
using System.Collections.Generic;
 
[System.Serializable]
public class PersonalChatRecord
{
    public int uid;
    public bool hasNew;
    public string nick;
    public string headUrl;
    public bool isVIP;
    public List<ChatMsg> msgs = new List<ChatMsg>(100);

    public PersonalChatRecord(FriendData data)
    {
        uid = data.uid;
        nick = data.name;
        headUrl = data.headUrl;
        isVIP = data.isVip;
    }
}
