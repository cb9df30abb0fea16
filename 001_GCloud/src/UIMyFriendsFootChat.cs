/// <summary>
/// Input bar of the friends window chat: on show it sends to the open private partner, else to
/// the global room.
/// </summary>
public class UIMyFriendsFootChat : UIChatFoot
{
    public void Show()
    {
        chatType = UIMyPrivateChat.ChatingUid > 0 ? FootChatType.Private : FootChatType.Global;
        enabled = true;
    }

    public void Hide()
    {
        enabled = false;
    }
}
