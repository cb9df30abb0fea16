// Stand-in for the game's server, the map's gold mine (the "mineShell" function), as the client's MapGoldData reads it:
// mineShell/list/ (the mine's level, its output a day, what it holds at most and what the next level costs and adds),
// mineShell/buy/ (the next level for its price) and mineShell/money/ (the gold the client counted in the mine, up to what it
// holds, added to the player's money). The client counts the gold that the mine makes by its own clock; the server keeps none.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // The mine's level (0: not bought yet)
        public int MineLevel;
    }

    public static class MapGold
    {
        public const int MaxLevel = 5;

        // A level's gold a day (half a coin a second a level) and what the mine holds at most (three hours of it)
        public static long Output(int level)
        {
            return 43200L * level;
        }

        public static long Capacity(int level)
        {
            return Output(level) / 8;
        }

        // The price of the level, which grows with the player's island
        public static long Price(Player player, int level)
        {
            return 1000L * player.IslandId * level;
        }

        // The mine, empty as the game starts
        [Cgi("mineShell/list/")]
        public static JsonObject List(Request request, Player player)
        {
            JsonObject reply = Mine(player, Reply.Ok());
            reply["getMoney"] = 0;
            return reply;
        }

        // The next level, for its price (the gold in the mine stays as the client counts it)
        [Cgi("mineShell/buy/")]
        public static JsonObject Buy(Request request, Player player)
        {
            if (player.MineLevel >= MaxLevel) return Reply.Refused(Map.NotForSale);
            long price = Price(player, player.MineLevel + 1);
            if (player.Money < price)
            {
                JsonObject refused = Reply.Refused(Map.TooLittleMoney);
                refused["money"] = player.Money;
                return refused;
            }
            player.Money -= price;
            player.MineLevel++;
            return Mine(player, Reply.Ok());
        }

        // The gold the client counted ("money"), up to what the mine holds, to the player's money; none is left in the mine
        [Cgi("mineShell/money/")]
        public static JsonObject Collect(Request request, Player player)
        {
            int gold = request.Int("money");
            if (gold <= 0 || player.MineLevel == 0) return Reply.Refused(-5);
            player.Money += Math.Min(gold, Capacity(player.MineLevel));
            JsonObject reply = Reply.Ok();
            reply["totalMoney"] = player.Money;
            reply["retain"] = 0;
            return reply;
        }

        private static JsonObject Mine(Player player, JsonObject reply)
        {
            int level = player.MineLevel, next = Math.Min(MaxLevel, level + 1);
            reply["nowGrade"] = level;
            reply["maxGrade"] = MaxLevel;
            reply["sumProduct"] = Output(level);
            reply["maxProduct"] = Capacity(level);
            reply["nextMaxProduct"] = Capacity(next);
            reply["nextProduct"] = Output(next) - Output(level);
            reply["nextUpMoney"] = level < MaxLevel ? Price(player, next) : 0;
            reply["star"] = player.Stars;
            reply["totalMoney"] = player.Money;
            return reply;
        }
    }
}
