// Stand-in for the game's server, the activities: action/get/, the activities open to the player as ActivityModule reads them;
// the stand-in runs none.
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Activities
    {
        [Cgi("action/get/")]
        public static JsonObject Get(Request request, Player player)
        {
            JsonObject reply = Reply.Ok();
            reply["lists"] = Configs.FunctionActivities(player);
            return reply;
        }
    }
}
