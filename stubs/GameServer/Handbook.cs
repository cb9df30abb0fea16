// Stand-in for the game's server, the handbook: handBook/get/, the islands whose page the player has lit and when, as
// HandbookMgr reads them, and handBook/light/, lighting an island's page (HandbookMgr.CanLighten's rule: an island passed, or
// the player's island once its handbook building is at the top level), answered with the time and the island's wheel.
using System;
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

        [Cgi("handBook/light/")]
        public static JsonObject Light(Request request, Player player)
        {
            int island = request.Int("planet");
            bool built = island == player.IslandId && player.Levels[(int)Islands.Config(island)["handBook"] - 1] == Player.BuildingMaxLevel;
            if (island < 1 || island > player.IslandId || player.LitPages.ContainsKey(island) || (island == player.IslandId && !built)) return Reply.Refused(2);
            player.LitPages[island] = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            JsonObject reply = Reply.Ok();
            reply["lightTime"] = player.LitPages[island];
            reply["conf"] = new JsonObject { ["info"] = player.WheelJson()["info"].DeepClone() };
            return reply;
        }
    }
}
