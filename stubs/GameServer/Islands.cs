// Stand-in for the game's server, the islands: the player's island (its five buildings, shield and stars) as the client's
// IslandData reads it, and each island's building prices.
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        public const int BuildingCount = 5, BuildingMaxLevel = 5;

        public int IslandId = 1, MaxIslandId = 1, Stars, Shield;
        public readonly int[] Levels = new int[BuildingCount];
        public readonly float[] Hps = { 1, 1, 1, 1, 1 };

        // "planet": the current island's buildings, shield and the player's stars
        public JsonObject PlanetJson()
        {
            JsonArray buildings = new JsonArray();
            for (int i = 0; i < BuildingCount; i++) buildings.Add(new JsonObject { ["lv"] = Levels[i], ["hp"] = Hps[i] });
            return new JsonObject { ["cur_planet"] = IslandId, ["shield"] = Shield, ["star"] = Stars, ["building"] = buildings };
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

        public static int Price(int islandId, int building, int level)
        {
            return 100 * islandId * (building + 1) * level;
        }
    }
}
