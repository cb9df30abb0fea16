// Stand-in for the game's server, the slingshot (the "slingshot" function; the client's AngryBird* classes): its detail
// (action/detail/ with id "slingshot", the player's own or a friend's "target": the shots and magic bottles held, the twelve
// boxes on the wind chime, the six kinds of piece collected, the sets of pieces that buy a reward), slingshot/shot/ (a shot
// spends a snowball; a box hit gives its piece), slingshot/getBox/ (the boxes back once their refresh time is up),
// slingshot/useMagicBottle/ (a bottle brings them back at once), slingshot/send/ (a piece to a friend), slingshot/friends/,
// slingshot/msgcenter/ (who shot the player's boxes and sent pieces), slingshot/quitFriend/, slingshot/energy/ and
// slingshot/energyReward/ (a snowball for every ten spins), and action/reward/ (a set of pieces for its reward).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        public readonly bool[] SlingshotBoxes = Enumerable.Repeat(true, Slingshot.BoxCount).ToArray();
        // When the boxes, all shot, come back (server seconds); the pieces by kind (1 to 6)
        public long BoxesBackAt;
        public readonly int[] Pieces = new int[Slingshot.PieceKinds];
        // The friends whose boxes the player shot today, the day of those, the spins a snowball was last given for
        public readonly HashSet<Player> ShotFriends = new HashSet<Player>();
        public DateTime ShotFriendsOn;
        public int SpinsForSnowballs;
        // What friends did to the player's slingshot, newest last
        public readonly List<JsonObject> SlingshotNews = new List<JsonObject>();
    }

    public static class Slingshot
    {
        public const int BoxCount = 12, PieceKinds = 6, RefreshSeconds = 4 * 3600, SpinsPerSnowball = 10, FirstSnowballs = 5;
        // The client's refusals: no shot left, no box there; a friend the player may not send to
        public const int NoShot = -21, NoBox = -4, NotOpen = -23;
        // The sets of pieces that buy a reward (AngryBirdExchangePanel's keys) and their rewards
        private static readonly string[] s_sets = { "1_2_3", "1_2_3_4", "1_2_3_5", "1_2_3_4_5", "1_2_3_4_5_6" };

        private static JsonObject SetReward(int set)
        {
            return new JsonObject { ["money"] = 5000L * (set + 1), ["tili"] = 10 * (set + 1) };
        }

        // The slingshot's opening gives the first snowballs
        public static void Open(Player player)
        {
            player.Props["snowBall"] = FirstSnowballs;
        }

        private static bool Has(Player player)
        {
            return player.OpenFunctions.Contains("slingshot");
        }

        // The boxes once their refresh time is up: all back
        private static bool[] Boxes(Player player)
        {
            if (!player.SlingshotBoxes.Any(box => box) && player.BoxesBackAt <= Dungeon.Now) Refill(player);
            return player.SlingshotBoxes;
        }

        private static void Refill(Player player)
        {
            for (int i = 0; i < BoxCount; i++) player.SlingshotBoxes[i] = true;
        }

        private static JsonArray BoxJson(Player player)
        {
            return new JsonArray(Boxes(player).Select(box => (JsonNode)(box ? 1 : 0)).ToArray());
        }

        private static JsonObject PieceJson(Player player)
        {
            JsonObject pieces = new JsonObject();
            for (int i = 0; i < PieceKinds; i++) pieces[(i + 1).ToString()] = player.Pieces[i];
            return pieces;
        }

        // May the player shoot the friend's boxes: each friend once a day
        private static bool CanShoot(Player player, Player friend)
        {
            if (player.ShotFriendsOn != DateTime.Today) player.ShotFriends.Clear();
            return friend != player && Has(friend) && !player.ShotFriends.Contains(friend);
        }

        // action/detail/'s data: the player's own slingshot, or a friend's ("target") to shoot at
        public static JsonObject Detail(Request request, Player player)
        {
            Player friend = request.Players.Find(request.Int("target"));
            if (friend != null && friend != player)
                return new JsonObject
                {
                    ["snowBall"] = player.Props.GetValueOrDefault("snowBall"), ["name"] = friend.Name, ["cur_pic"] = friend.Head,
                    ["fbpic"] = friend.Picture, ["canShot"] = CanShoot(player, friend) ? 1 : 0, ["dragon"] = 0, ["super"] = 0,
                    ["box"] = BoxJson(friend),
                };
            JsonObject sets = new JsonObject();
            for (int i = 0; i < s_sets.Length; i++) sets[s_sets[i]] = SetReward(i);
            DateTime end = DateTime.Today.AddDays(30);
            return new JsonObject
            {
                ["hasMsg"] = player.SlingshotNews.Count, ["activeStart"] = DateTime.Today.ToString("yyyy-MM-dd"),
                ["activeEnd"] = end.ToString("yyyy-MM-dd"), ["endTime"] = (long)(end - DateTime.Now).TotalSeconds,
                ["magicTime"] = Math.Max(0, player.BoxesBackAt - Dungeon.Now), ["recoverTime"] = RefreshSeconds, ["rewardInfo"] = sets,
                ["snowBall"] = player.Props.GetValueOrDefault("snowBall"), ["magicBottle"] = player.Props.GetValueOrDefault("magicBottle"),
                ["dragon"] = 0, ["super"] = 0, ["newbie"] = 0, ["box"] = BoxJson(player), ["pic"] = PieceJson(player),
            };
        }

        // A snowball at the player's own boxes or a friend's ("target"); a box hit ("boxId" 1 to 12) gives the shooter its piece
        [Cgi("slingshot/shot/")]
        public static JsonObject Shot(Request request, Player player)
        {
            Player target = request.Players.Find(request.Int("target")) ?? player;
            int box = request.Int("boxId", -1) - 1;
            bool hit = box >= 0 && box < BoxCount;
            if (player.Props.GetValueOrDefault("snowBall") <= 0) return Reply.Refused(NoShot);
            if (target != player && !CanShoot(player, target)) return Reply.Refused(NoShot);
            if (hit && !Boxes(target)[box]) return Reply.Refused(NoBox);
            player.Props["snowBall"] = player.Props.GetValueOrDefault("snowBall") - 1;
            JsonObject data = new JsonObject();
            if (hit)
            {
                target.SlingshotBoxes[box] = false;
                int piece = box % PieceKinds;
                player.Pieces[piece]++;
                data["reward"] = new JsonObject { ["type"] = "pic", ["picId"] = piece + 1 };
                if (!target.SlingshotBoxes.Any(b => b)) target.BoxesBackAt = Dungeon.Now + RefreshSeconds;
                if (target != player)
                {
                    player.ShotFriends.Add(target);
                    player.ShotFriendsOn = DateTime.Today;
                    target.SlingshotNews.Add(News(player, "shot", box + 1));
                }
            }
            data["snowBall"] = player.Props["snowBall"];
            data["magicBottle"] = player.Props.GetValueOrDefault("magicBottle");
            data["magicTime"] = Math.Max(0, target.BoxesBackAt - Dungeon.Now);
            data["pic"] = PieceJson(player);
            data["targetBox"] = BoxJson(target);
            data["canShot"] = target != player && CanShoot(player, target) ? 1 : 0;
            JsonObject reply = Reply.Ok();
            reply["data"] = data;
            return reply;
        }

        // The player's boxes, back once their time is up
        [Cgi("slingshot/getBox/")]
        public static JsonObject GetBox(Request request, Player player)
        {
            JsonObject reply = Reply.Ok();
            reply["targetBox"] = BoxJson(player);
            return reply;
        }

        // A magic bottle brings the boxes back at once
        [Cgi("slingshot/useMagicBottle/")]
        public static JsonObject UseMagicBottle(Request request, Player player)
        {
            if (player.Props.GetValueOrDefault("magicBottle") <= 0) return Reply.Refused(-1);
            player.Props["magicBottle"] = player.Props.GetValueOrDefault("magicBottle") - 1;
            Refill(player);
            JsonObject reply = Reply.Ok();
            reply["data"] = new JsonObject { ["magicBottle"] = player.Props["magicBottle"], ["box"] = BoxJson(player) };
            return reply;
        }

        // One of the player's pieces ("picId") to a friend ("target") who has the slingshot
        [Cgi("slingshot/send/")]
        public static JsonObject Send(Request request, Player player)
        {
            Player friend = request.Players.Find(request.Int("target"));
            int piece = request.Int("picId") - 1;
            if (piece < 0 || piece >= PieceKinds || player.Pieces[piece] <= 0) return Reply.Refused(-1);
            if (friend == null || friend == player || !Has(friend)) return Reply.Refused(NotOpen);
            player.Pieces[piece]--;
            friend.Pieces[piece]++;
            friend.SlingshotNews.Add(News(player, "send", piece + 1));
            return Reply.Ok();
        }

        // The player's friends, each with whether its boxes may be shot
        [Cgi("slingshot/friends/")]
        public static JsonObject FriendList(Request request, Player player)
        {
            JsonArray friends = new JsonArray();
            foreach (int uid in player.FriendUids)
                friends.Add(new JsonObject { ["uid"] = uid, ["canShot"] = CanShoot(player, request.Players.Find(uid)) ? 1 : 0 });
            JsonObject reply = Reply.Ok();
            reply["data"] = friends;
            return reply;
        }

        // What friends did, newest first, each with whether the player may shoot that friend's boxes
        [Cgi("slingshot/msgcenter/")]
        public static JsonObject Messages(Request request, Player player)
        {
            JsonArray news = new JsonArray();
            for (int i = player.SlingshotNews.Count - 1; i >= 0; i--)
            {
                JsonObject item = (JsonObject)player.SlingshotNews[i].DeepClone();
                Player friend = request.Players.Find((int)item["fuid"]);
                item["canShot"] = friend != null && CanShoot(player, friend) ? 1 : 0;
                news.Add(item);
            }
            JsonObject reply = Reply.Ok();
            reply["data"] = news;
            return reply;
        }

        private static JsonObject News(Player friend, string type, int id)
        {
            return new JsonObject { ["fuid"] = friend.Uid, ["type"] = type, ["id"] = id, ["time"] = Dungeon.Now };
        }

        // The player leaves a friend's slingshot: nothing to keep
        [Cgi("slingshot/quitFriend/")]
        public static JsonObject QuitFriend(Request request, Player player)
        {
            return Reply.Ok();
        }

        // The spins a snowball takes ("totalTimes") and those still to go ("times")
        [Cgi("slingshot/energy/")]
        public static JsonObject Energy(Request request, Player player)
        {
            JsonObject reply = Reply.Ok();
            reply["totalTimes"] = SpinsPerSnowball;
            reply["times"] = Math.Max(1, SpinsPerSnowball - (player.Spins - player.SpinsForSnowballs));
            return reply;
        }

        // A snowball once the spins reach it
        [Cgi("slingshot/energyReward/")]
        public static JsonObject EnergyReward(Request request, Player player)
        {
            bool due = player.Spins - player.SpinsForSnowballs >= SpinsPerSnowball;
            if (due)
            {
                player.SpinsForSnowballs += SpinsPerSnowball;
                player.Props["snowBall"] = player.Props.GetValueOrDefault("snowBall") + 1;
            }
            JsonObject reply = Energy(request, player);
            if (!due) reply["ret"] = -1;
            reply["data"] = new JsonObject { ["snowBall"] = player.Props.GetValueOrDefault("snowBall") };
            return reply;
        }

        // action/reward/'s set ("options"): one of each of its pieces for its reward; the data holds the new totals and pieces
        public static JsonObject Reward(Request request, Player player)
        {
            int set = Array.IndexOf(s_sets, request["options"]);
            int[] pieces = set < 0 ? new int[0] : s_sets[set].Split('_').Select(int.Parse).ToArray();
            if (set < 0 || pieces.Any(piece => player.Pieces[piece - 1] <= 0)) return Reply.Refused(-1);
            foreach (int piece in pieces) player.Pieces[piece - 1]--;
            JsonObject data = player.Grant(SetReward(set), new JsonObject());
            data["pic"] = PieceJson(player);
            JsonObject reply = Reply.Ok();
            reply["data"] = data;
            return reply;
        }
    }
}
