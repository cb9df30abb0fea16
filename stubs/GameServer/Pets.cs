// Stand-in for the game's server, the pets: pet/list/ (every pet, the player's with their level and magic, their top level
// and carry slots, as Pet.LoadDatas and PetData read them), pet/feed/ (hearts give magic), pet/upGrade/ (fish buy a level),
// pet/skill/ (a pet's skill spends magic) and pet/status/ (the pets carried). A pet's magic refills one point an hour up to
// its top.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // The player's pets by id
        public readonly SortedDictionary<int, OwnedPet> Pets = new SortedDictionary<int, OwnedPet>();
    }

    public sealed class OwnedPet
    {
        public int Level = 1;
        // The magic the pet had when it last changed, and when that was
        public int Magic;
        public DateTime MagicTime = DateTime.UtcNow;

        // Its magic now, with the points refilled since it last changed
        public int MagicNow
        {
            get { return Math.Min(Pets.MaxMagic(Level), Magic + (int)((DateTime.UtcNow - MagicTime).TotalSeconds / Pets.RecoverSeconds)); }
        }

        public void SetMagic(int magic)
        {
            Magic = magic;
            MagicTime = DateTime.UtcNow;
        }
    }

    public static class Pets
    {
        public const int MaxLevel = 10, CarrySlots = 1, RecoverSeconds = 3600, SkillCost = 1;
        // The client's pet ids (PetID) with the skills it uses them for: the octopus steals (4), the manta attacks (7), the
        // others' skills are passive
        private static readonly Dictionary<int, string> s_activeSkills = new Dictionary<int, string> { { 4, "cashKing" }, { 7, "decShield" } };
        private const int PetCount = 7;

        public static int MaxMagic(int level)
        {
            return 2 + level;
        }

        // The fish the next level costs
        public static int LevelCost(int level)
        {
            return 10 * level;
        }

        // The player gets a pet, its magic empty (the pet function's opening gives the octopus, which the pet guide shows as new)
        public static void Gain(Player player, int id)
        {
            if (!player.Pets.ContainsKey(id)) player.Pets[id] = new OwnedPet();
        }

        [Cgi("pet/list/")]
        public static JsonObject List(Request request, Player player)
        {
            JsonArray pets = new JsonArray();
            for (int id = 1; id <= PetCount; id++) pets.Add(Json(player, id));
            JsonObject reply = Reply.Ok();
            reply["pMaxLv"] = MaxLevel;
            reply["tnum"] = CarrySlots;
            reply["pet"] = pets;
            return reply;
        }

        // Hearts, one a point of magic, up to the pet's top
        [Cgi("pet/feed/")]
        public static JsonObject Feed(Request request, Player player)
        {
            OwnedPet pet;
            int id = request.Int("_id"), feed = request.Int("_feed");
            if (!player.Pets.TryGetValue(id, out pet) || feed <= 0 || Held(player, "heart") < feed || pet.MagicNow >= MaxMagic(pet.Level)) return Reply.Refused(1);
            player.Props["heart"] = Held(player, "heart") - feed;
            pet.SetMagic(Math.Min(MaxMagic(pet.Level), pet.MagicNow + feed));
            return Changed(player, id, "heart");
        }

        // The next level for its cost in fish, up to the top level
        [Cgi("pet/upGrade/")]
        public static JsonObject LevelUp(Request request, Player player)
        {
            OwnedPet pet;
            int id = request.Int("_id");
            if (!player.Pets.TryGetValue(id, out pet) || pet.Level >= MaxLevel || Held(player, "fish") < LevelCost(pet.Level)) return Reply.Refused(1);
            player.Props["fish"] = Held(player, "fish") - LevelCost(pet.Level);
            int magic = pet.MagicNow;
            pet.Level++;
            pet.SetMagic(magic);
            return Changed(player, id, "fish");
        }

        // An active skill spends its cost in magic. The octopus's target (the steal's richest island) and the manta's shot
        // (the attack's result) are the steal's and the attack's to answer: the reply carries the pet's magic.
        [Cgi("pet/skill/")]
        public static JsonObject Skill(Request request, Player player)
        {
            OwnedPet pet;
            int id = request.Int("_id");
            if (!player.Pets.TryGetValue(id, out pet) || !s_activeSkills.ContainsKey(id) || pet.MagicNow < SkillCost) return Reply.Refused(1);
            pet.SetMagic(pet.MagicNow - SkillCost);
            return Changed(player, id, null);
        }

        // The pets carried ("_id") and at rest ("_pid"), owned ones and no more carried than the slots; the reply gives the
        // carried as the list does (PetData.ChangeStatus reads each: "st" 0, carried)
        [Cgi("pet/status/")]
        public static JsonObject Carry(Request request, Player player)
        {
            string[] carried = request["_id"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] resting = request["_pid"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            int id;
            foreach (string pet in carried.Concat(resting))
                if (!int.TryParse(pet, out id) || !player.Pets.ContainsKey(id)) return Reply.Refused(1);
            if (carried.Length > CarrySlots) return Reply.Refused(1);
            JsonArray pets = new JsonArray();
            foreach (string pet in carried) pets.Add(Json(player, int.Parse(pet)));
            JsonObject reply = Reply.Ok();
            reply["pet"] = pets;
            return reply;
        }

        private static long Held(Player player, string prop)
        {
            long held;
            return player.Props.TryGetValue(prop, out held) ? held : 0;
        }

        // A changed pet's reply: the pet as the list gives it, and what the player has left of what the change spent
        private static JsonObject Changed(Player player, int id, string spent)
        {
            JsonObject reply = Json(player, id);
            reply["ret"] = 0;
            if (spent != null) reply[spent] = Held(player, spent);
            return reply;
        }

        // A pet as the list gives it: its kind only where the player hasn't it, else its level, magic and their next values
        private static JsonObject Json(Player player, int id)
        {
            string skill;
            bool active = s_activeSkills.TryGetValue(id, out skill);
            JsonObject json = new JsonObject { ["id"] = id, ["isType"] = active ? 1 : 0, ["type"] = skill ?? "passive" };
            OwnedPet pet;
            if (!player.Pets.TryGetValue(id, out pet)) return json;
            int magic = pet.MagicNow, next = Math.Min(MaxLevel, pet.Level + 1);
            json["st"] = 0;
            json["isOn"] = active ? 0 : 1;
            json["lv"] = pet.Level;
            json["petMaxLv"] = MaxLevel;
            json["upLv"] = LevelCost(pet.Level);
            json["mp"] = magic;
            json["maxMP"] = MaxMagic(pet.Level);
            json["nextMaxMP"] = MaxMagic(next);
            json["sp"] = SkillCost;
            json["nextSp"] = SkillCost;
            json["rate"] = 10 * pet.Level;
            json["nextRate"] = 10 * next;
            json["recoverTime"] = RecoverSeconds;
            // The seconds to the next point, counted from when the magic last changed
            json["time"] = magic >= MaxMagic(pet.Level) ? 0 : RecoverSeconds - (int)((DateTime.UtcNow - pet.MagicTime).TotalSeconds % RecoverSeconds);
            return json;
        }
    }
}
