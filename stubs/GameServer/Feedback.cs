// Stand-in for the game's server, the player's feedback: feedback/get/, the latest of the player's messages and the answers to
// them (at most the form's "limit") as FeedbackPanel reads them, and feedback/submit/, a message of the player's.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // Each message (type 0) and answer (type 1) as the list sends it ("id", "type", "content"), the newest first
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

        [Cgi("feedback/submit/")]
        public static JsonObject Submit(Request request, Player player)
        {
            if (request["content"].Length == 0) return Reply.Refused(-1);
            player.Feedback.Insert(0, new JsonObject { ["id"] = player.Feedback.Count + 1, ["type"] = 0, ["content"] = request["content"] });
            return Reply.Ok();
        }
    }
}
