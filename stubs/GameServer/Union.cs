// Stand-in for the game's server, the unions (family/*): the unions that players lead, their members and positions, as
// UnionInfoData and UnionMemberData read them: the list to join and its search by name (family/familyList), an application
// (family/begJoin: a union that takes anyone takes the player at once, one that needs approval keeps the application for
// its leaders: family/begJoinList, family/agreeJoin, family/ignoreJoin), a new union for its diamonds (family/create), the
// rankings by stars and by contribution (family/starRank, family/ctbRank), a union's details (family/info) and members
// (family/members), its settings (family/modify, family/getConfig), positions (family/appoint, family/kicking), the quit
// (family/quit), the union panel's asks of yesterday's dinner (family/yestodayDinner) and of last week's places
// (family/pastRank, which the server, keeping no week before its start, answers with none), and the union's tasks: the day's
// tasks anew for diamonds (family/refresh), a meal's reward of the union's dinner, today's or yesterday's (family/dinnerReward),
// and the prop picked with yesterday's (family/reward). The second player leads a union, which takes anyone, from the server's
// start.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // The union the player is in (null for none), its position there (the client's UnionMemberType: 1 chief, 2 deputy,
        // 3 elder, 4 member), when it joined, and what it gave the union today and this week
        public Union Union;
        public int Position, ContributionToday, ContributionWeek;
        public long JoinedAt;
        // The union's tasks: where the day's tasks begin in the tasks' turn, the day they count for and those done that day
        // (each gave the union's dinner a meal); the dinner's meals whose reward the player took, by day, and the props to pick
        // one of with yesterday's meal taken last (null: none)
        public int UnionTaskTurn;
        public DateTime UnionTasksDay;
        public readonly HashSet<int> UnionTasksDone = new HashSet<int>();
        public readonly Dictionary<DateTime, int> MealsTaken = new Dictionary<DateTime, int>();
        public JsonObject MealPick;
        // The members the player sent out of its union
        public int Kicks;
    }

    public sealed class Union
    {
        public const int Chief = 1, MaxMembers = 30;

        public int Id, Icon = 1, JoinStar, JoinOption = 2;
        public string Name, Notice = string.Empty;
        public readonly List<Player> Members = new List<Player>();

        public int Stars
        {
            get { return Members.Sum(m => m.Stars); }
        }

        public int Contribution
        {
            get { return Members.Sum(m => m.ContributionWeek); }
        }

        // The players who asked to join, and those whose ask was answered, with the answer (UnionApplyType: 2 let in, 3 not)
        public readonly List<Player> Applicants = new List<Player>();
        public readonly Dictionary<Player, int> Answered = new Dictionary<Player, int>();
        // The dinner's meals reached each day: one for each task its members did that day, up to three
        public readonly Dictionary<DateTime, int> Meals = new Dictionary<DateTime, int>();

        public void Join(Player player, int position)
        {
            player.Union = this;
            player.Position = position;
            player.JoinedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Members.Add(player);
            Applicants.Remove(player);
        }

        public void Leave(Player player)
        {
            player.Union = null;
            Members.Remove(player);
        }
    }

    public static class Unions
    {
        // The unions, the second player's first (founded at the first ask)
        public static List<Union> All(Accounts players)
        {
            if (players.Second.Union == null) new Union { Id = 1, Name = players.Second.Name + "'s union" }.Join(players.Second, Union.Chief);
            return players.All.Select(p => p.Union).Where(u => u != null).Distinct().OrderBy(u => u.Id).ToList();
        }

        public static Union Of(Accounts players, Player player)
        {
            All(players);
            return player.Union;
        }

        [Cgi("family/starRank")]
        public static JsonObject StarRank(Request request, Player player)
        {
            return Ranking(All(request.Players).OrderByDescending(u => u.Stars));
        }

        [Cgi("family/ctbRank")]
        public static JsonObject ContributionRank(Request request, Player player)
        {
            return Ranking(All(request.Players).OrderByDescending(u => u.Contribution));
        }

        // "list": each union's row in the order of its ranking
        static JsonObject Ranking(IEnumerable<Union> order)
        {
            JsonArray list = new JsonArray();
            int rank = 0;
            foreach (Union union in order)
            {
                JsonObject row = Row(union);
                row["rank"] = ++rank;
                list.Add(row);
            }
            return Ok("list", list);
        }

        static JsonObject Row(Union union)
        {
            return new JsonObject { ["familyId"] = union.Id, ["name"] = union.Name, ["icon"] = union.Icon, ["joinStar"] = union.JoinStar, ["joinOp"] = union.JoinOption,
                ["memNum"] = union.Members.Count, ["number"] = Union.MaxMembers, ["star"] = union.Stars, ["totalStar"] = union.Stars, ["ctb"] = union.Contribution };
        }

        static Union Find(Request request)
        {
            return All(request.Players).FirstOrDefault(u => u.Id == request.Int("familyId"));
        }

        // The client's refusals (UnionRequestError): no such union, no name, a name taken, already in a union, no right to do it,
        // the union takes no one, the union full, too few stars, the chief's quit while others stay, an application lost, no
        // part in the dinner, no reward to take; and too few diamonds
        const int NoSuchUnion = -21000, NoName = -21002, NameTaken = -21011, InAUnion = -21010, NoRight = -21008, Forbidden = -21014,
            Full = -21013, TooFewStars = -21015, ChiefStays = -21030, ApplicationLost = -21036, NoPart = -21033, NoReward = -21034,
            TooFewDiamonds = -1;
        // UnionApproveType: anyone, no one
        const int AnyOne = 2, NotAllow = 3;
        const int Member = 4, PageSize = 20, CreateCost = 300;

        // The union the request names, if the player is in it
        static Union Own(Request request, Player player)
        {
            Union union = Find(request);
            return union != null && union == player.Union ? union : null;
        }

        // "list": the unions to join, a page at a time, those whose name holds "familyName" if it's given
        [Cgi("family/familyList")]
        public static JsonObject List(Request request, Player player)
        {
            JsonArray list = new JsonArray();
            foreach (Union union in All(request.Players).Where(u => u.Name.Contains(request["familyName"])).Skip((request.Int("page", 1) - 1) * PageSize).Take(PageSize))
                list.Add(new JsonObject { ["familyId"] = union.Id, ["familyName"] = union.Name, ["icon"] = union.Icon, ["star"] = union.JoinStar,
                    ["joinOp"] = union.JoinOption, ["totalStar"] = union.Stars, ["nowNumber"] = union.Members.Count, ["number"] = Union.MaxMembers,
                    ["apply"] = union.Applicants.Contains(player) ? 1 : 0 });
            return Ok("list", list);
        }

        // "msg": the union and "status", 1 joined, 0 waiting for its leaders
        [Cgi("family/begJoin")]
        public static JsonObject Apply(Request request, Player player)
        {
            Union union = Find(request);
            if (union == null) return Reply.Refused(NoSuchUnion);
            if (player.Union != null) return Reply.Refused(InAUnion);
            if (union.JoinOption == NotAllow) return Reply.Refused(Forbidden);
            if (union.Members.Count >= Union.MaxMembers) return Reply.Refused(Full);
            if (player.Stars < union.JoinStar) return Reply.Refused(TooFewStars);
            if (union.JoinOption == AnyOne) union.Join(player, Member);
            else if (!union.Applicants.Contains(player)) union.Applicants.Add(player);
            return Ok("msg", new JsonObject { ["familyId"] = union.Id, ["status"] = player.Union == union ? 1 : 0 });
        }

        // A union of the player's, its chief, for the diamonds it costs: "data" its id and the diamonds left
        [Cgi("family/create")]
        public static JsonObject Create(Request request, Player player)
        {
            List<Union> all = All(request.Players);
            if (request["name"].Length == 0) return Reply.Refused(NoName);
            if (all.Any(u => u.Name == request["name"])) return Reply.Refused(NameTaken);
            if (player.Union != null) return Reply.Refused(InAUnion);
            if (player.Diamond < CreateCost) return Reply.Refused(TooFewDiamonds);
            player.Diamond -= CreateCost;
            Union union = new Union { Id = all.Max(u => u.Id) + 1, Name = request["name"] };
            Set(union, request);
            union.Join(player, Union.Chief);
            return Ok("data", new JsonObject { ["familyId"] = union.Id, ["diamond"] = player.Diamond });
        }

        static void Set(Union union, Request request)
        {
            union.Icon = request.Int("icon", union.Icon);
            union.JoinOption = request.Int("joinOption", union.JoinOption);
            union.JoinStar = request.Int("star", union.JoinStar);
            union.Notice = request["notice"];
        }

        // The union's settings: the flag, who may join, the stars to join, the notice (the name stays)
        [Cgi("family/modify")]
        public static JsonObject Modify(Request request, Player player)
        {
            Union union = Own(request, player);
            if (union == null) return Reply.Refused(NoRight);
            Set(union, request);
            return Reply.Ok();
        }

        // "data": what a new union costs and holds, as the server sets it
        [Cgi("family/getConfig")]
        public static JsonObject Config(Request request, Player player)
        {
            return Ok("data", new JsonObject { ["createCost"] = CreateCost, ["maxMembers"] = Union.MaxMembers, ["deputiseLimit"] = 2, ["defaultJoin"] = AnyOne,
                ["defaultNeedStar"] = 0 });
        }

        static JsonObject MemberRow(Player member)
        {
            return new JsonObject { ["uid"] = member.Uid, ["name"] = member.Name, ["position"] = member.Position, ["star"] = member.Stars, ["vip"] = 0,
                ["fbpic"] = member.Picture, ["cur_pic"] = member.Head, ["sex"] = member.Sex, ["today"] = member.ContributionToday,
                ["week"] = member.ContributionWeek, ["joinTime"] = member.JoinedAt.ToString() };
        }

        // "data": the asks to join the player's union ("list") and those answered ("history")
        [Cgi("family/begJoinList")]
        public static JsonObject Applications(Request request, Player player)
        {
            Union union = Own(request, player);
            if (union == null) return Reply.Refused(NoRight);
            return Ok("data", new JsonObject { ["list"] = new JsonArray(union.Applicants.Select(a => (JsonNode)MemberRow(a)).ToArray()),
                ["history"] = new JsonArray(union.Answered.Select(a => { JsonObject row = MemberRow(a.Key); row["type"] = a.Value; return (JsonNode)row; }).ToArray()) });
        }

        // The applicant "uidList" (one uid) is let in (a member: "data" "allowed"), or turned away; one who joined another union
        // meanwhile is no applicant (the client's "application lost")
        [Cgi("family/agreeJoin")]
        public static JsonObject Agree(Request request, Player player)
        {
            return Answer(request, player, true);
        }

        [Cgi("family/ignoreJoin")]
        public static JsonObject Ignore(Request request, Player player)
        {
            return Answer(request, player, false);
        }

        static JsonObject Answer(Request request, Player player, bool agree)
        {
            Union union = Own(request, player);
            if (union == null) return Reply.Refused(NoRight);
            Player applicant = union.Applicants.FirstOrDefault(a => a.Uid == request.Int("uidList") && a.Union == null);
            if (applicant == null) return Reply.Refused(ApplicationLost);
            union.Applicants.Remove(applicant);
            union.Answered[applicant] = agree ? 2 : 3;
            if (agree) union.Join(applicant, Member);
            return Ok("data", new JsonObject { ["allowed"] = new JsonArray(agree ? new JsonNode[] { applicant.Uid } : new JsonNode[0]) });
        }

        // Another member "fuid" of the player's union given the "position"; the chief's (1) hands the union over, and the player
        // becomes a deputy. "data": the member's new "position"
        [Cgi("family/appoint")]
        public static JsonObject Appoint(Request request, Player player)
        {
            Player member = Other(player, request.Int("fuid"));
            if (member == null) return Reply.Refused(NoRight);
            if (request.Int("position") == Union.Chief) player.Position = 2;
            member.Position = request.Int("position");
            return Ok("data", new JsonObject { ["position"] = member.Position });
        }

        // Another member "fuid" sent out of the player's union. "data": his "fuid" and the player's members sent out so far
        // ("kickCount")
        [Cgi("family/kicking")]
        public static JsonObject Kick(Request request, Player player)
        {
            Player member = Own(request, player) == null ? null : Other(player, request.Int("fuid"));
            if (member == null) return Reply.Refused(NoRight);
            player.Union.Leave(member);
            return Ok("data", new JsonObject { ["fuid"] = member.Uid, ["kickCount"] = ++player.Kicks });
        }

        static Player Other(Player player, int uid)
        {
            return player.Union == null || uid == player.Uid ? null : player.Union.Members.FirstOrDefault(m => m.Uid == uid);
        }

        // The player leaves; a chief only as the last member, and the union ends with it
        [Cgi("family/quit")]
        public static JsonObject Quit(Request request, Player player)
        {
            Union union = Own(request, player);
            if (union == null) return Reply.Refused(NoSuchUnion);
            if (player.Position == Union.Chief && union.Members.Count > 1) return Reply.Refused(ChiefStays);
            union.Leave(player);
            return Reply.Ok();
        }

        // Yesterday's dinner of the player's union: its meals reached ("dnLevel"), those whose reward the player took ("level")
        // and each meal's reward ("rewards", by the meal's number: what it pays, then the props to pick from)
        [Cgi("family/yestodayDinner")]
        public static JsonObject YesterdaysDinner(Request request, Player player)
        {
            JsonObject reply = Dinner(player, DateTime.Today.AddDays(-1));
            JsonObject rewards = new JsonObject();
            for (int i = 0; i < MealsADay; i++)
                rewards[(i + 1).ToString()] = new JsonArray(Activities.Reward(MealRewards[i]).Select(r => (JsonNode)r.Key).Concat(PickKinds.Select(k => (JsonNode)k)).ToArray());
            reply["rewards"] = rewards;
            return reply;
        }

        // The union's tasks, each asking for one of what the server counts of the player today (a sign-in, a lottery draw, a
        // friend's slingshot box), and where its button goes (the client's JumpType: the task centre, the lottery, the
        // slingshot); the day's two come in turn. A meal's reward, and the props to pick one of with yesterday's.
        static readonly string[] TaskNames = { "sign", "lottery", "slingshot" };
        static readonly int[] TaskScenes = { 7, 11, 15 };
        static readonly string[] MealRewards = { "money:5000", "tili:10", "money:10000" }, PickKinds = { "fish", "heart" };
        const int TasksADay = 2, MealsADay = 3, RefreshCost = 60;

        static int TaskCount(Player player, int task)
        {
            if (task == 0) return player.SignedToday ? 1 : 0;
            return task == 1 ? player.DrawsToday : player.ShotFriendsOn == DateTime.Today ? player.ShotFriends.Count : 0;
        }

        // The player's tasks of the day; each one done gives the player's union a meal of the day's dinner, once
        static int[] DayTasks(Player player)
        {
            if (player.UnionTasksDay != DateTime.Today)
            {
                player.UnionTasksDone.Clear();
                player.UnionTasksDay = DateTime.Today;
            }
            int[] tasks = Enumerable.Range(player.UnionTaskTurn, TasksADay).Select(t => t % TaskNames.Length).ToArray();
            foreach (int task in tasks)
                if (player.Union != null && TaskCount(player, task) > 0 && player.UnionTasksDone.Add(task))
                    player.Union.Meals[DateTime.Today] = Math.Min(MealsADay, player.Union.Meals.GetValueOrDefault(DateTime.Today) + 1);
            return tasks;
        }

        static int MealsToday(Union union)
        {
            foreach (Player member in union.Members) DayTasks(member);
            return union.Meals.GetValueOrDefault(DateTime.Today);
        }

        // The day's dinner of the player's union: its meals reached and those whose reward the player took
        static JsonObject Dinner(Player player, DateTime day)
        {
            JsonObject reply = Reply.Ok();
            reply["dnLevel"] = player.Union == null ? 0 : player.Union.Meals.GetValueOrDefault(day);
            reply["level"] = player.MealsTaken.GetValueOrDefault(day);
            return reply;
        }

        // The day's tasks anew, the next in turn, for the refresh's diamonds: "list" the tasks as UnionTaskInfoData reads them (the
        // tasks done before still count)
        [Cgi("family/refresh")]
        public static JsonObject Refresh(Request request, Player player)
        {
            if (player.Union == null) return Reply.Refused(NoSuchUnion);
            if (player.Diamond < RefreshCost) return Reply.Refused(TooFewDiamonds);
            player.Diamond -= RefreshCost;
            DayTasks(player);
            player.UnionTaskTurn += TasksADay;
            return Ok("list", new JsonArray(DayTasks(player).Select(t => (JsonNode)new JsonObject { ["content"] = TaskNames[t], ["type"] = TaskNames[t],
                ["times"] = 1, ["realTimes"] = Math.Min(1, TaskCount(player, t)), ["scenes"] = TaskScenes[t] }).ToArray()));
        }

        // The next meal's reward of the union's dinner not taken, once: today's ("data") for a player who did a task of the day;
        // yesterday's ("yestoday" 1) with the props to pick one of ("must", "props") and the dinner's meals (as yesterday's
        // dinner tells them)
        [Cgi("family/dinnerReward")]
        public static JsonObject DinnerReward(Request request, Player player)
        {
            Union union = Own(request, player);
            if (union == null) return Reply.Refused(NoSuchUnion);
            bool yesterday = request.Int("yestoday") == 1;
            DateTime day = DateTime.Today.AddDays(yesterday ? -1 : 0);
            int reached = yesterday ? union.Meals.GetValueOrDefault(day) : MealsToday(union), taken = player.MealsTaken.GetValueOrDefault(day);
            if (!yesterday && player.UnionTasksDone.Count == 0) return Reply.Refused(NoPart);
            if (taken >= reached) return Reply.Refused(NoReward);
            player.MealsTaken[day] = taken + 1;
            JsonObject reward = Activities.Reward(MealRewards[taken]);
            player.Grant(reward, new JsonObject());
            if (!yesterday) return Ok("data", reward);
            player.MealPick = new JsonObject();
            foreach (string kind in PickKinds) player.MealPick[kind] = 1;
            JsonObject reply = Dinner(player, day);
            reply["must"] = reward;
            reply["props"] = player.MealPick.DeepClone();
            return reply;
        }

        // The prop picked ("props") of those offered with yesterday's meal taken last, once: "data" it, and yesterday's dinner
        [Cgi("family/reward")]
        public static JsonObject Pick(Request request, Player player)
        {
            JsonObject offer = player.MealPick;
            if (offer == null || !offer.ContainsKey(request["props"])) return Reply.Refused(NoReward);
            player.MealPick = null;
            JsonObject picked = new JsonObject { [request["props"]] = (int)offer[request["props"]] };
            player.Grant(picked, new JsonObject());
            JsonObject reply = Dinner(player, DateTime.Today.AddDays(-1));
            reply["data"] = picked;
            return reply;
        }

        // The union's places in last week's rankings ("ctb", "star"; 0 for none)
        [Cgi("family/pastRank")]
        public static JsonObject PastRank(Request request, Player player)
        {
            return None("ctb", "star");
        }

        // A reply of one field
        static JsonObject Ok(string field, JsonNode value)
        {
            JsonObject reply = Reply.Ok();
            reply[field] = value;
            return reply;
        }

        // A reply of counts of a week before the server's start: each 0
        static JsonObject None(params string[] counts)
        {
            JsonObject reply = Reply.Ok();
            foreach (string count in counts) reply[count] = 0;
            return reply;
        }

        [Cgi("family/info")]
        public static JsonObject Info(Request request, Player player)
        {
            Union union = Find(request);
            if (union == null) return Reply.Refused(NoSuchUnion);
            JsonObject data = Row(union);
            data["notice"] = union.Notice;
            data["rank"] = All(request.Players).OrderByDescending(u => u.Stars).ToList().IndexOf(union) + 1;
            data["status"] = 0;
            data["dnLevel"] = MealsToday(union);
            return Ok("data", data);
        }

        [Cgi("family/members")]
        public static JsonObject Members(Request request, Player player)
        {
            Union union = Find(request);
            if (union == null) return Reply.Refused(NoSuchUnion);
            return Ok("data", new JsonArray(union.Members.OrderBy(m => m.Position).Select(m => (JsonNode)MemberRow(m)).ToArray()));
        }
    }
}
