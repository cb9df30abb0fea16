// Stand-in for the game's server, the pets: pet/list/, the player's pets, their top level and carry slots as Pet.LoadDatas reads them.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // Each pet as the list sends it ("id", "lv", "status", ...)
        public readonly List<JsonObject> Pets = new List<JsonObject>();
    }

    public static class Pets
    {
        public const int MaxLevel = 10, CarrySlots = 1;

        [Cgi("pet/list/")]
        public static JsonObject List(Request request, Player player)
        {
            JsonArray pets = new JsonArray();
            foreach (JsonObject pet in player.Pets) pets.Add(pet.DeepClone());
            JsonObject reply = Reply.Ok();
            reply["pMaxLv"] = MaxLevel;
            reply["tnum"] = CarrySlots;
            reply["pet"] = pets;
            return reply;
        }
    }
}
