/// <summary>
/// Constants for a puzzle message's type code: sent by a friend, sent, or system-sent.
/// </summary>
public class PuzzleMsgType
{
    public const int SentByFriend = 1;
    public const int Send = 2;
    public const int SentBySystem = 3;
}
