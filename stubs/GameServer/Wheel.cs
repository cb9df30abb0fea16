// Stand-in for the game's server, the wheel: the player's energy and the island's prizes ("zhuanpan") as the client's WheelData
// reads them, and the super wheel's meter ("MagicWheel") and prize tables (the Magic* config files).
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        public int Energy = 50, MaxEnergy = 50;
        // The super wheel's meter and the kind of super wheel it fills towards
        public int SuperWheelEnergy;
        public string SuperWheelType = "tili";

        public JsonObject WheelJson()
        {
            JsonArray prizes = new JsonArray();
            string[] types = Wheel.PrizeTypes;
            for (int i = 0; i < types.Length; i++)
                prizes.Add(new JsonObject { ["id"] = i + 1, ["type"] = types[i], ["value"] = Wheel.PrizeValue(IslandId, i) });
            return new JsonObject { ["tili"] = Energy, ["maxTili"] = MaxEnergy, ["recover"] = Wheel.Recover, ["vipRecover"] = Wheel.VipRecover, ["info"] = prizes };
        }

        public JsonObject SuperWheelJson()
        {
            return new JsonObject { ["type"] = SuperWheelType, ["energy"] = SuperWheelEnergy, ["maxEnergy"] = Wheel.SuperWheelMaxEnergy, ["remainNum"] = 0 };
        }
    }

    public static class Wheel
    {
        public const int Recover = 5, VipRecover = 8, SuperWheelMaxEnergy = 100;
        // The wheel's nine slots
        public static readonly string[] PrizeTypes = { "money", "tili", "money", "fire", "money", "steal", "shield", "money", "tili" };

        // Money grows with the island; energy, attacks, steals and shields come one (energy five) at a time
        public static long PrizeValue(int islandId, int slot)
        {
            switch (PrizeTypes[slot])
            {
                case "money":
                    return 500L * islandId * (slot + 1);
                case "tili":
                    return 5;
                default:
                    return 1;
            }
        }

        // A super wheel's prizes: its kind in each of the nine slots, in rising amounts
        public static JsonObject SuperWheelConfig(string type, long step)
        {
            JsonArray prizes = new JsonArray();
            for (int i = 1; i <= PrizeTypes.Length; i++) prizes.Add(new JsonObject { ["type"] = type, ["value"] = step * i });
            return new JsonObject { ["type"] = type, ["info"] = prizes };
        }
    }
}
