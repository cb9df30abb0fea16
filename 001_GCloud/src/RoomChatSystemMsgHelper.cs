using System;
using System.Collections;

/// <summary>
/// Match room system events travel as ordinary room text: a marker followed by the event name.
/// Any other text is a chat line. Events play the spine named after them on the sender's seat.
/// </summary>
public class RoomChatSystemMsgHelper
{
    private const string Marker = "#roomsys#";

    public static string GetContent(GlobalChatMsg.MatchMsgType type)
    {
        return Marker + type;
    }

    public static GlobalChatMsg.MatchMsgType GetMsgTypeFromContent(string content)
    {
        GlobalChatMsg.MatchMsgType type;
        if (content != null && content.StartsWith(Marker, StringComparison.Ordinal)
            && Enum.TryParse(content.Substring(Marker.Length), out type))
        {
            return type;
        }
        return GlobalChatMsg.MatchMsgType.chat;
    }

    /// <summary>
    /// Shows the seat's spine for the event until its start animation has played.
    /// </summary>
    public static IEnumerator PlaySpine(GlobalChatMsg.MatchMsgType type, DynamicSpine spine)
    {
        spine.gameObject.SetActive(true);
        yield return spine.Play(DynamicSpineConfig.CreateByName(type.ToString()), true);
        spine.gameObject.SetActive(false);
    }
}
