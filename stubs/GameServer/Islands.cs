// Stand-in for the game's server, the islands: the player's island (its five buildings, shield and stars) as the client's
// IslandData reads it, each island's building prices, and userplanet/*: a building bought a level up for its price, a damaged one
// repaired, the next island once every building is at its top level and whole, a held mini shield put on a building, another
// player's island to look at. The stars follow the builds.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        public const int BuildingCount = 5, BuildingMaxLevel = 5;

        // MaxIslandId: the islands open to the player ("planetCount"), all the game has
        public int IslandId = 1, MaxIslandId = Islands.Count, Shield;
        public readonly int[] Levels = new int[BuildingCount];
        public readonly float[] Hps = { 1, 1, 1, 1, 1 };

        // The stars as the client counts them (GuideLocalData): a star a building level, and each island before this one full
        public int Stars
        {
            get { return (IslandId - 1) * BuildingCount * BuildingMaxLevel + Levels.Sum(); }
        }

        // "planet": the current island's buildings, shield and the player's stars
        public JsonObject PlanetJson()
        {
            JsonArray buildings = new JsonArray();
            for (int i = 0; i < BuildingCount; i++) buildings.Add(new JsonObject { ["lv"] = Levels[i], ["hp"] = Hps[i] });
            return new JsonObject { ["cur_planet"] = IslandId, ["shield"] = Shield, ["star"] = Stars, ["building"] = buildings };
        }

        // Every building at its top level and whole
        public bool IslandComplete()
        {
            for (int i = 0; i < BuildingCount; i++) if (Levels[i] < BuildingMaxLevel || Hps[i] < 1) return false;
            return true;
        }
    }

    public static class Islands
    {
        // Three scenes of three islands
        public const int Count = 9, PerScene = 3;

        // "planetConfig": the price of each building's next level on the island, and the building whose full level lights its
        // handbook page (1-based)
        public static JsonObject Config(int islandId)
        {
            JsonArray prices = new JsonArray();
            for (int building = 0; building < Player.BuildingCount; building++)
            {
                JsonArray levels = new JsonArray();
                for (int level = 1; level <= Player.BuildingMaxLevel; level++) levels.Add(Price(islandId, building, level));
                prices.Add(levels);
            }
            return new JsonObject { ["price"] = prices, ["handBook"] = Player.BuildingCount };
        }

        // What sharing the finding of the island after this one gives (the client offers it with the share)
        public static JsonObject ShareReward(int islandId)
        {
            return new JsonObject { ["money"] = 1000 * (islandId + 1) };
        }

        public static int Price(int islandId, int building, int level)
        {
            return 40 * islandId * (building + 1) * level;
        }

        // Another player's island (the form's "puid"), as a friend's island window shows it: the player and his planet
        [Cgi("userplanet/get/")]
        public static JsonObject Get(Request request, Player player)
        {
            Player other = request.Players.Find(request.Int("puid"));
            if (other == null) return Reply.Refused(-1);
            JsonObject reply = other.Card();
            reply["ret"] = 0;
            reply["planet"] = other.PlanetJson();
            return reply;
        }

        // A held mini shield (Props.MiniProtect) on the built building (the form's 1-based "id")
        [Cgi("userplanet/protect/")]
        public static JsonObject MiniShield(Request request, Player player)
        {
            int building = request.Int("id");
            if (building < 1 || building > Player.BuildingCount || player.Levels[building - 1] == 0 || !Props.MiniShield(player, building)) return Reply.Refused(NoSuchLevel);
            JsonObject reply = Reply.Ok();
            reply["miniProtect"] = Props.MiniProtect(player);
            return reply;
        }

        // Refusals, in the client's codes for the map's purchases: not a level the player may buy (or no next island), too little
        // money
        public const int NoSuchLevel = Map.NotForSale, TooLittleMoney = Map.TooLittleMoney;

        // The building (the form's 1-based "id") a level up for the price of that level
        [Cgi("userplanet/buy/")]
        public static JsonObject Buy(Request request, Player player)
        {
            int building = request.Int("id") - 1;
            if (building < 0 || building >= Player.BuildingCount || player.Levels[building] >= Player.BuildingMaxLevel) return Reply.Refused(NoSuchLevel);
            int price = Price(player.IslandId, building, player.Levels[building] + 1);
            if (player.Money < price) return Reply.Refused(TooLittleMoney);
            player.Money -= price;
            player.Levels[building]++;
            return IslandReply(player);
        }

        // A damaged building whole again
        [Cgi("userplanet/repair/")]
        public static JsonObject Repair(Request request, Player player)
        {
            int building = request.Int("id") - 1;
            if (building < 0 || building >= Player.BuildingCount || player.Levels[building] == 0) return Reply.Refused(NoSuchLevel);
            player.Hps[building] = 1;
            return IslandReply(player);
        }

        private static JsonObject IslandReply(Player player)
        {
            JsonObject reply = Reply.Ok();
            reply["planet"] = player.PlanetJson();
            reply["money"] = player.Money;
            return reply;
        }

        // The next island, its buildings new, once the player's is complete; under "data", as the client's new island reads it
        // (a refusal too, with the island as it stands)
        [Cgi("userplanet/next/")]
        public static JsonObject Next(Request request, Player player)
        {
            bool complete = player.IslandComplete() && player.IslandId < player.MaxIslandId;
            if (complete)
            {
                player.IslandId++;
                for (int i = 0; i < Player.BuildingCount; i++)
                {
                    player.Levels[i] = 0;
                    player.Hps[i] = 1;
                }
            }
            JsonObject reply = complete ? Reply.Ok() : Reply.Refused(NoSuchLevel);
            reply["data"] = new JsonObject { ["planet"] = player.PlanetJson(), ["planetConfig"] = Config(player.IslandId) };
            return reply;
        }
    }
}
