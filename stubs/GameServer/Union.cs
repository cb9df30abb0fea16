// Stand-in for the game's server, the unions (family/*): the unions that players lead, their members and positions, as
// UnionInfoData and UnionMemberData read them: the list to join and its search by name (family/familyList), an application
// (family/begJoin: a union that takes anyone takes the player at once, one that needs approval keeps the application for
// its leaders: family/begJoinList, family/agreeJoin, family/ignoreJoin), a new union for its diamonds (family/create), the
// rankings by stars and by contribution (family/starRank, family/ctbRank), a union's details (family/info) and members
// (family/members), its settings (family/modify, family/getConfig), positions (family/appoint, family/kicking), the quit
// (family/quit), and the union panel's asks of the dinner (family/yestodayDinner, family/pastRank), which the server, keeping
// no day before its start, answers with none. The second player leads a union, which takes anyone, from the server's start.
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
        // the union takes no one, the union full, too few stars, the chief's quit while others stay, an application lost; and
        // too few diamonds
        const int NoSuchUnion = -21000, NoName = -21002, NameTaken = -21011, InAUnion = -21010, NoRight = -21008, Forbidden = -21014,
            Full = -21013, TooFewStars = -21015, ChiefStays = -21030, ApplicationLost = -21036, TooFewDiamonds = -1;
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

        // Yesterday's dinner of the player's union: its level reached ("dnLevel") and the rewards taken ("level")
        [Cgi("family/yestodayDinner")]
        public static JsonObject YesterdaysDinner(Request request, Player player)
        {
            return None("dnLevel", "level");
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

        // A reply of counts of a day or week before the server's start: each 0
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
