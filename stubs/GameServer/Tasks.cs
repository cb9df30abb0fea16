// Stand-in for the game's server, the tasks: task/list/ (the day's tasks and the main mission, as DailyTaskModule reads
// them), task/reward/ (a done task's reward, or the day's award once every task is claimed) and task/mainReward (the main
// mission's reward and the next mission). A task counts what the server keeps of the player: today's sign-in reward and
// lottery draws; a main mission counts the money gained since it began.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // The tasks claimed on the day they were, and whether that day's award was
        public readonly HashSet<string> TasksClaimed = new HashSet<string>();
        public DateTime TasksDay;
        public bool DayAwardClaimed;
        // The main mission's number, and the money the player held when it began (-1: not begun)
        public int MainMission = 1;
        public long MainMissionMoney = -1;

        // Today's claims, the last day's dropped
        public HashSet<string> TasksClaimedToday
        {
            get
            {
                if (TasksDay != DateTime.Today)
                {
                    TasksClaimed.Clear();
                    DayAwardClaimed = false;
                    TasksDay = DateTime.Today;
                }
                return TasksClaimed;
            }
        }
    }

    public static class Tasks
    {
        // A main mission asks for this much money gained, times its number (the client's JumpType 9 is the wheel)
        private const long MissionMoney = 5000;
        private const int GoToWheel = 9, NotDoneYet = -25001;

        // Each task: its id, the count it asks for and its reward; its count is what the server keeps of the player
        private static readonly string[] Ids = { "daiyBouns", "act_oltime" };
        private static readonly int[] Targets = { 1, 1 };
        private static readonly string[] Rewards = { "money:2000", "diamond:5" };
        private const string DayAward = "tili:10";

        private static int Count(Player player, int task)
        {
            return task == 0 ? (player.SignedToday ? 1 : 0) : player.DrawsToday;
        }

        public static bool AnyToClaim(Player player)
        {
            return Enumerable.Range(0, Ids.Length).Any(i => Count(player, i) >= Targets[i] && !player.TasksClaimedToday.Contains(Ids[i]));
        }

        [Cgi("task/list/")]
        public static JsonObject List(Request request, Player player)
        {
            JsonArray tasks = new JsonArray();
            for (int i = 0; i < Ids.Length; i++)
                tasks.Add(new JsonObject { ["id"] = Ids[i], ["target"] = Targets[i], ["real"] = Math.Min(Count(player, i), Targets[i]),
                    ["isReward"] = player.TasksClaimedToday.Contains(Ids[i]) ? 1 : 0, ["reward"] = Activities.Reward(Rewards[i]) });
            JsonObject reply = Finish(player, Reply.Ok());
            reply["data"] = tasks;
            reply["mainTask"] = Mission(player);
            return reply;
        }

        // A task once done, once a day; the day's award ("all") once every task is claimed
        [Cgi("task/reward/")]
        public static JsonObject Claim(Request request, Player player)
        {
            string id = request["id"];
            int task = Array.IndexOf(Ids, id);
            if (id == "all")
            {
                if (player.TasksClaimedToday.Count < Ids.Length || player.DayAwardClaimed) return Reply.Refused(-1);
                player.DayAwardClaimed = true;
                return Finish(player, Data(player, DayAward));
            }
            if (task < 0 || Count(player, task) < Targets[task] || !player.TasksClaimedToday.Add(id)) return Reply.Refused(-1);
            return Finish(player, Data(player, Rewards[task]));
        }

        // The main mission once its money is gained: its reward, and the next mission; else its count as the server has it
        [Cgi("task/mainReward")]
        public static JsonObject ClaimMission(Request request, Player player)
        {
            JsonObject mission = Mission(player);
            if (request["id"] != (string)mission["id"]) return Reply.Refused(-1);
            if ((long)mission["real"] < (long)mission["target"])
            {
                JsonObject refused = Reply.Refused(NotDoneYet);
                refused["task"] = mission;
                return refused;
            }
            JsonObject reward = (JsonObject)mission["reward"].DeepClone();
            player.Grant(reward, new JsonObject());
            player.MainMission++;
            player.MainMissionMoney = player.Money;
            JsonObject reply = Reply.Ok();
            reply["task"] = Mission(player);
            reply["data"] = new JsonObject { ["reward"] = reward };
            return reply;
        }

        private static JsonObject Mission(Player player)
        {
            if (player.MainMissionMoney < 0) player.MainMissionMoney = player.Money;
            return new JsonObject { ["id"] = player.MainMission.ToString(), ["type"] = "getMoney", ["condition"] = string.Empty, ["go"] = GoToWheel,
                ["real"] = Math.Max(0, player.Money - player.MainMissionMoney), ["target"] = MissionMoney * player.MainMission,
                ["reward"] = new JsonObject { ["diamond"] = 10L * player.MainMission } };
        }

        // "finish" 1 once every task is claimed, "fReward" 2 once the day's award is
        private static JsonObject Finish(Player player, JsonObject reply)
        {
            reply["finish"] = player.TasksClaimedToday.Count == Ids.Length ? 1 : 0;
            reply["fReward"] = player.DayAwardClaimed ? 2 : 0;
            return reply;
        }

        // A reply whose "data" holds the player's totals after the reward
        private static JsonObject Data(Player player, string reward)
        {
            JsonObject reply = Reply.Ok();
            reply["data"] = player.Grant(Activities.Reward(reward), new JsonObject());
            return reply;
        }
    }
}
