using System;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using LitJson;
using UnityEngine;
using Xunit;

// The rules the friends and message jobs rest on, through the game's own managers on the main game, and the server
// stand-in's answers
[Collection("Main game")]
public class FriendTests
{
    readonly MainGame game;

    public FriendTests(MainGame game)
    {
        this.game = game;
    }

    // A request another player's client sends, handled by the server as theirs
    void AsPlayer(Player player, Func<Request, Player, JsonObject> handler, string field, int value)
    {
        Assert.Equal(0, (int)handler(new Request { Players = game.Server.Players, Form = { [field] = value.ToString() } }, player)["ret"]);
    }

    internal static bool Answer(Action<Action<bool>> call)
    {
        bool? result = null;
        call(ok => result = ok);
        Assert.True(EngineLoop.RunUntil(() => result != null, 300));
        return result.Value;
    }

    [Fact]
    public void AFriendRequestIsAskedOnceAndAnAgreedOneMakesAFriend()
    {
        FriendMgr friends = FriendMgr.Instance;
        bool isNew;
        Player third = game.Server.Players.SignIn("third-player", out isNew);

        // A friend already is refused before anything is asked of the server
        Func<int> asked = () => game.Server.Requests.Count(r => r.Path == "relation/add/");
        int before = asked();
        Assert.False(Answer(done => friends.ApplyAddFriend(game.Server.Players.Second.Uid, FriendType.Search, false, done)));
        Assert.Equal(before, asked());
        // Asking again counts as asked (-5), and the server keeps one request
        Assert.True(Answer(done => friends.ApplyAddFriend(third.Uid, FriendType.Search, false, done)));
        Assert.True(Answer(done => friends.ApplyAddFriend(third.Uid, FriendType.Search, false, done)));
        Assert.Equal(new[] { game.Player.Uid }, third.Requests);

        // The third player's own request, agreed: the list reloads with him
        AsPlayer(third, GameServer.Friends.Add, "fuid", game.Player.Uid);
        friends.RequestFriendApplyData();
        Assert.True(EngineLoop.RunUntil(() => !friends.IsRequestingApplyList && friends.ApplyListCount == 1, 300));
        Assert.True(Answer(done => friends.StartCoroutine(friends.AcceptFriendApply(third.Uid, done))));
        Assert.True(friends.HasFriendButUnion(third.Uid));
        Assert.Equal(0, friends.ApplyListCount);
    }

    // A friend list with the fate friend and the second player among the ranking's NPCs too, reloaded as the server's push of
    // an agreed request reloads it: each is found by his own uid, the second is kept as a friend, and the next load goes out
    [Fact]
    public void AFriendListKeysTheFateFriendByHisUidAndKeepsAFriendTheRankingListsToo()
    {
        FriendMgr friends = FriendMgr.Instance;
        Player second = game.Server.Players.Second;
        const int fate = 90001;
        game.Server.Answer("userdata/login/", (request, player) =>
        {
            JsonObject reply = GameServer.Friends.List(request, player);
            reply["fate"] = new JsonObject { ["fuid"] = fate, ["nick"] = "Fate" };
            reply["npcList"] = new JsonObject { ["npcWinSele"] = second.Card() };
            return reply;
        });
        EventCenter.Invoke("OnPushFriendEvent", JsonMapper.ToObject("{\"action\":\"agree\"}"));
        Assert.True(EngineLoop.RunUntil(() => friends.HasFriendIncludingUnion(fate), 300));
        Assert.Equal("Fate", friends.GetFriendByUid(fate).name);
        Assert.Equal(FriendType.Relation, friends.GetFriendByUid(second.Uid).friendType);

        game.Server.Answer("userdata/login/", GameServer.Friends.List);
        EventCenter.Invoke("OnPushFriendEvent", JsonMapper.ToObject("{\"action\":\"agree\"}"));
        Assert.True(EngineLoop.RunUntil(() => !friends.HasFriendIncludingUnion(fate), 300));
        Assert.True(friends.HasFriendButUnion(second.Uid));
    }

    [Fact]
    public void EnergyAFriendSentIsClaimedOnceAndAddsToTheWheel()
    {
        Player me = game.Player, second = game.Server.Players.Second;
        AsPlayer(second, GameServer.Friends.SendEnergy, "puid", me.Uid);
        FriendSendEnergyMgr energy = FriendSendEnergyMgr.Instance;
        Assert.True(EngineLoop.RunUntil(() => !energy.isRequestingSpins, 300));
        Assert.True(Answer(done => energy.LoadSpinsData(done)));
        Assert.True(energy.GetFriendByUid(second.Uid).canClaim);

        int claimed = energy.spinsHaveClaimed, wheel = me.Energy;
        Assert.True(Answer(done => energy.Claim1Spin(second.Uid, done)));
        Assert.Equal(claimed + 1, energy.spinsHaveClaimed);
        Assert.Equal(wheel + 1, me.Energy);
        Assert.Equal(me.Energy, Global.userData.Energy.Value);
        Assert.False(energy.GetFriendByUid(second.Uid).canClaim);
        // The server gives a claimed gift no second time
        Assert.False(Answer(done => energy.Claim1Spin(second.Uid, done)));
        Assert.Equal(wheel + 1, me.Energy);
    }

    [Fact]
    public void RecallingAllFriendsGivesItsRewardOnce()
    {
        Player me = game.Player, second = game.Server.Players.Second;
        RecallFriendsData recall = new RecallFriendsData();
        RecallData data = null;
        recall.GetFriendsData(loaded => data = loaded);
        Assert.True(EngineLoop.RunUntil(() => data != null, 300));
        Assert.Contains(data.friendList, friend => friend != null && friend.uid == second.Uid);
        Assert.False(data.isCall);

        int wheel = me.Energy;
        bool? all = null;
        CoroutineProxy.Start(recall.ReCall(second.Uid.ToString(), 1, (isAll, uids) => all = isAll));
        Assert.True(EngineLoop.RunUntil(() => all != null, 300));
        Assert.True(all.Value && data.isCall);
        Assert.Equal(wheel + data.callReward, me.Energy);
        // A second recall of all is refused: no reward, no answer to the caller
        all = null;
        CoroutineProxy.Start(recall.ReCall(second.Uid.ToString(), 1, (isAll, uids) => all = isAll));
        EngineLoop.RunFrames(60);
        Assert.Null(all);
        Assert.Equal(wheel + data.callReward, me.Energy);
        UIManager.Instance.CloseWin(WinID.UIDisplayReward);
    }

    [Fact]
    public void AMailsRewardIsGivenOnceAndItsReadingIsReportedWhenTheCentreCloses()
    {
        Player me = game.Player;
        MessageCenterMgr centre = MessageCenterMgr.Instance;
        Assert.True(EngineLoop.RunUntil(() => centre.mailDataList != null && !centre.IsRequestingData, 300));
        MailData mail = Assert.Single(centre.mailDataList);
        Assert.False(mail.hasRead || mail.hasGetReward);

        int diamonds = me.Diamond;
        Assert.True(Answer(done => centre.StartCoroutine(centre.GetReward(mail.id.ToString(), done))));
        Assert.Equal(diamonds + 10, me.Diamond);
        Assert.False(Answer(done => centre.StartCoroutine(centre.GetReward(mail.id.ToString(), done))));
        Assert.Equal(diamonds + 10, me.Diamond);
        UIManager.Instance.CloseWin(WinID.UIDisplayReward);

        // A mail read while the centre is open is reported as read when it closes
        centre.readMailIdQueue.Enqueue(mail.id);
        centre.OnWinClose();
        Assert.True(EngineLoop.RunUntil(() => (int)me.Mails[0]["status"] == 1, 300));
    }
}
