// Stand-in for the game's server, the wheel: the player's energy and the island's prizes ("zhuanpan") as the client's WheelData
// reads them, and the super wheel's meter ("MagicWheel") and prize tables (the Magic* config files); zhuanpan/play/ and
// magicWheel/play/ (a spin: its energy times the bet taken, the slot it stops at, the prize added, as Wheel.ParseData reads it),
// magicWheel/trigger (a full meter turns into a super wheel's spins) and magicWheel/newbie/ (the super wheel's tutorial).
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        public int Energy = 50, MaxEnergy = 50;
        // The super wheel's meter and the kind of super wheel it fills towards
        public int SuperWheelEnergy;
        public string SuperWheelType = "tili";
        // The spins left on a running super wheel; the spins so far, which pick the slots in turn
        public int SuperWheelSpins, Spins;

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
            // The type names a running super wheel only
            return new JsonObject { ["type"] = SuperWheelSpins > 0 ? SuperWheelType : string.Empty, ["energy"] = SuperWheelEnergy, ["maxEnergy"] = Wheel.SuperWheelMaxEnergy, ["remainNum"] = SuperWheelSpins };
        }
    }

    public static class Wheel
    {
        public const int Recover = 5, VipRecover = 8, SuperWheelMaxEnergy = 100, SuperWheelSpinCount = 5, MaxShield = 3;
        // The client's refusal of a super wheel spin with none left (Wheel.DisposeRequestData), and of a spin beyond the energy
        public const int NoSuperWheelSpin = -11, NotEnoughEnergy = -1;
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
        public static JsonObject SuperWheelConfig(string type)
        {
            JsonArray prizes = new JsonArray();
            for (int i = 1; i <= PrizeTypes.Length; i++) prizes.Add(new JsonObject { ["type"] = type, ["value"] = SuperWheelStep(type) * i });
            return new JsonObject { ["type"] = type, ["info"] = prizes };
        }

        // The amount a kind's super wheel gives in its first slot
        public static long SuperWheelStep(string type)
        {
            return type == "money" ? 5000 : type == "tili" ? 10 : 1;
        }

        [Cgi("zhuanpan/play/")]
        public static JsonObject Play(Request request, Player player)
        {
            int multiple = request.Int("multiple", 1), slot = player.Spins % PrizeTypes.Length;
            if (player.Energy < multiple) return Refused(NotEnoughEnergy, player);
            JsonObject reply = Spin(request, player, multiple, slot, PrizeTypes[slot], PrizeValue(player.IslandId, slot));
            if (player.OpenFunctions.Contains("superWheel")) player.SuperWheelEnergy = Math.Min(SuperWheelMaxEnergy, player.SuperWheelEnergy + multiple);
            return reply;
        }

        [Cgi("magicWheel/play/")]
        public static JsonObject PlaySuperWheel(Request request, Player player)
        {
            int multiple = request.Int("multiple", 1), slot = player.Spins % PrizeTypes.Length;
            if (player.SuperWheelSpins <= 0) return Refused(NoSuperWheelSpin, player);
            if (player.Energy < multiple) return Refused(NotEnoughEnergy, player);
            player.SuperWheelSpins--;
            JsonObject reply = Spin(request, player, multiple, slot, player.SuperWheelType, SuperWheelStep(player.SuperWheelType) * (slot + 1));
            JsonObject data = reply["data"].AsObject();
            data["type"] = player.SuperWheelType;
            data["rewardType"] = player.SuperWheelType;
            data["remainNum"] = player.SuperWheelSpins;
            return reply;
        }

        // A full meter gives a super wheel of the meter's kind and empties the meter
        [Cgi("magicWheel/trigger")]
        public static JsonObject Trigger(Request request, Player player)
        {
            if (player.SuperWheelEnergy < SuperWheelMaxEnergy) return Reply.Refused(NotEnoughEnergy);
            player.SuperWheelEnergy = 0;
            player.SuperWheelSpins = SuperWheelSpinCount;
            JsonObject reply = Reply.Ok();
            reply["data"] = player.SuperWheelJson();
            return reply;
        }

        // The tutorial plays with a full meter
        [Cgi("magicWheel/newbie/")]
        public static JsonObject SuperWheelTutorial(Request request, Player player)
        {
            player.SuperWheelEnergy = SuperWheelMaxEnergy;
            JsonObject reply = Reply.Ok();
            reply["data"] = player.SuperWheelJson();
            return reply;
        }

        // The bet times the energy taken, and the slot's prize times the bet added: money, energy, shields (to the most the island
        // holds), or an attack or steal on the second player's island, which the attack job plays out
        static JsonObject Spin(Request request, Player player, int multiple, int slot, string type, long value)
        {
            player.Spins++;
            player.Energy -= multiple;
            JsonObject data = new JsonObject { ["rewardId"] = slot + 1 };
            if (type == "money") player.Money += value * multiple;
            else if (type == "tili") player.Energy += (int)value * multiple;
            else if (type == "shield")
            {
                data["preShield"] = player.Shield;
                data["fullShield"] = Math.Max(0, player.Shield + multiple - MaxShield);
                player.Shield = Math.Min(MaxShield, player.Shield + multiple);
                data["shield"] = player.Shield;
            }
            else Attack.Prize(request, player, type, multiple, data);
            data["money"] = player.Money;
            data["tili"] = player.Energy;
            JsonObject reply = Reply.Ok();
            reply["data"] = data;
            return reply;
        }

        // A refused spin tells the energy the player has, which the client shows again
        static JsonObject Refused(int ret, Player player)
        {
            JsonObject reply = Reply.Refused(ret);
            reply["tili"] = player.Energy;
            return reply;
        }
    }
}
