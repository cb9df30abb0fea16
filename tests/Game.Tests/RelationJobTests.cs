using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The friends' other jobs: a friend deleted, who the strangers tab then recommends; a friend who joined by the player's invite;
// the pieces of the puzzle friends send. The window that sends an invite's reward (the message centre's rows) and the puzzle's
// own window can't show on blank placeholders: the tests call what their buttons call (a friend's island's delete, whose
// window a union member's opens, runs in UnionTests).
[Collection("Main game")]
public class RelationJobTests
{
    const string Friends = "UI_MyFriends(Clone)", Strangers = Friends + "/content/strangersPref(Clone)";

    readonly MainGame game;

    public RelationJobTests(MainGame game)
    {
        this.game = game;
    }

    int Requests(string path)
    {
        return game.Server.Requests.Count(r => r.Path == path);
    }

    // The row of the player with that name on the strangers tab, once it shows
    static Transform Recommended(string name)
    {
        Text nick = null;
        Assert.True(EngineLoop.RunUntil(() => (nick = Object.FindObjectsOfType<UIMyNewFriend>().Select(r => r.transform.Find("_nick").GetComponent<Text>())
            .FirstOrDefault(t => t.gameObject.activeInHierarchy && t.text == Utils.ShortenNick(name, 5))) != null, 300));
        return nick.transform.parent;
    }

    [Fact]
    public void ADeletedFriendAndAStrangerAreRecommendedOnTheStrangersTab()
    {
        Player me = game.Player, second = game.Server.Players.Second;
        bool isNew;
        Player stranger = game.Server.Players.SignIn("recommended-player", out isNew);
        stranger.Name = "Stranger";
        // No friend, no delete: nothing is asked
        int asked = Requests("relation/del/");
        Assert.False(FriendTests.Answer(done => FriendMgr.Instance.DeleteFriend(me.Uid, done)));
        Assert.Equal(asked, Requests("relation/del/"));

        // The delete (a friend's island's button, UICheckIsland.OnDeleteVerify) spends a "broken", held as a reward gives it
        me.Props["broken"] = 1;
        Global.userData.Broken.Value = 1;
        Assert.True(FriendTests.Answer(done => FriendMgr.Instance.DeleteFriend(second.Uid, done)));
        Assert.DoesNotContain(second.Uid, me.FriendUids);
        Assert.False(FriendMgr.Instance.HasFriendButUnion(second.Uid));
        Assert.Equal(0, Global.userData.Broken.ValueInt);

        // The strangers tab recommends both; the stranger's row asks him to be a friend
        MainGame.Steps("tap UI_Menu/button UIMenu.ToggleMenu", "wait 1", "tap UI_Menu/spinsItem UIMenu.clickDelegate type=menuEvt targetName=FreeSpins", "wait 2",
            "tap " + Friends + "/tab UIMyFriendsTab.OnTabClick 3");
        Recommended(second.Name);
        Transform row = Recommended(stranger.Name);
        MainGame.Steps("tap " + MainGame.PathOf(row.parent) + "/" + PlayerInput.Named(row) + "/_btnAdd UIMyNewFriend.OnBtnAddClick");
        Assert.True(EngineLoop.RunUntil(() => stranger.Requests.Contains(me.Uid), 300));
        MainGame.Steps("tap " + Friends + " UIMyFriends.OnBtnCloseClick");
        Assert.True(EngineLoop.RunUntil(() => !UIMyFriends.Active, 120));
        // Friends again, on the server and, once it loads the friend list again, on the client
        GameServer.Friends.MakeFriends(me, second);
        EventCenter.Invoke("OnPushFriendEvent", JsonMapper.ToObject("{\"action\":\"agree\"}"));
        Assert.True(EngineLoop.RunUntil(() => FriendMgr.Instance.HasFriendButUnion(second.Uid), 300));
    }

    [Fact]
    public void AFriendWhoJoinedByThePlayersInviteIsRewardedOnceAndFillsTheInvitesFirstStep()
    {
        Player me = game.Player;
        bool isNew;
        Player joined = game.Server.Players.SignIn("invited-player", out isNew);
        me.Invitees.Add(joined.Uid);

        int energy = me.Energy;
        Assert.True(FriendTests.Answer(done => MessageCenterMgr.Instance.StartCoroutine(MessageCenterMgr.Instance.GetInviteReward(joined.Uid.ToString(), done))));
        Assert.Equal(energy + GameServer.Friends.JoinedEnergy, me.Energy);
        UIManager.Instance.CloseWin(WinID.UIDisplayReward);
        // A second claim is refused: no answer to the caller, nothing given
        bool? again = null;
        MessageCenterMgr.Instance.StartCoroutine(MessageCenterMgr.Instance.GetInviteReward(joined.Uid.ToString(), ok => again = ok));
        EngineLoop.RunFrames(60);
        Assert.Null(again);
        Assert.Equal(energy + GameServer.Friends.JoinedEnergy, me.Energy);

        // The invite activity's steps (the task centre's invite tab) hold him in the first, to claim
        Assert.True(ActivityModule.instance.HaveActivity("invite"));
        CoroutineProxy.Start(InviteModel.RequestDatas());
        Assert.True(EngineLoop.RunUntil(() => !InviteModel.isRequesting && InviteModel.datas.Count > 0, 300));
        Assert.Equal(joined.Uid.ToString(), InviteModel.datas[0].uid);
        Assert.True(InviteModel.datas[0].CanGetReward() && !InviteModel.datas[1].CanGetReward());
    }

    [Fact]
    public void APieceAFriendSentShowsInThePuzzlesMessagesAndOnlyPlatformFriendsCanBeSentOne()
    {
        Player me = game.Player, second = game.Server.Players.Second;
        Assert.True(EngineLoop.RunUntil(() => me.PuzzlePieces != null, 600));
        // Second, in the puzzle with a spare first piece, sends the player one, as his send list's row sends it
        second.PuzzlePieces = new[] { 2, 1, 1, 1, 1, 1, 1, 1, 1 };
        int pieces = me.PuzzlePieces[0];
        JsonObject sent = Puzzle.Send(new Request { Players = game.Server.Players, Form = { ["friend"] = me.Uid.ToString() } }, second);
        Assert.Equal(Puzzle.Sent, (int)sent["status"]);
        Assert.Equal(pieces + 1, me.PuzzlePieces[0]);

        // The puzzle's message button (UIPuzzle.ShowMsg) lists it
        UIPuzzleMsg.Show();
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<UIPuzzleMsgItem>().Any(i => i.gameObject.activeInHierarchy), 300));
        Assert.False(UIPuzzleMsg.mInstance.noMsg.activeSelf);
        UIPuzzleMsg.mInstance.Hide();

        // The piece's send button (UIPuzzle.SendPuzzle) lists the platform's friends alone, and the sign-in stand-in's platform
        // has none: the list shows none and nothing can be sent
        UIPuzzleSend.Show();
        Assert.True(EngineLoop.RunUntil(() => UIPuzzleSend.mInstance != null && UIPuzzleSend.mInstance.nofriend.activeInHierarchy, 300));
        Assert.False(UIPuzzleSend.mInstance.list.gameObject.activeSelf);
        UIPuzzleSend.mInstance.Hide();
        Assert.Equal(0, Requests("pic/send/"));
        // The piece goes back: the puzzle's job makes the picture of the nine the player joined with
        me.PuzzlePieces[0]--;
        me.PuzzleGot[0]--;
    }
}
