// Stand-in for the game's server, the config files the client fetches after login: from CDN_ROOT the function unlocks
// (FucUnlockMgr, with funcUnlock/set, which opens the next one) and the super wheel's prize tables
// (Wheel.Download_SuperWheelConfig), from APP_ROOT the asset bundle config (AssetBundleManager.ParseIslandAssets) naming each
// island's and scene's bundles, and those bundles. The login reply names each config by its signed name.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // The ids of the functions the player has opened
        public readonly HashSet<string> OpenFunctions = new HashSet<string>();

        // "bit2": bit index-1 set for each open function
        public int FunctionBits()
        {
            int bits = 0;
            foreach (JsonNode function in Configs.FunctionUnlock()["ary"].AsArray())
                if (OpenFunctions.Contains((string)function["id"])) bits |= 1 << ((int)function["index"] - 1);
            return bits;
        }
    }

    public static class Configs
    {
        // The functions the client opens by id, in the order they open; each needs ten stars more than the one before
        private static readonly string[] s_functions = { "superWheel", "bet", "pet", "fisher", "mineShell", "slingshot", "family", "dungeon" };
        // Those the client shows as buttons of the activity list (ActivityData.isShow); the others have none
        private static readonly string[] s_activities = { "pet", "slingshot", "family", "dungeon" };
        // ActivityType: the hidden list and the activity list
        private const int HideList = 0, ActList = 3;

        [ConfigFile("functionUnlock")]
        public static JsonObject FunctionUnlock()
        {
            JsonArray functions = new JsonArray();
            for (int i = 0; i < s_functions.Length; i++) functions.Add(new JsonObject { ["id"] = s_functions[i], ["index"] = i + 1, ["star"] = Stars(i) });
            return new JsonObject { ["ary"] = functions };
        }

        // The stars the function at that place opens at
        private static int Stars(int index)
        {
            return 10 * (index + 1);
        }

        // funcUnlock/set: the player opens the next function ("id") once the stars reach it, as FucUnlockMgr does; the reply
        // places its button (ActivityType: the hidden list, or the activity list for those with a button) and rewards
        // nothing. The pet function's opening gives the octopus, the pet that the pet guide shows as new; the slingshot's gives the
        // first snowballs.
        [Cgi("funcUnlock/set")]
        public static JsonObject Unlock(Request request, Player player)
        {
            int next = Array.FindIndex(s_functions, id => !player.OpenFunctions.Contains(id));
            if (next < 0 || s_functions[next] != request["id"] || player.Stars < Stars(next)) return Reply.Refused(1);
            player.OpenFunctions.Add(request["id"]);
            if (request["id"] == "pet") Pets.Gain(player, 4);
            if (request["id"] == "slingshot") Slingshot.Open(player);
            JsonObject reply = Reply.Ok();
            reply["position"] = Array.IndexOf(s_activities, request["id"]) < 0 ? HideList : ActList;
            reply["order"] = next + 1;
            reply["unlockMsg"] = new JsonObject();
            return reply;
        }

        // action/get/'s entries for the functions: the open ones that have a button (the unlock button is the client's own, as
        // is the task button)
        public static JsonArray FunctionActivities(Player player)
        {
            JsonArray activities = new JsonArray();
            for (int i = 0; i < s_functions.Length; i++)
                if (player.OpenFunctions.Contains(s_functions[i]) && Array.IndexOf(s_activities, s_functions[i]) >= 0)
                    activities.Add(new JsonObject { ["id"] = s_functions[i], ["position"] = ActList, ["order"] = i + 1 });
            return activities;
        }

        [ConfigFile("magicTili")]
        public static JsonObject MagicTili()
        {
            return Wheel.SuperWheelConfig("tili");
        }

        [ConfigFile("magicMoney")]
        public static JsonObject MagicMoney()
        {
            return Wheel.SuperWheelConfig("money");
        }

        [ConfigFile("magicAttack")]
        public static JsonObject MagicAttack()
        {
            return Wheel.SuperWheelConfig("fire");
        }

        // Each island's bundles (the island, its interface, its map) and its scene; each scene's bundles; the handbook's pages.
        // The bundle files carry a version after their last '-', as the client expects.
        [ConfigFile("AssetBundlesConfig")]
        public static JsonObject AssetBundles()
        {
            JsonArray islands = new JsonArray(), scenes = new JsonArray(), handbook = new JsonArray();
            for (int id = 1; id <= Islands.Count; id++)
            {
                islands.Add(new JsonObject { ["island"] = Bundle("island_" + id), ["ui_island"] = Bundle("ui_island_" + id), ["map"] = Bundle("map_" + id), ["scene"] = (id - 1) / Islands.PerScene + 1 });
            }
            for (int scene = 1; scene <= Islands.Count / Islands.PerScene; scene++)
            {
                scenes.Add(new JsonObject { ["map_scene"] = Bundle("map_scene_" + scene), ["main_scene"] = Bundle("main_scene_" + scene) });
                handbook.Add(new JsonObject { ["id"] = scene - 1, ["page"] = Bundle("handbook_page_" + (scene - 1)) });
            }
            return new JsonObject { ["island"] = islands, ["scene"] = scenes, ["handbook"] = handbook, ["update"] = new JsonObject() };
        }

        private static string Bundle(string name)
        {
            return name + "-" + Server.Digest(name).Substring(0, 8);
        }

        // A bundle file the config names, or the puzzle's picture: the client downloads those its package lacks; no art ships, so
        // each holds only its name
        public static bool IsBundle(string file)
        {
            return AssetBundles().ToJsonString().Contains("\"" + file + "\"") || file == Puzzle.Picture;
        }
    }
}
