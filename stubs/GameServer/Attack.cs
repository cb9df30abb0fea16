// Stand-in for the game's server, attacks and steals: the targets a wheel's "fire" and "steal" prizes carry (AttackInfoData,
// IslandData), userweapon/attack/ (a shot at one building of the target's island, which its shield takes if it has one) and
// userweapon/steal/ (a raid on one of three islands, taking a share of that player's money), as AttackMgr, AttackResultData
// and StealController read them. The targets are the server's other players, the second player first.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // The attacks and steals a prize gave that are left, of how many; the uid of each island the steal offers
        public int Fire, MaxFire, Steal, MaxSteal;
        public readonly int[] StealTargets = new int[3];
    }

    public static class Attack
    {
        // A steal takes this share of the raided player's money
        public const int StealShare = 4;

        // What a wheel's "fire" or "steal" prize adds to the spin's data, for as many attacks or steals as the bet
        public static void Prize(Request request, Player player, string type, int count, JsonObject data)
        {
            if (type == "fire")
            {
                player.Fire = player.MaxFire = count;
                data["fireTarget"] = FireTarget(request, player);
            }
            else if (type == "steal")
            {
                player.Steal = player.MaxSteal = count;
                data["stealTarget"] = StealTargets(request, player);
            }
        }

        [Cgi("userweapon/attack/")]
        public static JsonObject Shoot(Request request, Player player)
        {
            Player target = request.Players.Find(request.Int("puid"));
            int building = request.Int("id") - 1;
            if (target == null || target == player || building < 0 || building >= Player.BuildingCount || player.Fire <= 0) return Reply.Refused(-1);
            // The client's AttackFailType.BuildingDestroy
            if (target.Levels[building] == 0 || target.Hps[building] == 0) return Reply.Refused(-210);

            player.Fire--;
            bool shielded = target.Shield > 0;
            long reward = Islands.Price(target.IslandId, building, target.Levels[building]) / (shielded ? 4 : 1);
            if (shielded) target.Shield--;
            else target.Hps[building] = target.Hps[building] > 0.5f ? 0.5f : 0;
            player.Money += reward;

            JsonObject reply = Reply.Ok();
            reply["reward"] = reward;
            reply["money"] = player.Money;
            reply["hp"] = target.Hps[building];
            // The client's AttackDefendType.ShieldDefend
            reply["shield"] = shielded ? 1 : 0;
            reply["remainFire"] = player.Fire;
            reply["maxFire"] = player.MaxFire;
            if (player.Fire > 0) reply["fireTarget"] = FireTarget(request, player);
            return reply;
        }

        [Cgi("userweapon/steal/")]
        public static JsonObject Raid(Request request, Player player)
        {
            int island = request.Int("id", -1);
            if (island < 0 || island >= player.StealTargets.Length || player.Steal <= 0) return Reply.Refused(-1);

            player.Steal--;
            // The cash king: the island of the richest player, the first of equals
            Player[] targets = player.StealTargets.Select(uid => request.Players.Find(uid)).ToArray();
            int king = System.Array.IndexOf(targets, targets.OrderByDescending(t => t.Money).First());
            JsonArray infos = new JsonArray();
            for (int i = 0; i < targets.Length; i++)
                infos.Add(new JsonObject { ["king"] = i == king, ["money"] = targets[i].Money / StealShare, ["name"] = targets[i].Name, ["cur_pic"] = targets[i].Head, ["fbpic"] = targets[i].Picture });
            long taken = targets[island].Money / StealShare;
            targets[island].Money -= taken;
            player.Money += taken;

            JsonObject data = new JsonObject { ["stealInfo"] = infos, ["money"] = player.Money, ["king"] = island == king };
            data["remainSteal"] = player.Steal;
            data["maxSteal"] = player.MaxSteal;
            if (player.Steal > 0) data["stealTarget"] = StealTargets(request, player);
            JsonObject reply = Reply.Ok();
            reply["data"] = data;
            return reply;
        }

        // The player's targets: the server's other players, the second player first
        private static List<Player> Others(Request request, Player player)
        {
            List<Player> others = new List<Player>();
            for (Player other = request.Players.Second; other != null; other = request.Players.Find(other.Uid + 1))
                if (other != player) others.Add(other);
            return others;
        }

        // An attack's target: the second player and its island, with no revenge, wanted or friend lists
        private static JsonObject FireTarget(Request request, Player player)
        {
            return Island(Others(request, player)[0]);
        }

        // A steal's three islands: the other players in turn, as many times as it takes
        private static JsonArray StealTargets(Request request, Player player)
        {
            List<Player> others = Others(request, player);
            JsonArray islands = new JsonArray();
            for (int i = 0; i < player.StealTargets.Length; i++)
            {
                Player target = others[i % others.Count];
                player.StealTargets[i] = target.Uid;
                islands.Add(Island(target));
            }
            return islands;
        }

        // A target whose mercy runs offers its money for sparing him (funWay/acceptMercy/)
        private static JsonObject Island(Player target)
        {
            JsonObject island = new JsonObject { ["uid"] = target.Uid, ["name"] = target.Name, ["cur_pic"] = target.Head, ["fbpic"] = target.Picture, ["star"] = target.Stars, ["sex"] = target.Sex, ["planet"] = target.PlanetJson() };
            if (Props.SecondsLeft(target, "mercy") > 0)
            {
                island["hasMercy"] = 1;
                island["reward"] = new JsonObject { ["money"] = Props.MercyMoney(target) };
                island["siteuid"] = target.Account;
            }
            return island;
        }
    }
}
