// Stand-in for the game's server, the puzzle activity ("pic"): pic/List/ (the player's pieces of the nine, the picture's
// bundle, the round's reward and the time left, as PuzzleData reads them), pic/take (the nine on the frame make the picture:
// one of each piece is spent, a wild piece ("powPic") for each slot it fills) and pic/reward/ (a made picture's reward, and the
// next round's), pic/send/ (a spare piece sent to a friend) and pic/sendMessage (the pieces friends sent the player). A player
// joins the activity at its first list with one of each piece.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // The count held of each piece; null until the player joins
        public int[] PuzzlePieces;
        public bool PuzzleMade;
        public DateTime PuzzleJoined;
        // The pieces friends sent, by piece, and a message of each (PuzzleMsgData)
        public readonly int[] PuzzleGot = new int[Puzzle.Pieces];
        public readonly List<JsonObject> PuzzleMessages = new List<JsonObject>();
    }

    public static class Puzzle
    {
        public const int Pieces = 9, Days = 7, MinEnergy = 5, RewardPropCount = 20;
        // The picture's bundle (a file the server serves, holding only its name) and the reward's prop
        public const string Picture = "puzzle_1-0a1b2c3d", RewardProp = "fish";

        // The least money of the reward (its range goes to twice that), growing with the island
        public static long MinMoney(Player player)
        {
            return 5000L * player.IslandId;
        }

        // The activity's entry as action/get/ lists it: in the activity list from the first island
        public static JsonObject Activity()
        {
            return new JsonObject { ["id"] = "pic", ["position"] = 3, ["order"] = 1, ["open"] = 1, ["show"] = 1 };
        }

        [Cgi("pic/List/")]
        public static JsonObject List(Request request, Player player)
        {
            if (player.PuzzlePieces == null)
            {
                player.PuzzlePieces = new int[Pieces];
                for (int i = 0; i < Pieces; i++) player.PuzzlePieces[i] = 1;
                player.PuzzleJoined = DateTime.UtcNow;
            }
            JsonArray pieces = new JsonArray(), sent = new JsonArray();
            foreach (int count in player.PuzzlePieces)
            {
                pieces.Add(count);
            }
            foreach (int got in player.PuzzleGot) sent.Add(got);
            JsonObject data = new JsonObject
            {
                ["reward"] = Reward(player),
                ["pic"] = pieces,
                ["friendSend"] = sent,
                ["picSource"] = Picture,
                ["picDownTime"] = (long)Math.Max(0, (player.PuzzleJoined.AddDays(Days) - DateTime.UtcNow).TotalSeconds),
                ["isComplete"] = player.PuzzleMade ? 1 : 0,
                ["loginDay"] = (int)(DateTime.UtcNow - player.PuzzleJoined).TotalDays + 1,
            };
            JsonObject reply = Reply.Ok();
            reply["data"] = data;
            return reply;
        }

        // "picMulti": the slots (1-based, joined by '_') a wild piece fills
        [Cgi("pic/take")]
        public static JsonObject Take(Request request, Player player)
        {
            HashSet<int> wild = new HashSet<int>();
            foreach (string slot in request["picMulti"].Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries)) wild.Add(int.Parse(slot) - 1);
            long wildHeld;
            player.Props.TryGetValue("powPic", out wildHeld);
            if (player.PuzzlePieces == null || player.PuzzleMade || wild.Count > wildHeld) return Reply.Refused(1);
            for (int i = 0; i < Pieces; i++)
                if (!wild.Contains(i) && player.PuzzlePieces[i] < 1) return Reply.Refused(1);
            for (int i = 0; i < Pieces; i++)
                if (!wild.Contains(i)) player.PuzzlePieces[i]--;
            if (wild.Count > 0) player.Props["powPic"] = wildHeld - wild.Count;
            player.PuzzleMade = true;
            JsonObject reply = Reply.Ok();
            reply["data"] = new JsonObject { ["isComplete"] = true };
            return reply;
        }

        // The least of each of the reward's ranges, and its prop; the reply holds the player's totals and the next round's
        // reward
        [Cgi("pic/reward/")]
        public static JsonObject Claim(Request request, Player player)
        {
            if (!player.PuzzleMade) return Reply.Refused(1);
            player.PuzzleMade = false;
            player.Money += MinMoney(player);
            player.Energy += MinEnergy;
            long held;
            player.Props.TryGetValue(RewardProp, out held);
            player.Props[RewardProp] = held + RewardPropCount;
            JsonObject data = new JsonObject { ["money"] = player.Money, ["tili"] = player.Energy, [RewardProp] = player.Props[RewardProp], ["randReward"] = Reward(player) };
            JsonObject reply = Reply.Ok();
            reply["data"] = data;
            return reply;
        }

        // The client's statuses of a send (UIPuzzleSendItem): sent, or no spare piece to send
        public const int Sent = 0, NoSparePiece = 5001;

        // One spare piece of the player's (a piece held beyond the one the picture takes) to the friend ("friend"), who holds
        // it and a message of it; "result" asks the client for no platform invite
        [Cgi("pic/send/")]
        public static JsonObject Send(Request request, Player player)
        {
            Player friend = request.Players.Find(request.Int("friend"));
            int piece = player.PuzzlePieces == null ? -1 : Array.FindIndex(player.PuzzlePieces, count => count > 1);
            JsonObject reply = Reply.Ok();
            reply["result"] = new JsonObject { ["invite_friend"] = 0, ["tencentid"] = 0 };
            if (friend == null || !player.FriendUids.Contains(friend.Uid) || friend.PuzzlePieces == null || piece < 0)
            {
                reply["status"] = NoSparePiece;
                return reply;
            }
            player.PuzzlePieces[piece]--;
            friend.PuzzlePieces[piece]++;
            friend.PuzzleGot[piece]++;
            friend.PuzzleMessages.Add(new JsonObject { ["uid"] = player.Uid, ["star"] = player.Stars, ["sex"] = player.Sex, ["type"] = 1, ["picId"] = piece + 1, ["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
            reply["status"] = Sent;
            return reply;
        }

        [Cgi("pic/sendMessage")]
        public static JsonObject Messages(Request request, Player player)
        {
            JsonObject reply = Reply.Ok();
            reply["data"] = new JsonArray(player.PuzzleMessages.Select(m => m.DeepClone()).ToArray());
            return reply;
        }

        private static JsonObject Reward(Player player)
        {
            return new JsonObject
            {
                ["tili"] = new JsonArray(MinEnergy, 2 * MinEnergy),
                ["money"] = new JsonArray(MinMoney(player), 2 * MinMoney(player)),
                [RewardProp] = RewardPropCount,
            };
        }
    }
}
