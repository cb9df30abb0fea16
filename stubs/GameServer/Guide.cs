// Stand-in for the game's server, the tutorial's progress: guide/process/, each step the client reports (GuideServerNew); the
// final report carries the island, purse and name the tutorial ended with, which the player keeps.
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // The tutorial's step; 0 when it is over
        public int Guide;
    }

    public static class Guide
    {
        [Cgi("guide/process/")]
        public static JsonObject Process(Request request, Player player)
        {
            JsonObject reply = Reply.Ok();
            // Only the final report carries the buildings, as "0_<slot>_<level>" joined by ','
            if (!request.Form.ContainsKey("build"))
            {
                player.Guide = request.Int("step", player.Guide);
                return reply;
            }
            player.Guide = 0;
            foreach (string built in request["build"].Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = built.Split('_');
                player.Levels[int.Parse(parts[1]) - 1] = int.Parse(parts[2]);
            }
            player.Name = request["name"];
            player.Head = request.Int("cur_pic", player.Head);
            player.Shield = request.Int("shield", player.Shield);
            long money;
            if (long.TryParse(request["money"], out money)) player.Money = money;
            player.Energy = request.Int("tili", player.Energy);
            reply["data"] = new JsonObject { ["star"] = player.Stars, ["planet"] = player.PlanetJson() };
            return reply;
        }
    }
}
