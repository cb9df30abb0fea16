// Stand-in for the game's server, the handbook: handBook/get/, the islands whose page the player has lit and when, as
// HandbookMgr reads them.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // The time each island's page was lit, by island id
        public readonly SortedDictionary<int, string> LitPages = new SortedDictionary<int, string>();
    }

    public static class Handbook
    {
        [Cgi("handBook/get/")]
        public static JsonObject Get(Request request, Player player)
        {
            JsonObject pages = new JsonObject();
            foreach (KeyValuePair<int, string> page in player.LitPages) pages[page.Key.ToString()] = new JsonObject { ["lightTime"] = page.Value };
            JsonObject reply = Reply.Ok();
            reply["handBook"] = pages;
            return reply;
        }
    }
}
