// Stand-in for the game's server, friends: the friend list the client loads at game start (userdata/login/), friend requests,
// the players recommended and a friend deleted (relation/*), the energy friends send each other and the reward for passing a
// friend's stars (userfriend/*), the invites and their rewards (userinvite/*) and the recall of friends (callBackAction/*).
// Each player is the second player's friend from the first login.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        public readonly HashSet<int> FriendUids = new HashSet<int>();
        // Who asked to be this player's friend; whom this player sent energy to; who sent this player energy (true once claimed)
        public readonly List<int> Requests = new List<int>();
        public readonly HashSet<int> EnergySent = new HashSet<int>();
        public readonly Dictionary<int, bool> EnergyGot = new Dictionary<int, bool>();
        public int EnergyClaimed, InvitesRewarded;
        // Friends recalled and whether the recall's reward was given
        public readonly HashSet<int> Recalled = new HashSet<int>();
        public bool RecallRewarded;
        // The friend whose stars the player is to pass ("BeyondFri"), once listed, and the friends passed whose reward was given
        public int BeyondUid;
        public readonly HashSet<int> BeyondRewarded = new HashSet<int>();
        // Whom the platform invites went to (userinvite/send); the players who joined by the player's invite, in the order they
        // joined, and those whose reward was given
        public readonly HashSet<string> Invited = new HashSet<string>();
        public readonly List<int> Invitees = new List<int>();
        public readonly HashSet<int> InviteesRewarded = new HashSet<int>();

        // A friend or request entry as FriendData and RelationData read it
        public JsonObject Card()
        {
            return new JsonObject { ["uid"] = Uid, ["name"] = Name, ["cur_pic"] = Head, ["fbpic"] = Picture, ["sex"] = Sex, ["star"] = Stars };
        }

        // "inviteNum" of the login: invites rewarded today, the daily cap, the reward of one invite
        public JsonObject InviteJson()
        {
            return new JsonObject { ["limit"] = InvitesRewarded, ["max"] = Friends.InviteMax, ["type"] = Friends.InviteRewardType, ["num"] = Friends.InviteRewardNum };
        }
    }

    public static class Friends
    {
        public const int EnergyClaimMax = 50, FriendLimit = 20, InviteMax = 3, InviteRewardNum = 5, RecallReward = 5, RecommendPage = 10;
        public const string InviteRewardType = "diamond";
        // What passing a friend's stars gives, and what a player who joined by the player's invite gives
        public const int BeyondMoney = 2000, JoinedEnergy = 10;

        public static void MakeFriends(Player one, Player other)
        {
            one.FriendUids.Add(other.Uid);
            other.FriendUids.Add(one.Uid);
            one.Requests.Remove(other.Uid);
            other.Requests.Remove(one.Uid);
        }

        [Cgi("userdata/login/")]
        public static JsonObject List(Request request, Player player)
        {
            JsonObject reply = Reply.Ok();
            reply["friends"] = new JsonArray(player.FriendUids.Select(uid => (JsonNode)request.Players.Find(uid).Card()).ToArray());
            return reply;
        }

        [Cgi("relation/get/")]
        public static JsonObject RequestList(Request request, Player player)
        {
            JsonArray requests = new JsonArray();
            foreach (int uid in player.Requests)
            {
                JsonObject card = request.Players.Find(uid).Card();
                card["status"] = 1;
                requests.Add(card);
            }
            JsonObject reply = Reply.Ok();
            reply["friendLimit"] = FriendLimit;
            reply["data"] = requests;
            return reply;
        }

        // The codes UIMyFriends.ShowAddFriendToptip tells: 1 already friends, -5 already asked, -1 no such player
        [Cgi("relation/add/")]
        public static JsonObject Add(Request request, Player player)
        {
            Player other = request.Players.Find(request.Int("fuid"));
            if (other == null || other == player) return Reply.Refused(-1);
            if (player.FriendUids.Contains(other.Uid)) return Reply.Refused(1);
            if (other.Requests.Contains(player.Uid)) return Reply.Refused(-5);
            other.Requests.Add(player.Uid);
            return Reply.Ok();
        }

        // A page ("page", from 0) of the players the player may ask to be a friend: neither a friend nor asked already
        [Cgi("relation/recommend/")]
        public static JsonObject Recommend(Request request, Player player)
        {
            List<Player> strangers = request.Players.All.Where(p => p != player && !player.FriendUids.Contains(p.Uid) && !p.Requests.Contains(player.Uid)).ToList();
            JsonObject reply = Reply.Ok();
            reply["count"] = strangers.Count;
            reply["list"] = new JsonArray(strangers.Skip(request.Int("page") * RecommendPage).Take(RecommendPage).Select(p => (JsonNode)p.Card()).ToArray());
            return reply;
        }

        // A friend no more, on both sides, for one "broken" (the item a delete spends); the reply's "broken" is what is left
        [Cgi("relation/del/")]
        public static JsonObject Delete(Request request, Player player)
        {
            Player other = request.Players.Find(request.Int("fuid"));
            long broken;
            player.Props.TryGetValue("broken", out broken);
            if (other == null || broken <= 0 || !player.FriendUids.Remove(other.Uid)) return Reply.Refused(-1);
            other.FriendUids.Remove(player.Uid);
            JsonObject reply = Reply.Ok();
            reply["broken"] = player.Props["broken"] = broken - 1;
            return reply;
        }

        [Cgi("relation/agree/")]
        public static JsonObject Agree(Request request, Player player)
        {
            Player other = request.Players.Find(request.Int("fuid"));
            if (other != null && player.FriendUids.Contains(other.Uid)) return Reply.Refused(1);
            if (other == null || !player.Requests.Contains(other.Uid)) return Reply.Refused(-1);
            MakeFriends(player, other);
            return Reply.Ok();
        }

        [Cgi("relation/reject/")]
        public static JsonObject Reject(Request request, Player player)
        {
            return player.Requests.Remove(request.Int("fuid")) ? Reply.Ok() : Reply.Refused(-1);
        }

        // A player found by uid, as FriendMgr.GetUserInfo reads it
        [Cgi("userinfo/get")]
        public static JsonObject Info(Request request, Player player)
        {
            Player other = request.Players.Find(request.Int("fuid"));
            if (other == null) return Reply.Refused(-1);
            JsonObject reply = other.Card();
            reply["ret"] = 0;
            return reply;
        }

        // Each friend's energy status as FriendSendEnergyData reads it: 1 sent to them, 2 got from them, 4 claimed
        [Cgi("userfriend/list/")]
        public static JsonObject EnergyList(Request request, Player player)
        {
            JsonArray list = new JsonArray();
            foreach (int uid in player.FriendUids)
            {
                bool claimed;
                int status = (player.EnergySent.Contains(uid) ? 1 : 0) | (player.EnergyGot.TryGetValue(uid, out claimed) ? 2 : 0) | (claimed ? 4 : 0);
                list.Add(new JsonObject { ["uid"] = uid, ["status"] = status, ["star"] = request.Players.Find(uid).Stars });
            }
            JsonObject reply = Reply.Ok();
            reply["max"] = EnergyClaimMax;
            reply["cur"] = player.EnergyClaimed;
            reply["list"] = list;
            return reply;
        }

        // One energy to each friend in "puid" (uids joined by commas) not sent to yet
        [Cgi("userfriend/send/")]
        public static JsonObject SendEnergy(Request request, Player player)
        {
            List<Player> friends = Uids(request, player, "puid").Where(f => !player.EnergySent.Contains(f.Uid)).ToList();
            if (friends.Count == 0) return Reply.Refused(-1);
            foreach (Player friend in friends)
            {
                player.EnergySent.Add(friend.Uid);
                friend.EnergyGot[player.Uid] = false;
            }
            return Reply.Ok();
        }

        // Claims the energy the friends in "puid" sent, one each, up to the day's cap: "succ" the uids claimed, "tili" the energy
        [Cgi("userfriend/get/")]
        public static JsonObject ClaimEnergy(Request request, Player player)
        {
            List<int> claimed = new List<int>();
            foreach (Player friend in Uids(request, player, "puid"))
            {
                bool done;
                if (player.EnergyClaimed >= EnergyClaimMax || !player.EnergyGot.TryGetValue(friend.Uid, out done) || done) continue;
                player.EnergyGot[friend.Uid] = true;
                player.EnergyClaimed++;
                player.Energy++;
                claimed.Add(friend.Uid);
            }
            if (claimed.Count == 0) return Reply.Refused(-1);
            JsonObject reply = Reply.Ok();
            reply["succ"] = string.Join(",", claimed);
            reply["tili"] = player.Energy;
            return reply;
        }

        // The player's friends among the uids in the field (joined by commas)
        private static IEnumerable<Player> Uids(Request request, Player player, string field)
        {
            foreach (string uid in request[field].Split(','))
            {
                int value;
                if (int.TryParse(uid, out value) && player.FriendUids.Contains(value)) yield return request.Players.Find(value);
            }
        }

        // "BeyondFri" as action/get/ lists it (in the hidden list: the client shows its reward window, not a button): the friend with
        // the fewest stars above the player's and the reward for passing them; none while no friend is above
        public static JsonObject Beyond(Request request, Player player)
        {
            Player friend = player.FriendUids.Select(request.Players.Find).Where(f => f.Stars > player.Stars && !player.BeyondRewarded.Contains(f.Uid)).OrderBy(f => f.Stars).FirstOrDefault();
            if (friend == null) return null;
            player.BeyondUid = friend.Uid;
            JsonObject info = friend.Card();
            info["rewards"] = new JsonObject { ["money"] = BeyondMoney };
            return new JsonObject { ["id"] = "BeyondFri", ["position"] = 0, ["order"] = 0, ["info"] = info };
        }

        // The reward for passing the listed friend's stars, once the player's reach them: the reply's fields are the new totals
        [Cgi("userfriend/beyond/")]
        public static JsonObject BeyondReward(Request request, Player player)
        {
            Player friend = request.Players.Find(player.BeyondUid);
            if (friend == null || player.Stars < friend.Stars || !player.BeyondRewarded.Add(friend.Uid)) return Reply.Refused(-1);
            return player.Grant(new JsonObject { ["money"] = BeyondMoney }, Reply.Ok());
        }

        // Platform invites sent from the invite list (UIFriendsInviteList, the Facebook platform's): "target" the ids joined by
        // commas; "rewardTag" 1 while the day's invite rewards last
        [Cgi("userinvite/send")]
        public static JsonObject Invite(Request request, Player player)
        {
            player.Invited.UnionWith(request["target"].Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
            JsonObject reply = Reply.Ok();
            reply["rewardTag"] = player.InvitesRewarded < InviteMax ? 1 : 0;
            return reply;
        }

        // The reward for a player who joined by the player's invite ("fuid"), once: the reply's fields are the new totals
        [Cgi("userinvite/eachReward/")]
        public static JsonObject JoinedReward(Request request, Player player)
        {
            int uid = request.Int("fuid");
            if (!player.Invitees.Contains(uid) || !player.InviteesRewarded.Add(uid)) return Reply.Refused(-1);
            return player.Grant(new JsonObject { ["tili"] = JoinedEnergy }, Reply.Ok());
        }

        // A successful platform invite's reward, while the day's invites last: the reward's new total and the day's count
        [Cgi("userinvite/sendReward")]
        public static JsonObject InviteReward(Request request, Player player)
        {
            if (player.InvitesRewarded >= InviteMax) return Reply.Refused(1);
            player.InvitesRewarded++;
            JsonObject reply = player.Grant(new JsonObject { [InviteRewardType] = InviteRewardNum }, Reply.Ok());
            reply["limit"] = player.InvitesRewarded;
            reply["max"] = InviteMax;
            return reply;
        }

        // The friends the player may recall and the rewards of a recall; the stand-in keeps no stages of returned friends
        [Cgi("callBackAction/getcallBackList")]
        public static JsonObject RecallList(Request request, Player player)
        {
            JsonObject reply = Reply.Ok();
            reply["isCall"] = player.RecallRewarded ? 1 : 0;
            reply["friend"] = new JsonArray(player.FriendUids.Where(uid => !player.Recalled.Contains(uid)).Select(uid => (JsonNode)request.Players.Find(uid).Card()).ToArray());
            reply["reward"] = new JsonObject { ["callR"] = new JsonObject { ["tili"] = RecallReward } };
            return reply;
        }

        // Recalls the friends in "fuid"; recalling all ("isSendAll" 1) gives the recall's reward once: "data" the new energy
        [Cgi("callBackAction/callBack")]
        public static JsonObject Recall(Request request, Player player)
        {
            List<int> uids = Uids(request, player, "fuid").Select(friend => friend.Uid).ToList();
            if (uids.Count == 0) return Reply.Refused(-1);
            if (request.Int("isSendAll") == 1 && player.RecallRewarded) return Reply.Refused(-2);
            player.Recalled.UnionWith(uids);
            JsonObject reply = Reply.Ok();
            if (request.Int("isSendAll") == 1)
            {
                player.RecallRewarded = true;
                reply["data"] = player.Grant(new JsonObject { ["tili"] = RecallReward }, new JsonObject());
            }
            return reply;
        }
    }
}
