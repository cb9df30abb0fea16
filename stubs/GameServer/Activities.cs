// Stand-in for the game's server, the activities: action/get/, the activities open to the player as ActivityModule reads them;
// the stand-in runs the puzzle (Puzzle.cs).
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Activities
    {
        [Cgi("action/get/")]
        public static JsonObject Get(Request request, Player player)
        {
            JsonObject reply = Reply.Ok();
            reply["lists"] = new JsonArray(Puzzle.Activity());
            return reply;
        }
    }
}
