// Stand-in for the game's server, the notice board: changeLog/get, asked at each game start, the latest of the notices the
// server keeps for the player ("data": its "id", "title" and "content", as UINoticeBoard reads it). It keeps none, so the
// reply holds none and the board doesn't show.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        public readonly List<JsonObject> Notices = new List<JsonObject>();
    }

    public static class Notices
    {
        [Cgi("changeLog/get")]
        public static JsonObject Get(Request request, Player player)
        {
            JsonObject reply = Reply.Ok();
            if (player.Notices.Count > 0) reply["data"] = player.Notices[player.Notices.Count - 1].DeepClone();
            return reply;
        }
    }
}
