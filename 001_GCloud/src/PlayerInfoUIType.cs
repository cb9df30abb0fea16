/// <summary>
/// Nick length limits of PlayerInfoUI, by where it is shown.
/// </summary>
public class PlayerInfoUIType
{
    //聊天室座位：与聊天室系统消息的昵称一样截到 5
    public const int RoomChat = 5;
}
