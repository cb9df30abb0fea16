// Stand-in for the game's server, the leaderboards: rank/getNew/, the players by their stars as LeaderboardPanel reads them
// (each row as LeaderboardData parses it) and the asker's own place ("self"). A global and a local ranking hold every player
// the server keeps (it keeps one region); a friend ranking holds the asker alone, as the platform's friends (the sign-in
// stand-in) answer none.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Ranks
    {
        // The players of a ranking ("global", "local", "friend") by their stars
        public static List<Player> Order(Request request, Player player, string type)
        {
            IEnumerable<Player> ranked = type == "friend" ? new[] { player } : request.Players.All;
            return ranked.OrderByDescending(p => p.Stars).ThenBy(p => p.Uid).ToList();
        }

        [Cgi("rank/getNew/")]
        public static JsonObject Get(Request request, Player player)
        {
            List<Player> order = Order(request, player, request["type"]);
            JsonArray list = new JsonArray();
            for (int i = 0; i < order.Count; i++)
            {
                Player p = order[i];
                Union union = Unions.Of(request.Players, p);
                list.Add(new JsonObject { ["uid"] = p.Uid, ["star"] = p.Stars, ["rank"] = i + 1, ["name"] = p.Name, ["cur_pic"] = p.Head,
                    ["fbpic"] = p.Picture, ["sex"] = p.Sex, ["vip"] = 0, ["familyName"] = union != null ? union.Name : string.Empty, ["icon"] = union != null ? union.Icon : 0 });
            }
            JsonObject reply = Reply.Ok();
            reply["list"] = list;
            reply["self"] = order.IndexOf(player) + 1;
            return reply;
        }
    }
}
