// Stand-in for the game's server, the guides: guide/process/, each step the newbie guide reports (GuideServerNew; the final
// report carries the island, purse and name the tutorial ended with, which the player keeps), and guideMark/set, the mark of a
// finished guide (GuideMgr.ReportGuideFinish), which the login gives back ("guideMark", bit id-1 for each).
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // The newbie guide's step; 0 when it is over
        public int Guide;
        public int GuideMarks;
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

        // A finished guide, by its id (GuideID)
        [Cgi("guideMark/set")]
        public static JsonObject Mark(Request request, Player player)
        {
            int id = request.Int("pos");
            if (id <= 0) return Reply.Refused(-1);
            player.GuideMarks |= 1 << (id - 1);
            return Reply.Ok();
        }
    }
}
