// Stand-in for the game's server, the message centre: msgcenter/get/ (the player's messages and mails as MessageData and
// MailData read them), msgcenter/reward (a message's or mail's reward, given once) and msgcenter/changeStatus (mails read).
// A new player has one unread mail holding a reward; the stand-in writes no mail texts.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // Messages (a "type" of MessageDataType) and mails (type 800), each with its "id" and "reward" and, once given, "isReward" 1
        public readonly List<JsonObject> Messages = new List<JsonObject>();
        public readonly List<JsonObject> Mails = new List<JsonObject>
        {
            new JsonObject { ["id"] = 1, ["type"] = 800, ["status"] = 0, ["isReward"] = 0, ["reward"] = new JsonObject { ["diamond"] = 10 } },
        };
    }

    public static class Messages
    {
        [Cgi("msgcenter/get/")]
        public static JsonObject Get(Request request, Player player)
        {
            JsonObject reply = Reply.Ok();
            reply["data"] = new JsonArray(player.Messages.Select(m => m.DeepClone()).ToArray());
            reply["mail"] = new JsonArray(player.Mails.Select(m => m.DeepClone()).ToArray());
            return reply;
        }

        // -1 no such message, -2 its reward given already (MessageCenterMgr.GetReward)
        [Cgi("msgcenter/reward")]
        public static JsonObject Reward(Request request, Player player)
        {
            JsonObject message = player.Messages.Concat(player.Mails).FirstOrDefault(m => (int)m["id"] == request.Int("id"));
            if (message == null || message["reward"] == null) return Reply.Refused(-1);
            if ((int?)message["isReward"] == 1) return Reply.Refused(-2);
            message["isReward"] = 1;
            JsonObject reply = Reply.Ok();
            reply["data"] = player.Grant(message["reward"].AsObject(), new JsonObject());
            return reply;
        }

        // The mails in "msgid" (ids joined by commas) are read
        [Cgi("msgcenter/changeStatus")]
        public static JsonObject ChangeStatus(Request request, Player player)
        {
            HashSet<string> ids = new HashSet<string>(request["msgid"].Split(','));
            foreach (JsonObject mail in player.Mails.Where(m => ids.Contains(m["id"].ToString()))) mail["status"] = 1;
            return Reply.Ok();
        }
    }
}
