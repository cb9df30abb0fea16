// Stand-in for the game's server, the unions (family/*): the unions that players lead, their members and positions, as
// UnionInfoData and UnionMemberData read them: the rankings by stars and by contribution (family/starRank, family/ctbRank), a
// union's details (family/info) and its members (family/members). The second player leads a union from the server's start.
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

        public void Join(Player player, int position)
        {
            player.Union = this;
            player.Position = position;
            player.JoinedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Members.Add(player);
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
            JsonObject reply = Reply.Ok();
            reply["list"] = list;
            return reply;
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

        // A refusal for a union that isn't there
        const int NoSuchUnion = -1;

        [Cgi("family/info")]
        public static JsonObject Info(Request request, Player player)
        {
            Union union = Find(request);
            if (union == null) return Reply.Refused(NoSuchUnion);
            JsonObject data = Row(union);
            data["notice"] = union.Notice;
            data["rank"] = All(request.Players).OrderByDescending(u => u.Stars).ToList().IndexOf(union) + 1;
            data["status"] = 0;
            JsonObject reply = Reply.Ok();
            reply["data"] = data;
            return reply;
        }

        [Cgi("family/members")]
        public static JsonObject Members(Request request, Player player)
        {
            Union union = Find(request);
            if (union == null) return Reply.Refused(NoSuchUnion);
            JsonArray members = new JsonArray();
            foreach (Player member in union.Members.OrderBy(m => m.Position))
                members.Add(new JsonObject { ["uid"] = member.Uid, ["name"] = member.Name, ["position"] = member.Position, ["star"] = member.Stars, ["vip"] = 0,
                    ["fbpic"] = member.Picture, ["cur_pic"] = member.Head, ["sex"] = member.Sex, ["today"] = member.ContributionToday,
                    ["week"] = member.ContributionWeek, ["joinTime"] = member.JoinedAt.ToString() });
            JsonObject reply = Reply.Ok();
            reply["data"] = members;
            return reply;
        }
    }
}
