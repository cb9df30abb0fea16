// Stand-in for the game's server, the player's feedback: feedback/get/, the latest answers to the player's feedback (at most
// the form's "limit") as FeedbackPanel reads them.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // Each answer as the list sends it ("id", "type", ...), the newest first
        public readonly List<JsonObject> Feedback = new List<JsonObject>();
    }

    public static class Feedback
    {
        [Cgi("feedback/get/")]
        public static JsonObject Get(Request request, Player player)
        {
            JsonArray answers = new JsonArray();
            foreach (JsonObject answer in player.Feedback.Take(request.Int("limit", player.Feedback.Count))) answers.Add(answer.DeepClone());
            JsonObject reply = Reply.Ok();
            reply["data"] = answers;
            return reply;
        }
    }
}
