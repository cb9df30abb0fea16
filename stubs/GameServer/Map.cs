// Stand-in for the game's server, the big map: the fishing ships of the player's islands as the client's MapDataManager reads
// them (bigMap/getData, the "mapConfig" file of each ship's price and daily fish, bigMap/getFish: how often the ships bring a
// fish), a ship bought for its price (bigMap/buy) and the fish collected (bigMap/calFish). The client counts the fish its
// ships bring by its own clock and sends the count it collects; the server keeps none waiting.
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // The ships bought for each island (0 to Map.ShipCount), by island id - 1
        public readonly int[] ShipLevels = new int[Islands.Count];
    }

    public static class Map
    {
        public const int ShipCount = 3;
        // The client's refusal codes for a ship: not one the player may buy, too little money
        public const int NotForSale = -41, TooLittleMoney = -1500;

        // A ship's price grows with its island and its rank; its daily fish (a fish a minute for the first) with its rank
        public static int ShipPrice(int islandId, int ship)
        {
            return 1000 * islandId * ship;
        }

        public static int ShipFish(int ship)
        {
            return 1440 * ship;
        }

        [ConfigFile("mapConfig")]
        public static JsonObject Config()
        {
            JsonObject islands = new JsonObject();
            for (int id = 1; id <= Islands.Count; id++)
            {
                JsonObject ships = new JsonObject();
                for (int ship = 1; ship <= ShipCount; ship++) ships[ship.ToString()] = new JsonObject { ["money"] = ShipPrice(id, ship), ["reward"] = ShipFish(ship) };
                islands[id.ToString()] = ships;
            }
            return islands;
        }

        // Each island's ships bought; no friend stands on the player's islands
        [Cgi("bigMap/getData")]
        public static JsonObject Data(Request request, Player player)
        {
            JsonObject levels = new JsonObject();
            for (int id = 1; id <= Islands.Count; id++) levels[id.ToString()] = player.ShipLevels[id - 1];
            JsonObject reply = Reply.Ok();
            reply["mapData"] = levels;
            reply["friend"] = new JsonObject();
            return reply;
        }

        [Cgi("bigMap/getFish")]
        public static JsonObject Fish(Request request, Player player)
        {
            JsonObject reply = FishReply(player);
            reply["minFish"] = 1;
            return reply;
        }

        // The fish the client counted as collected ("fish") to the player's; the reply's total is the player's fish
        [Cgi("bigMap/calFish")]
        public static JsonObject Collect(Request request, Player player)
        {
            int fish = request.Int("fish");
            if (fish <= 0) return Reply.Refused(-5);
            JsonObject reply = player.Grant(new JsonObject { ["fish"] = fish }, Reply.Ok());
            reply["totalfish"] = player.Props["fish"];
            return reply;
        }

        // The next ship ("level") of an island the player has reached ("planet"), for its price
        [Cgi("bigMap/buy")]
        public static JsonObject Buy(Request request, Player player)
        {
            int island = request.Int("planet"), level = request.Int("level");
            if (island < 1 || island > player.IslandId || level != player.ShipLevels[island - 1] + 1 || level > ShipCount) return Reply.Refused(NotForSale);
            int price = ShipPrice(island, level);
            if (player.Money < price)
            {
                JsonObject refused = Reply.Refused(TooLittleMoney);
                refused["money"] = player.Money;
                return refused;
            }
            player.Money -= price;
            player.ShipLevels[island - 1] = level;
            JsonObject reply = FishReply(player);
            reply["money"] = player.Money;
            reply["level"] = level;
            reply["star"] = player.Stars;
            return reply;
        }

        // None waiting; a fish every so many seconds as the player's ships bring them in a day (none without a ship), the first
        // after as long
        private static JsonObject FishReply(Player player)
        {
            int daily = 0;
            foreach (int level in player.ShipLevels) if (level > 0) daily += ShipFish(level);
            float seconds = daily == 0 ? 0 : 86400f / daily;
            JsonObject reply = Reply.Ok();
            reply["collectFish"] = 0;
            reply["indicatorTime"] = seconds;
            reply["recoverTime"] = seconds;
            return reply;
        }
    }
}
