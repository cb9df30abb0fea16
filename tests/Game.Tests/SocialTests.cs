using GameServer;
using LitJson;
using NetworkTestKit;
using UnityEngine;
using Xunit;

// Friends, the union and its positions, and the leaderboards, through the game's own data classes.
public class SocialTests
{
    [Fact]
    public void UnionMemberListGivesMyPositionAndWhatItLetsMeDo()
    {
        EngineLoop.Reset();
        Global.Reset();
        Global.userData.uid = 7;
        UnionData union = UnionManager.Instance.UnionData;
        union.SetMyUnionDataByJson(JsonMapper.ToObject("{\"familyId\":55,\"name\":\"crew\",\"totalStar\":90}"));
        union.SetMemberData(JsonMapper.ToObject("{\"data\":[" +
            "{\"uid\":8,\"name\":\"boss\",\"position\":1,\"star\":99,\"joinTime\":\"1500000000\"}," +
            "{\"uid\":7,\"name\":\"me\",\"position\":2,\"today\":3,\"vip\":1}," +
            "{\"uid\":9,\"name\":\"new\",\"position\":4}]}"));

        Assert.Equal(UnionMemberType.Deputy, union.GetMemberType());
        Assert.Equal(3, union.ContributeDay);
        // The member panel shows post/demote/fire for a member by these answers.
        UnionMemberData boss = union.GetMyUnionData().GetMemberData()[0];
        UnionMemberData recruit = union.GetMyUnionData().GetMemberData()[2];
        Assert.True(union.Post(recruit.GetMemberType()));
        Assert.True(union.Fire(recruit.GetMemberType()));
        Assert.False(union.Fire(boss.GetMemberType()));
        Assert.False(union.Demation(boss.GetMemberType()));
        Assert.True(union.IsCanApprove() && union.IsCanQuitUnion());

        // Star ranking: my union, missing from the server list, is placed by its stars.
        var ranks = union.SetStarUnionRankList(JsonMapper.ToObject("{\"list\":[" +
            "{\"familyId\":1,\"star\":120},{\"familyId\":2,\"star\":60}]}"));
        Assert.Equal(3, ranks.Count);
        Assert.Equal(2, union.GetRank(false));
    }

    [Fact]
    public void EachPositionMayPromoteDemoteAndFireOnlyThoseBelowIt()
    {
        PositionBase chief = PositionProxy.Instance.SetPosition(UnionMemberType.Chief);
        PositionBase deputy = PositionProxy.Instance.SetPosition(UnionMemberType.Deputy);
        PositionBase elder = PositionProxy.Instance.SetPosition(UnionMemberType.Elder);
        PositionBase member = PositionProxy.Instance.SetPosition(UnionMemberType.Member);
        UnionMemberType[] all = { UnionMemberType.Chief, UnionMemberType.Deputy, UnionMemberType.Elder, UnionMemberType.Member };

        // Rows: chief, deputy, elder, member; columns: the other's position in the order of `all`.
        bool[,] post = { { false, false, true, true }, { false, false, false, true }, { false, false, false, false }, { false, false, false, false } };
        bool[,] demote = { { false, true, true, false }, { false, false, true, false }, { false, false, false, false }, { false, false, false, false } };
        bool[,] fire = { { false, true, true, true }, { false, false, true, true }, { false, false, false, true }, { false, false, false, false } };
        PositionBase[] rows = { chief, deputy, elder, member };
        for (int r = 0; r < 4; r++)
            for (int c = 0; c < 4; c++)
            {
                Assert.True(post[r, c] == rows[r].Post(all[c]), "post " + r + "," + c);
                Assert.True(demote[r, c] == rows[r].Demation(all[c]), "demote " + r + "," + c);
                Assert.True(fire[r, c] == rows[r].Fire(all[c]), "fire " + r + "," + c);
                Assert.True((r == 0 && c > 0) == rows[r].Transfer(all[c]), "transfer " + r + "," + c);
            }

        // The chief must hand over before leaving; only chief and deputy edit; unknown ranks are members.
        Assert.False(chief.IsCanQuit);
        Assert.True(member.IsCanQuit && !member.IsCanApprove && elder.IsCanApprove);
        Assert.True(chief.IsCanModify && !deputy.IsCanModify);
        Assert.Equal(UnionMemberType.Member, PositionProxy.Instance.SetPosition(UnionMemberType.None).Type);
        Assert.Equal(UnionMemberType.Member, new UnionData().GetMemberType());
        Assert.False(new UnionData().IsCanQuitUnion());
    }

    [Fact]
    public void InviteCountsFollowTheServersRepliesAndAnExtraInviteAddsToThem()
    {
        using (Server server = TestGameSession.Start())
        {
            Player player = server.Players.Find(Global.userData.uid);
            FriendsController friends = FriendsController.GetInstance();
            friends.ParseInviteData(JsonMapper.ToObject(player.InviteJson().ToJsonString()));   // login data
            int diamonds = player.Diamond;
            // Each successful invite claims its reward; the reply carries the day's count, as FriendDataBase reads it
            while (friends.CanGetReward)
            {
                int before = friends.InviteFriendsNum;
                friends.TencentFriend.GetReward();
                Assert.True(EngineLoop.RunUntil(() => friends.InviteFriendsNum == before + 1, 300));
            }
            Assert.Equal(GameServer.Friends.InviteMax, friends.InviteFriendsNum);
            Assert.Equal(diamonds + GameServer.Friends.InviteMax * GameServer.Friends.InviteRewardNum, player.Diamond);
            Assert.True(friends.FinishInvite);
            // An invite past the cap earns nothing and is only counted, as TencentInviteCallback does it.
            friends.TencentFriend.AddOneInviteNum();
            Assert.Equal(GameServer.Friends.InviteMax + 1, friends.InviteFriendsNum);
            Assert.False(friends.CanHidePanel);
        }
    }

    [Fact]
    public void FriendAndLeaderboardEntriesReadTheServerFields()
    {
        EngineLoop.Reset();
        Global.Reset();
        // A friend entry: a picture id wins over the picture url, super VIP over VIP.
        var friend = new FriendData(JsonMapper.ToObject(
            "{\"uid\":12,\"name\":\"mate\",\"cur_pic\":4,\"fbpic\":\"http://x/p.png\",\"sex\":\"m\",\"vip\":1,\"qq_vip\":1,\"qq_svip\":1,\"src\":1,\"star\":0}"));
        Assert.Equal("head/4", friend.headUrl);
        Assert.Equal(SexClassify.Sex.male, friend.sex);
        Assert.Equal(QQVipType.sVip, friend.privilegeType);
        Assert.True(friend.isVip && friend.hasStarInfo);
        friend.SetStar(0);                       // no star never clears a known one
        Assert.True(friend.hasStarInfo);

        // A leaderboard row for someone who is not a friend comes from the row itself.
        var row = new LeaderboardData();
        row.Parse(JsonMapper.ToObject("{\"uid\":31,\"star\":77,\"rank\":2,\"name\":\"far\",\"cur_pic\":6,\"vip\":1,\"familyName\":\"crew\"}"));
        Assert.Equal(77, row.star);
        Assert.Equal(2, row.rank);
        Assert.Equal("far", row.name);
        Assert.True(row.isVIP);
        Assert.Equal("crew", row.familyName);
        Assert.False(FriendMgr.Instance.HasFriendIncludingUnion(31));
    }
}
