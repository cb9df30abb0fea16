// Stand-in for the game's server, the activities: action/get/ (the activities open to the player as ActivityModule reads
// them: the daily tasks, the daily sign-in reward, the invites' rewards and the recall in the task centre, the online lottery,
// in the player's first seven days the star boxes, the discount, the login reward and the platform's privilege in the
// activity list, the online box and the first purchase offer among the special entries, the friend to pass in the hidden
// list), action/detail/ (the sign-in's, the lottery's, the invites' and the slingshot's details) and action/reward/ (a sign-in,
// lottery, star box, online box, invite or slingshot reward). Each reward is added to what the player holds. The stand-in runs
// the puzzle (Puzzle.cs) and the slingshot (Slingshot.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        public readonly DateTime Joined = DateTime.Now;
        // The sign-in run: its days signed in a row and the last day signed
        public int SignDays;
        public DateTime SignedOn;
        // The lottery's draws on the day drawn last
        public int Draws;
        public DateTime DrawnOn;
        // The star boxes claimed, by the stars they ask for
        public readonly HashSet<int> StarBoxesClaimed = new HashSet<int>();
        // The online boxes opened on the day opened last, and when the next opens; the invites' steps claimed
        public int Boxes;
        public DateTime BoxedOn, NextBox;
        public readonly HashSet<int> InviteStepsClaimed = new HashSet<int>();

        public int BoxesToday
        {
            get { return BoxedOn == DateTime.Today ? Boxes : 0; }
        }

        public bool SignedToday
        {
            get { return SignedOn == DateTime.Today; }
        }

        public int DrawsToday
        {
            get { return DrawnOn == DateTime.Today ? Draws : 0; }
        }

        // Today's day of the sign-in run: the day after the last one signed, or the first where the run broke or ended
        public int SignDay
        {
            get { return SignedToday ? SignDays - 1 : SignedOn == DateTime.Today.AddDays(-1) && SignDays < Activities.SignRewards.Length ? SignDays : 0; }
        }

        // Adds a reward ({"money": 500, ...}) to what the player holds; the reply's fields are the new totals, as the client's
        // total-value rewards read them
        public JsonObject Grant(JsonObject reward, JsonObject reply)
        {
            foreach (KeyValuePair<string, JsonNode> item in reward)
            {
                long amount = long.Parse(item.Value.ToJsonString());
                switch (item.Key)
                {
                    case "money":
                        reply[item.Key] = Money += amount;
                        break;
                    case "diamond":
                        reply[item.Key] = Diamond += (int)amount;
                        break;
                    case "tili":
                        reply[item.Key] = Energy += (int)amount;
                        break;
                    default:
                        long held;
                        Props.TryGetValue(item.Key, out held);
                        reply[item.Key] = Props[item.Key] = held + amount;
                        break;
                }
            }
            return reply;
        }
    }

    public static class Activities
    {
        // The client's ActivityType: where the activity centre shows an activity
        private const int ExtList = 2, ActList = 3, TaskList = 5;
        private const int DrawsPerDay = 3, SevenDays = 7;
        // The online boxes a day, the minutes from one to the next (the first opens at once), each box's reward
        public const int BoxesPerDay = 3, BoxMinutes = 10;
        private const string BoxReward = "money:1000";
        // The invites' steps: the reward for the first, second and third friend who joined by the player's invite
        private static readonly string[] InviteRewards = { "money:3000", "tili:20", "money:10000" };

        public static readonly string[] SignRewards = { "money:1000", "tili:10", "money:3000", "diamond:5", "money:5000", "tili:20", "diamond:20" };
        private static readonly string[] LotterySlots = { "money:1000", "tili:5", "money:2000", "diamond:2", "money:3000", "tili:10", "money:5000", "diamond:5" };
        // The star boxes by the stars they ask for: the first opens from the start
        private static readonly int[] BoxStars = { 0, 10, 25 };
        private static readonly string[] BoxRewards = { "money:2000", "diamond:10", "tili:30" };

        [Cgi("action/get/")]
        public static JsonObject Get(Request request, Player player)
        {
            JsonArray lists = new JsonArray
            {
                Entry("dailyTask", TaskList, 1, Tasks.AnyToClaim(player)),
                Entry("CumuReward", TaskList, 2, !player.SignedToday),
                Entry("olTime", ActList, 1, player.DrawsToday < DrawsPerDay),
                Puzzle.Activity(),
                Entry("discount", ActList, 9, false),
                Entry("loginReward", ActList, 10, false),
                Entry("privilege", ActList, 11, false),
                Box(player),
                // The client shows the offer from the second island on (FirstPayModel)
                Entry("firstPay", ExtList, 2, false),
                Entry("invite", TaskList, 3, player.Invitees.Take(InviteRewards.Length).Where((uid, step) => !player.InviteStepsClaimed.Contains(step + 1)).Any()),
                Entry("callBack", TaskList, 4, !player.RecallRewarded)
            };
            JsonObject beyond = Friends.Beyond(request, player);
            if (beyond != null) lists.Add(beyond);
            int daysLeft = SevenDays - (DateTime.Today - player.Joined.Date).Days;
            if (daysLeft > 0)
            {
                // Each box: 0 while the player's stars are short of it, 1 to claim, 2 claimed
                JsonArray boxes = new JsonArray();
                int[] statuses = Array.ConvertAll(BoxStars, star => player.StarBoxesClaimed.Contains(star) ? 2 : player.Stars >= star ? 1 : 0);
                for (int i = 0; i < BoxStars.Length; i++)
                    boxes.Add(new JsonObject { ["star"] = BoxStars[i], ["status"] = statuses[i], ["reward"] = Reward(BoxRewards[i]) });
                JsonObject stars = Entry("starUp", ActList, 2, Array.IndexOf(statuses, 1) >= 0);
                stars["detail"] = boxes;
                stars["remainDay"] = daysLeft;
                stars["remainTime"] = (int)(player.Joined.AddDays(SevenDays) - DateTime.Now).TotalSeconds;
                lists.Add(stars);
            }
            foreach (JsonNode function in Configs.FunctionActivities(player)) lists.Add(function.DeepClone());
            JsonObject reply = Reply.Ok();
            reply["lists"] = lists;
            return reply;
        }

        [Cgi("action/detail/")]
        public static JsonObject Detail(Request request, Player player)
        {
            JsonObject data = new JsonObject();
            switch (request["id"])
            {
                case "CumuReward":
                    JsonArray days = new JsonArray();
                    foreach (string reward in SignRewards)
                    {
                        string[] words = reward.Split(':');
                        days.Add(new JsonObject { [words[0]] = new JsonObject { ["num"] = long.Parse(words[1]), ["img"] = Icon(words[0]) } });
                    }
                    data["count"] = player.SignDay;
                    data["isReward"] = player.SignedToday ? 1 : 0;
                    data["rewardList"] = days;
                    break;
                case "olTime":
                    JsonObject slots = new JsonObject(), pictures = new JsonObject();
                    for (int i = 0; i < LotterySlots.Length; i++)
                    {
                        slots[(i + 1).ToString()] = LotterySlots[i].Replace(':', ',');
                        pictures[(i + 1).ToString()] = Icon(LotterySlots[i].Split(':')[0]);
                    }
                    int left = DrawsPerDay - player.DrawsToday;
                    data["rewardArr"] = slots;
                    data["pic"] = pictures;
                    data["worth"] = LotterySlots.Length;
                    data["userData"] = new JsonObject { ["leftCount"] = left, ["needTili"] = 0, ["todayEnd"] = left > 0 ? 0 : 1, ["maxPlayCount"] = DrawsPerDay };
                    break;
                case "slingshot":
                    data = Slingshot.Detail(request, player);
                    break;
                case "invite":
                    // A step a row (InviteModel): its reward, the friend who filled it, 2 once claimed
                    JsonArray steps = new JsonArray();
                    for (int i = 0; i < InviteRewards.Length; i++)
                    {
                        JsonObject info = new JsonObject { ["status"] = player.InviteStepsClaimed.Contains(i + 1) ? 2 : 0 };
                        if (i < player.Invitees.Count) info["uid"] = player.Invitees[i].ToString();
                        steps.Add(new JsonObject { ["reward"] = Reward(InviteRewards[i]), ["info"] = info });
                    }
                    JsonObject invites = Reply.Ok();
                    invites["data"] = steps;
                    return invites;
                default:
                    return Reply.Refused(-1);
            }
            JsonObject reply = Reply.Ok();
            reply["data"] = data;
            return reply;
        }

        // A sign-in once a day; a lottery draw while draws are left, the slots taken in turn; a star box the player's stars
        // reach, once
        [Cgi("action/reward/")]
        public static JsonObject Claim(Request request, Player player)
        {
            switch (request["id"])
            {
                case "CumuReward":
                    if (player.SignedToday) return Reply.Refused(-1);
                    int day = player.SignDay;
                    player.SignDays = day + 1;
                    player.SignedOn = DateTime.Today;
                    return player.Grant(Reward(SignRewards[day]), Reply.Ok());
                case "olTime":
                    if (player.DrawsToday >= DrawsPerDay) return Reply.Refused(-1);
                    player.Draws = player.DrawsToday + 1;
                    player.DrawnOn = DateTime.Today;
                    JsonObject drawn = Reply.Ok();
                    drawn["rewardIndex"] = player.Draws;
                    drawn["todayEnd"] = player.Draws >= DrawsPerDay ? 1 : 0;
                    return player.Grant(Reward(LotterySlots[player.Draws - 1]), drawn);
                case "starUp":
                    int box = Array.IndexOf(BoxStars, request.Int("star", -1));
                    if (box < 0 || player.Stars < BoxStars[box] || !player.StarBoxesClaimed.Add(BoxStars[box])) return Reply.Refused(-1);
                    return player.Grant(Reward(BoxRewards[box]), Reply.Ok());
                case "slingshot":
                    return Slingshot.Reward(request, player);
                case "box":
                    if (request.Int("step", -1) != player.BoxesToday || player.BoxesToday >= BoxesPerDay || DateTime.Now < player.NextBox) return Reply.Refused(-1);
                    player.Boxes = player.BoxesToday + 1;
                    player.BoxedOn = DateTime.Today;
                    player.NextBox = DateTime.Now.AddMinutes(BoxMinutes);
                    JsonObject opened = Box(player);
                    opened["ret"] = 0;
                    opened["reward"] = Reward(BoxReward);
                    return player.Grant(Reward(BoxReward), opened);
                case "invite":
                    int step = request.Int("step");
                    if (step < 1 || step > player.Invitees.Count || step > InviteRewards.Length || !player.InviteStepsClaimed.Add(step)) return Reply.Refused(-1);
                    return player.Grant(Reward(InviteRewards[step - 1]), Reply.Ok());
                default:
                    return Reply.Refused(-1);
            }
        }

        // An activity as the client's ActivityData reads it; redStatus lights its red point
        private static JsonObject Entry(string id, int position, int order, bool notice)
        {
            return new JsonObject { ["id"] = id, ["position"] = position, ["order"] = order, ["redStatus"] = notice ? 1 : 0 };
        }

        // The online box as OnlineBoxData reads it: the boxes opened today ("step") of the day's, the seconds to the next
        private static JsonObject Box(Player player)
        {
            JsonObject box = Entry("box", ExtList, 1, player.BoxesToday < BoxesPerDay && DateTime.Now >= player.NextBox);
            box["step"] = player.BoxesToday;
            box["maxStep"] = BoxesPerDay;
            int left = (int)Math.Max(0, Math.Ceiling((player.NextBox - DateTime.Now).TotalSeconds));
            box["boxDownTime"] = left;
            box["remainTime"] = left;
            box["done"] = player.BoxesToday >= BoxesPerDay ? 1 : 0;
            return box;
        }

        // A reward's icon code as the client's ShopIconWrapper reads it: 1xx energy, 3xx diamonds, a small number money
        private static string Icon(string kind)
        {
            return kind == "tili" ? "101" : kind == "diamond" ? "301" : "1";
        }

        // "kind:amount" as a reward object
        public static JsonObject Reward(string reward)
        {
            string[] words = reward.Split(':');
            return new JsonObject { [words[0]] = long.Parse(words[1]) };
        }
    }
}
