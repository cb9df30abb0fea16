// Stand-in for the game's server, the props: the fun prop cards as FunPropMgr and FunPropData read them: mercy and police, which
// the player runs on itself (funWay/detail/, funWay/use/; an attacker accepts a running mercy's money instead of the shot,
// funWay/acceptMercy/), and the umbrella, which guards a friend's island (funWay/umbrellaMsg/: the friends and their umbrellas,
// funWay/useUmCheck/ and funWay/useUmbrella/, funWay/getUserDetail/, funWay/sendSos/: a friend asked for one); props/use/
// (one of a held prop, the chat's speaker); props/reward/ (a VIP's daily reward); the mini shields on the player's buildings
// (Islands.cs serves userplanet/protect/); and the props that the shop sells for diamonds: the cards, the mini shield, a pack
// of fish and the props that the game's quick purchase asks for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // When each running card ends (Unix seconds) and the times it takes effect still, by its reply name
        public readonly Dictionary<string, long> CardEnds = new Dictionary<string, long>();
        public readonly Dictionary<string, int> CardUses = new Dictionary<string, int>();
        // The friend the player's umbrella guards while it runs; the day the player last asked for one, and who asked the player
        public int Guarding;
        public DateTime AskedOn;
        public readonly HashSet<int> AskedBy = new HashSet<int>();
        public DateTime VipRewardedOn;
        // The buildings (1-based) under a mini shield; the mini shields put on the day put on last
        public readonly List<int> MiniShielded = new List<int>();
        public int MiniShields;
        public DateTime MiniShieldedOn;

        // A VIP holds days of the card (props' "vip")
        public bool IsVip
        {
            get { long vip; return Props.TryGetValue("vip", out vip) && vip > 0; }
        }
    }

    public static class Props
    {
        // The cards in the client's FunPropType order, and whether each is open ("fwActive")
        public static readonly string[] Cards = { "mercy", "police", "umbrella" };
        private const string Open = "1|1|1";
        // How long a card runs (seconds), how many times it takes effect, its price in diamonds
        public const int CardTime = 8 * 3600, CardCount = 3, CardPrice = 20;
        // A VIP's daily reward (energy)
        public const int VipEnergy = 20;
        // The client's umbrella codes (FunPropMgr.CheckProtectPropHandleResult): the friend guarded by another, no ask left
        // today, the player's island or the friend's empty
        public const int GuardedByOther = -22006, NoAskLeft = -22009, OwnIslandEmpty = -22010, FriendIslandEmpty = -22011;
        // FriendProtectPropStatus, a friend's umbrella from the player's side, and the empty island's code of useUmCheck
        private const int Normal = 0, GuardedByMe = 1, GuardingMe = 2, GuardedByAnother = 3, GuardingAnother = 4, EmptyIsland = 5;

        [Cgi("funWay/detail/")]
        public static JsonObject Detail(Request request, Player player)
        {
            JsonObject reply = Reply.Ok();
            reply["fwActive"] = Open;
            foreach (string card in Cards) reply[card] = Card(player, card);
            return reply;
        }

        // A card the player holds starts running; one held by none, running already or closed is refused
        [Cgi("funWay/use/")]
        public static JsonObject UseCard(Request request, Player player)
        {
            string card = request["type"];
            int index = Array.IndexOf(Cards, card);
            if (index < 0 || card == "umbrella" || Open.Split('|')[index] != "1" || Held(player, card) <= 0 || SecondsLeft(player, card) > 0) return Reply.Refused(-1);
            Run(player, card);
            JsonObject reply = Reply.Ok();
            reply["fwActive"] = Open;
            reply["data"] = Card(player, card);
            return reply;
        }

        // The friends and their umbrellas from the player's side (ProtectPropFriendData): each one's status, the seconds it
        // runs still, whether one asked the other for it; "sosLimit" 1 once the player asked today
        [Cgi("funWay/umbrellaMsg/")]
        public static JsonObject Friends(Request request, Player player)
        {
            JsonObject list = new JsonObject();
            foreach (int uid in player.FriendUids)
            {
                Player friend = request.Players.Find(uid);
                int asked = (friend.AskedBy.Contains(player.Uid) ? 1 : 0) | (player.AskedBy.Contains(uid) ? 2 : 0);
                list[uid.ToString()] = new JsonObject { ["state"] = Status(request, player, friend), ["askProtect"] = asked, ["time"] = Math.Max(GuardLeft(player, friend), GuardLeft(friend, player)) };
            }
            JsonObject reply = Reply.Ok();
            reply["fwActive"] = Open;
            reply["sosLimit"] = player.AskedOn == DateTime.Today ? 1 : 0;
            reply["list"] = list;
            return reply;
        }

        // Whether the player's umbrella may go to the friend ("fuid"): "fstate" the friend's status, or the empty island's code
        [Cgi("funWay/useUmCheck/")]
        public static JsonObject CheckUmbrella(Request request, Player player)
        {
            Player friend = Friend(request, player);
            if (friend == null) return Reply.Refused(-1);
            JsonObject reply = Reply.Ok();
            reply["fwActive"] = Open;
            reply["fstate"] = Empty(friend) ? EmptyIsland : Status(request, player, friend);
            return reply;
        }

        // A held umbrella guards the friend ("fuid") for the card's time; "data" the card running, its "time" the seconds left
        [Cgi("funWay/useUmbrella/")]
        public static JsonObject Guard(Request request, Player player)
        {
            Player friend = Friend(request, player);
            JsonObject refused = Reply.Refused(-1);
            refused["fwActive"] = Open;
            if (friend == null || Held(player, "umbrella") <= 0 || SecondsLeft(player, "umbrella") > 0) return refused;
            refused["ret"] = Status(request, player, friend) != Normal ? GuardedByOther : Empty(player) ? OwnIslandEmpty : Empty(friend) ? FriendIslandEmpty : 0;
            if ((int)refused["ret"] != 0) return refused;
            Run(player, "umbrella");
            player.Guarding = friend.Uid;
            JsonObject reply = Reply.Ok();
            reply["fwActive"] = Open;
            reply["data"] = Card(player, "umbrella");
            reply["data"]["time"] = SecondsLeft(player, "umbrella");
            return reply;
        }

        // The umbrella between the player and the friend ("fuid"): with "type" 0 the friend's over the player, else the player's
        // over the friend; as FunPropData_Protect reads a card
        [Cgi("funWay/getUserDetail/")]
        public static JsonObject UmbrellaDetail(Request request, Player player)
        {
            Player friend = request.Players.Find(request.Int("fuid"));
            if (friend == null) return Reply.Refused(-1);
            long left = request.Int("type") == 0 ? GuardLeft(friend, player) : GuardLeft(player, friend);
            JsonObject reply = Reply.Ok();
            reply["fwActive"] = Open;
            reply["status"] = left > 0 ? (request.Int("type") == 0 ? 3 : 2) : 1;
            reply["time"] = CardTime;
            reply["count"] = CardCount;
            reply["expire"] = left;
            return reply;
        }

        // The player asks the friend ("fuid") for an umbrella, once a day
        [Cgi("funWay/sendSos/")]
        public static JsonObject Ask(Request request, Player player)
        {
            Player friend = Friend(request, player);
            if (friend == null) return Reply.Refused(-1);
            JsonObject reply = Reply.Refused(player.AskedOn == DateTime.Today ? NoAskLeft : 0);
            if ((int)reply["ret"] == 0)
            {
                player.AskedOn = DateTime.Today;
                friend.AskedBy.Add(player.Uid);
            }
            reply["fwActive"] = Open;
            reply["sosLimit"] = 1;
            return reply;
        }

        // What an attacker gets for sparing a player whose mercy runs: the reward of a shot at his dearest building
        public static long MercyMoney(Player target)
        {
            long money = 0;
            for (int i = 0; i < Player.BuildingCount; i++) if (target.Levels[i] > 0) money = Math.Max(money, Islands.Price(target.IslandId, i, target.Levels[i]));
            return money;
        }

        // The target ("fuid") of the player's attack runs a mercy: the attack is spent on its money, one of the mercy's uses
        [Cgi("funWay/acceptMercy/")]
        public static JsonObject AcceptMercy(Request request, Player player)
        {
            Player target = request.Players.Find(request.Int("fuid"));
            if (target == null || player.Fire <= 0 || SecondsLeft(target, "mercy") <= 0) return Reply.Refused(-1);
            player.Fire--;
            player.Money += MercyMoney(target);
            if (--target.CardUses["mercy"] == 0) target.CardEnds.Remove("mercy");
            JsonObject reply = Reply.Ok();
            reply["data"] = new JsonObject { ["money"] = player.Money };
            reply["remainFire"] = player.Fire;
            reply["maxFire"] = player.MaxFire;
            return reply;
        }

        // A VIP's reward of the day, once (the login's "vipReward" offers it): "data" the new totals
        [Cgi("props/reward/")]
        public static JsonObject VipReward(Request request, Player player)
        {
            if (!player.IsVip || player.VipRewardedOn == DateTime.Today) return Reply.Refused(-1);
            player.VipRewardedOn = DateTime.Today;
            JsonObject reply = Reply.Ok();
            reply["data"] = player.Grant(new JsonObject { ["tili"] = VipEnergy }, new JsonObject());
            return reply;
        }

        // The mini shields a day, the buildings one island may have under them at once, a mini shield's price in diamonds (what
        // the day's task of a lottery draw pays)
        public const int MiniShieldsPerDay = 3, MiniShieldedMax = 2, MiniShieldPrice = 5;

        // "miniProtect" as MiniShieldData reads it: the mini shields held, put on today, the two limits, the buildings shielded
        public static JsonObject MiniProtect(Player player)
        {
            return new JsonObject { ["miniShield"] = Held(player, "miniShield"), ["mini_d_s"] = MiniShieldsToday(player), ["daily_max"] = MiniShieldsPerDay,
                ["max_protect"] = MiniShieldedMax, ["mini_p"] = new JsonArray(player.MiniShielded.Select(b => (JsonNode)b).ToArray()) };
        }

        // A held mini shield goes on the building, within the two limits
        public static bool MiniShield(Player player, int building)
        {
            if (Held(player, "miniShield") <= 0 || MiniShieldsToday(player) >= MiniShieldsPerDay || player.MiniShielded.Count >= MiniShieldedMax || player.MiniShielded.Contains(building)) return false;
            player.Props["miniShield"]--;
            player.MiniShields = MiniShieldsToday(player) + 1;
            player.MiniShieldedOn = DateTime.Today;
            player.MiniShielded.Add(building);
            return true;
        }

        private static int MiniShieldsToday(Player player)
        {
            return player.MiniShieldedOn == DateTime.Today ? player.MiniShields : 0;
        }

        // One of a held prop is used up; the reply tells how many are left
        [Cgi("props/use/")]
        public static JsonObject Use(Request request, Player player)
        {
            string prop = request["type"];
            if (Held(player, prop) <= 0) return Reply.Refused(-1);
            player.Props[prop]--;
            JsonObject reply = Reply.Ok();
            reply[prop] = player.Props[prop];
            return reply;
        }

        // The props the game's quick purchase (QuickBuyProp.Buy) asks for besides the fish: the world chat's speaker, a friend's
        // delete's "broken", the pets' hearts, the dungeon's shells and summons, the slingshot's snowballs and magic bottles; one
        // each for a plain price in diamonds
        private static readonly string[] QuickProps = { "speaker", "broken", "heart", "dungeongun", "summon", "snowBall", "magicBottle" };
        public const int QuickPropPrice = 5;
        private const int FishPack = 100, FishPackPrice = 10;

        // The shop's props ("item", ShopType.Prop): one card each, one mini shield, a pack of fish and one of each quick
        // purchase's prop, for diamonds
        public static JsonArray ShopItems()
        {
            JsonArray items = new JsonArray();
            foreach (string card in Cards) items.Add(ShopItem(card, CardPrice));
            items.Add(ShopItem("miniShield", MiniShieldPrice));
            items.Add(ShopItem("fish", FishPackPrice, FishPack));
            foreach (string prop in QuickProps) items.Add(ShopItem(prop, QuickPropPrice));
            return items;
        }

        private static JsonObject ShopItem(string prop, int price, int count = 1)
        {
            return new JsonObject { ["pid"] = prop + "_" + count, ["buyType"] = 5, ["price"] = price.ToString(), ["buyItem"] = new JsonObject { [prop] = count } };
        }

        // A card's state: running (FunPropStatus.Using, with the seconds left) or not (NotInUse), what one card gives
        private static JsonObject Card(Player player, string card)
        {
            long left = SecondsLeft(player, card);
            return new JsonObject { ["status"] = left > 0 ? 2 : 1, ["time"] = CardTime, ["count"] = CardCount, ["remain"] = left > 0 ? player.CardUses[card] : 0, ["expire"] = left };
        }

        // A held card starts running
        private static void Run(Player player, string card)
        {
            player.Props[card]--;
            player.CardEnds[card] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + CardTime;
            player.CardUses[card] = CardCount;
        }

        public static long SecondsLeft(Player player, string card)
        {
            long end;
            return player.CardEnds.TryGetValue(card, out end) ? Math.Max(0, end - DateTimeOffset.UtcNow.ToUnixTimeSeconds()) : 0;
        }

        // The seconds the guard's umbrella guards the guarded still
        private static long GuardLeft(Player guard, Player guarded)
        {
            return guard.Guarding == guarded.Uid ? SecondsLeft(guard, "umbrella") : 0;
        }

        // The friend's umbrella status from the player's side (FriendProtectPropStatus)
        private static int Status(Request request, Player player, Player friend)
        {
            if (GuardLeft(player, friend) > 0) return GuardedByMe;
            if (GuardLeft(friend, player) > 0) return GuardingMe;
            if (request.Players.All.Any(p => GuardLeft(p, friend) > 0)) return GuardedByAnother;
            return SecondsLeft(friend, "umbrella") > 0 ? GuardingAnother : Normal;
        }

        // The player's friend in "fuid", or null
        private static Player Friend(Request request, Player player)
        {
            Player friend = request.Players.Find(request.Int("fuid"));
            return friend != null && player.FriendUids.Contains(friend.Uid) ? friend : null;
        }

        // No building stands on the player's island
        private static bool Empty(Player player)
        {
            for (int i = 0; i < Player.BuildingCount; i++) if (player.Levels[i] > 0 && player.Hps[i] > 0) return false;
            return true;
        }

        private static long Held(Player player, string prop)
        {
            long held;
            return player.Props.TryGetValue(prop, out held) ? held : 0;
        }
    }
}
