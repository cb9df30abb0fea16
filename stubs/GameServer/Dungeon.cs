// Stand-in for the game's server, the dungeon: dungeon/* as DungeonData reads them. A player summons a boss with a free
// summon of the day or summon items, shoots it with the day's shells (the "dungeongun" item), may invite friends to help,
// and once its hp is gone each player who hurt it may claim a reward of money for the damage done.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    // A summoned boss, by its id "<owner's uid>_<number>"
    public sealed class Boss
    {
        public string Id;
        public Player Owner;
        public int RemainHp = Dungeon.Hp;
        public long End;
        // The damage of each player who shot it, those who claimed their reward, and the friends invited to it
        public readonly Dictionary<Player, int> Damage = new Dictionary<Player, int>();
        public readonly HashSet<Player> Claimed = new HashSet<Player>();
        public readonly HashSet<Player> Invited = new HashSet<Player>();

        public bool Defeated
        {
            get { return RemainHp <= 0; }
        }

        public bool Running
        {
            get { return !Defeated && End > Dungeon.Now; }
        }

        public JsonArray Ranking()
        {
            JsonArray players = new JsonArray();
            foreach (KeyValuePair<Player, int> hurt in Damage.OrderByDescending(d => d.Value))
                players.Add(new JsonObject { ["uid"] = hurt.Key.Uid.ToString(), ["name"] = hurt.Key.Name, ["damage"] = hurt.Value });
            return players;
        }

        // A player's reward: money for each point of damage
        public long Money(Player player)
        {
            int damage;
            Damage.TryGetValue(player, out damage);
            return Dungeon.MoneyPerDamage * damage;
        }

        public JsonObject Reward(Player player)
        {
            return new JsonObject { ["money"] = Money(player) };
        }
    }

    public sealed partial class Player
    {
        // The bosses the player summoned, the last one first, and the day the free summon and shells were last given
        public readonly List<Boss> Bosses = new List<Boss>();
        public int FreeSummons;
        public DateTime DungeonDay;

        public Boss Boss
        {
            get { return Bosses.Count > 0 && Bosses[0].Running ? Bosses[0] : null; }
        }
    }

    public static class Dungeon
    {
        public const int Hp = 300, SummonCost = 1, FreeSummonsPerDay = 1, ShellsPerDay = 10, MoneyPerDamage = 10;
        // How long a summoned boss stays, in seconds
        public const int Duration = 8 * 3600;

        public static long Now
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }

        // Each day's free summon and shells, given at the player's first entrance of the day
        [Cgi("dungeon/entrance")]
        public static JsonObject Entrance(Request request, Player player)
        {
            if (player.DungeonDay != DateTime.Today)
            {
                player.DungeonDay = DateTime.Today;
                player.FreeSummons = FreeSummonsPerDay;
                player.Props["dungeongun"] = Math.Max(Shells(player), ShellsPerDay);
            }
            Boss boss = player.Boss;
            JsonObject data = Summons(player);
            data["my_dungeon"] = boss == null ? string.Empty : boss.Id;
            data["hp"] = Hp;
            data["remain_hp"] = boss == null ? 0 : boss.RemainHp;
            data["downTime"] = boss == null ? 0 : boss.End - Now;
            data["summon_num"] = SummonCost;
            data["call_limit"] = FreeSummonsPerDay;
            data["get_call_time"] = (long)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
            data["has_reward"] = Rewards(request, player).Any(r => (string)r["type"] == "reward") ? 1 : 0;
            data["reward_tips"] = new JsonObject { ["minDamage"] = 1, ["mDamage"] = Hp, ["reward"] = new JsonArray(new JsonObject { ["money"] = new JsonArray(MoneyPerDamage, MoneyPerDamage * Hp) }) };
            // The client's own damage ranges (DungeonSceneManager)
            data["attack_info"] = new JsonObject { ["min"] = 50, ["max"] = 80, ["min_perfect"] = 95, ["perfect"] = 100 };
            return Data(data);
        }

        // A new boss, for a free summon or the summon items it costs
        [Cgi("dungeon/create")]
        public static JsonObject Create(Request request, Player player)
        {
            long items;
            player.Props.TryGetValue("summon", out items);
            if (player.Boss != null) return Reply.Refused(-2);
            if (player.FreeSummons > 0) player.FreeSummons--;
            else if (items >= SummonCost) player.Props["summon"] = items - SummonCost;
            else return Reply.Refused(-3);
            Boss boss = Summon(player);
            JsonObject data = Summons(player);
            data["dungeon_id"] = boss.Id;
            data["hp"] = Hp;
            data["remain_hp"] = boss.RemainHp;
            data["remain_time"] = Duration;
            return Data(data);
        }

        // A new boss of the player's, running for the duration
        public static Boss Summon(Player player)
        {
            Boss boss = new Boss { Id = player.Uid + "_" + (player.Bosses.Count + 1), Owner = player, End = Now + Duration };
            player.Bosses.Insert(0, boss);
            return boss;
        }

        // A boss's fight as the player joins it: -4 when it is over
        [Cgi("dungeon/join")]
        public static JsonObject Join(Request request, Player player)
        {
            Boss boss = Find(request, request["dungeon_id"]);
            if (boss == null || !boss.Running) return Reply.Refused(-4);
            return Data(Fight(boss, player));
        }

        // A shot: its damage is in the attack data, as the client encodes it
        [Cgi("dungeon/attack")]
        public static JsonObject Attack(Request request, Player player)
        {
            Boss boss = Find(request, request["dungeon_id"]);
            if (boss == null || !boss.Running) return Reply.Refused(-4);
            if (Shells(player) <= 0) return Reply.Refused(-5);
            int damage = Math.Min(HurtOf(request["data"]), boss.RemainHp);
            player.Props["dungeongun"] = Shells(player) - 1;
            int before;
            boss.Damage.TryGetValue(player, out before);
            boss.Damage[player] = before + damage;
            boss.RemainHp -= damage;
            JsonObject data = Fight(boss, player);
            data["siteuid"] = boss.Owner.Uid.ToString();
            if (boss.Defeated)
                data["dungeon_info"] = new JsonObject { ["damage"] = boss.Damage[player], ["rank"] = Rank(boss, player), ["status"] = 1, ["reward"] = boss.Reward(player) };
            return Data(data);
        }

        // The friends' bosses: status 0 while running, -1 defeated, -2 gone before that
        [Cgi("dungeon/friends")]
        public static JsonObject Friends(Request request, Player player)
        {
            JsonArray bosses = new JsonArray();
            foreach (Player friend in FriendsOf(request, player))
            {
                if (friend.Bosses.Count == 0) continue;
                Boss boss = friend.Bosses[0];
                bosses.Add(new JsonObject
                {
                    ["dungeon_id"] = boss.Id, ["uid"] = friend.Uid, ["remain_time"] = Math.Max(0, boss.End - Now), ["hp"] = Hp, ["remain_hp"] = boss.RemainHp,
                    ["invite"] = boss.Invited.Contains(player) ? 1 : 0, ["status"] = boss.Running ? 0 : boss.Defeated ? -1 : -2, ["player_list"] = boss.Ranking()
                });
            }
            return Data(bosses);
        }

        // The rewards of the defeated bosses the player hurt
        [Cgi("dungeon/rewards")]
        public static JsonObject RewardList(Request request, Player player)
        {
            return Data(Rewards(request, player));
        }

        [Cgi("dungeon/reward")]
        public static JsonObject Reward(Request request, Player player)
        {
            Boss boss = Find(request, request["dungeon_id"]);
            if (boss == null || !boss.Defeated || !boss.Damage.ContainsKey(player) || boss.Claimed.Contains(player)) return Reply.Refused(-6);
            boss.Claimed.Add(player);
            player.Money += boss.Money(player);
            return Data(boss.Reward(player));
        }

        // The friends the player may invite to the running boss: "meet" when the friend has opened the dungeon
        [Cgi("dungeon/inviteList")]
        public static JsonObject InviteList(Request request, Player player)
        {
            JsonArray friends = new JsonArray();
            foreach (Player friend in FriendsOf(request, player))
                friends.Add(new JsonObject { ["uid"] = friend.Uid, ["meet"] = friend.OpenFunctions.Contains("dungeon") ? 1 : 0 });
            return Data(friends);
        }

        // The friends listed (uids joined by ',') are invited to the player's running boss
        [Cgi("dungeon/invite")]
        public static JsonObject Invite(Request request, Player player)
        {
            Boss boss = player.Boss;
            if (boss == null) return Reply.Refused(-4);
            foreach (string uid in request["list"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Player friend = request.Players.Find(int.Parse(uid));
                if (friend != null) boss.Invited.Add(friend);
            }
            return Reply.Ok();
        }

        [Cgi("dungeon/detail")]
        public static JsonObject Detail(Request request, Player player)
        {
            Boss boss = Find(request, request["dungeon_id"]);
            if (boss == null) return Reply.Refused(-4);
            return Data(boss.Ranking());
        }

        private static JsonObject Data(JsonNode data)
        {
            JsonObject reply = Reply.Ok();
            reply["data"] = data;
            return reply;
        }

        private static long Shells(Player player)
        {
            long shells;
            player.Props.TryGetValue("dungeongun", out shells);
            return shells;
        }

        // The summons and shells the player holds
        private static JsonObject Summons(Player player)
        {
            long items;
            player.Props.TryGetValue("summon", out items);
            return new JsonObject
            {
                ["dunGuide"] = 0, ["props_summon"] = items, ["call_num"] = player.FreeSummons, ["attack_num"] = ShellsPerDay, ["remain_attack"] = Shells(player)
            };
        }

        private static JsonObject Fight(Boss boss, Player player)
        {
            return new JsonObject
            {
                ["dungeon_id"] = boss.Id, ["hp"] = Hp, ["remain_hp"] = boss.RemainHp, ["remain_time"] = Math.Max(0, boss.End - Now),
                ["attack_num"] = ShellsPerDay, ["remain_attack"] = Shells(player), ["status"] = 0, ["player_list"] = boss.Ranking()
            };
        }

        private static int Rank(Boss boss, Player player)
        {
            return boss.Damage.Values.Count(d => d > boss.Damage[player]) + 1;
        }

        // A boss by its id, "<owner's uid>_<number>"
        private static Boss Find(Request request, string id)
        {
            int cut = id.IndexOf('_'), uid;
            Player owner = cut > 0 && int.TryParse(id.Substring(0, cut), out uid) ? request.Players.Find(uid) : null;
            return owner == null ? null : owner.Bosses.FirstOrDefault(b => b.Id == id);
        }

        // The player's friends: the second player the server keeps, and the player for it
        private static IEnumerable<Player> FriendsOf(Request request, Player player)
        {
            Player second = request.Players.Second;
            if (player != second) yield return second;
        }

        private static JsonArray Rewards(Request request, Player player)
        {
            JsonArray rewards = new JsonArray();
            foreach (Player owner in FriendsOf(request, player).Concat(new[] { player }))
                foreach (Boss boss in owner.Bosses.Where(b => b.Defeated && b.Damage.ContainsKey(player)))
                    rewards.Add(new JsonObject
                    {
                        ["uid"] = owner.Uid.ToString(), ["name"] = owner.Name, ["damage"] = boss.Damage[player], ["fbpic"] = owner.Picture, ["dungeon_id"] = boss.Id,
                        ["result"] = boss.Reward(player), ["type"] = boss.Claimed.Contains(player) ? "rewardDone" : "reward"
                    });
            return rewards;
        }

        // The damage in the attack data: the client writes its level (one digit), the damage (four), the multiple (two) and
        // its time, then swaps each digit for another (DungeonData.Replace); this swaps them back
        private static int HurtOf(string data)
        {
            const string swapped = "3469720158";
            string digits = new string(data.Select(c => (char)('0' + swapped.IndexOf(c))).ToArray());
            int hurt;
            return digits.Length >= 5 && int.TryParse(digits.Substring(1, 4), out hurt) ? hurt : 0;
        }
    }
}
