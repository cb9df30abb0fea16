// Stand-in for the game's server, the player's profile: profile/get, what UIProfile shows beside the purse (the player's
// places in the three star rankings as rank/getNew/ gives them, the big map's ships bought of those of the islands reached
// and their daily fish, the pets held, the union's places among the unions by stars and by contribution; no mine shells
// are kept), and userinfo/update, a new picture ("cur_pic", a head's id) and, where the form carries one, a new nick
// ("name"; an empty one is refused).
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Profile
    {
        const int EmptyName = -1;

        [Cgi("profile/get")]
        public static JsonObject Get(Request request, Player player)
        {
            JsonObject rank = new JsonObject();
            foreach (string type in new[] { "global", "local", "friend" })
                rank[type == "global" ? "world" : type] = Ranks.Order(request, player, type).IndexOf(player) + 1;
            int ships = player.ShipLevels.Take(player.IslandId).Sum();
            int fish = player.ShipLevels.Take(player.IslandId).Sum(level => Enumerable.Range(1, level).Sum(Map.ShipFish));
            JsonObject reply = Reply.Ok();
            reply["rank"] = rank;
            reply["bigMap"] = new JsonObject { ["cur"] = ships, ["max"] = Map.ShipCount * player.IslandId, ["product"] = fish };
            reply["pet"] = new JsonArray(player.Pets.Keys.Select(id => (JsonNode)new JsonObject { ["petId"] = id }).ToArray());
            Union union = Unions.Of(request.Players, player);
            if (union != null)
            {
                reply["starRank"] = Unions.All(request.Players).OrderByDescending(u => u.Stars).ToList().IndexOf(union) + 1;
                reply["ctbRank"] = Unions.All(request.Players).OrderByDescending(u => u.Contribution).ToList().IndexOf(union) + 1;
            }
            return reply;
        }

        [Cgi("userinfo/update")]
        public static JsonObject Update(Request request, Player player)
        {
            if (request.Form.ContainsKey("name"))
            {
                if (request["name"].Trim().Length == 0) return Reply.Refused(EmptyName);
                player.Name = request["name"];
            }
            player.Head = request.Int("cur_pic", player.Head);
            return Reply.Ok();
        }
    }
}
