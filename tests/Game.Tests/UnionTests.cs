using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using LitJson;
using UnityEngine;
using Xunit;
using YIMEngine;

// A player with the union's stars and the functions to it open, the union among them (the stars' lines reach them from the
// start, in a minute; the server's account is faster)
[CollectionDefinition("Union player")]
public class UnionPlayerCollection : ICollectionFixture<UnionPlayer>
{
}

public sealed class UnionPlayer : KnownPlayer
{
    // The second player's friend, as a new player is from the first login
    public UnionPlayer() : base((player, second) => { Open(player, "family", true); GameServer.Friends.MakeFriends(player, second); })
    {
    }
}

// The union as a player meets it from the profile's union button: the list and its search, the second player's union
// joined, its members and ranks, its tasks, its chat, the quit; a union of the player's own and a refresh of the tasks
// refused for their diamonds. Each test starts and ends out of a union, the union's windows closed.
[Collection("Union player")]
public class UnionTests
{
    internal const string List = "UI_NonUnionPanel(Clone)", Row = List + "/Vlist/content/InnerList/PrefabUnionItem(Clone)", Panel = "UI_UnionPanel(Clone)",
        Info = "UI_UnionInfoPanel(Clone)", Create = "UI_UnionCreatePanel(Clone)";

    readonly UnionPlayer game;

    public UnionTests(UnionPlayer game)
    {
        this.game = game;
    }

    // The profile (the menu's Edit) and its union button
    internal static void OpenList()
    {
        Assert.True(EngineLoop.RunUntil(() => UIMenu.instance.button.interactable && !Global.locked, 300));
        MainGame.Steps("tap UI_Menu/button UIMenu.ToggleMenu", "wait 1", "tap UI_Menu/menuContainer UIMenu.clickDelegate type=menuEvt targetName=Edit", "wait 3",
            "tap UI_Profile/JoinUnionButton", "wait 5");
    }

    static void Join()
    {
        OpenList();
        MainGame.Steps("tap " + Row + "/ApplyBtn", "wait 5");
    }

    // The members' window's quit, confirmed; the union's list that it opens, closed
    static void Quit()
    {
        MainGame.Steps("tap " + Panel + "/MemberButton", "wait 3", "tap " + Info + "/QuitButton", "wait 3", "tap UI_UnionMemberHandlePanel(Clone)/OkButton", "wait 5");
        Assert.True(PlayerInput.Find(List).activeSelf);
        MainGame.Steps("tap " + List + "/CloseButton", "wait 3");
    }

    [Fact]
    public void TheListFindsTheSecondPlayersUnionByNameItsApplyJoinsItAndTheQuitLeavesIt()
    {
        Player second = game.Server.Players.Second;
        OpenList();
        Assert.Equal("Second's...", MainGame.Text(Row + "/NameLabel"));
        MainGame.Steps("type " + List + "/FindUnionInput nobody's", "tap " + List + "/FindUnionButton", "wait 2");
        Assert.True(PlayerInput.Find(List + "/empty").activeSelf);
        MainGame.Steps("type " + List + "/FindUnionInput Second", "tap " + List + "/FindUnionButton", "wait 2", "tap " + Row + "/ApplyBtn", "wait 5");
        Assert.Same(second.Union, game.Player.Union);
        Assert.Equal(second.Union.Name, MainGame.Text(Panel + "/NameLabel"));
        Assert.Equal("2/30", MainGame.Text(Panel + "/MemberLabel"));
        Quit();
        Assert.Null(game.Player.Union);
        OpenList();
        Assert.True(PlayerInput.Find(Row + "/ApplyBtn").activeSelf);
        MainGame.Steps("tap " + List + "/CloseButton", "wait 3");
    }

    // The game's own check: a union costs diamonds, a new player has none, so the purchase opens and nothing is asked
    [Fact]
    public void ANewUnionWithoutItsDiamondsOpensTheDiamondsPurchaseAndAsksNothing()
    {
        OpenList();
        MainGame.Steps("tap " + List + "/CreateButton", "wait 3", "type " + Create + "/UnionNameInput Bridge crew", "tap " + Create + "/CreateButton", "wait 1");
        Assert.Equal(UnionDefine.UnionCreateNeedDiamond.ToString(), MainGame.Text("UIPayVerify(Clone)/_count"));
        Assert.DoesNotContain(game.Server.Requests, r => r.Path == "family/create");
        Assert.Null(game.Player.Union);
        MainGame.Steps("tap UIPayVerify(Clone) UIPayVerify.HidePanel", "tap " + Create + "/CloseBtn", "tap " + List + "/CloseButton", "wait 3");
    }

    // The members: the chief's row, then the player's, a member's, whose window has no position's buttons; the ranking by
    // stars, and by contribution on its second tab
    [Fact]
    public void TheUnionsPanelListsItsMembersAndRanksTheUnions()
    {
        Player second = game.Server.Players.Second;
        Join();
        const string Chief = Info + "/Vlist/content/InnerList/_prefabUnionItem(Clone)", Rank = "UI_UnionRankPanel(Clone)";
        MainGame.Steps("tap " + Panel + "/MemberButton", "wait 3");
        Assert.Equal(second.Stars.ToString(), MainGame.Text(Chief + "/StarLabel"));
        Assert.Equal(game.Player.Stars.ToString(), PlayerInput.Find(Chief + "#2/StarLabel").GetComponent<UnityEngine.UI.Text>().text);
        MainGame.Steps("tap " + Chief + "#2/SelfButton", "wait 3");
        Assert.Equal(game.Player.Stars.ToString(), MainGame.Text("UI_UnionMemberInfoPanel(Clone)/StarLabel"));
        Assert.False(PlayerInput.Find("UI_UnionMemberInfoPanel(Clone)/PostButton").activeSelf);
        second.ContributionWeek = 40;
        MainGame.Steps("tap UI_UnionMemberInfoPanel(Clone)/CloseBtn", "tap " + Info + "/CloseButton", "tap " + Panel + "/RankButton", "wait 3");
        Assert.Equal(second.Union.Stars.ToString(), MainGame.Text(Rank + "/myRank/NumLabel"));
        MainGame.Steps("tap " + Rank + "/rankTabGroup/buttons1/button", "wait 2");
        Assert.False(PlayerInput.Find(Rank + "/StarVlist").activeSelf);
        Assert.Equal("40", MainGame.Text(Rank + "/CtbVlist/content/InnerList/PrefabRankItem(Clone)/NumLabel"));
        second.ContributionWeek = 0;
        MainGame.Steps("tap " + Rank + "/CloseBtn", "wait 1");
        Quit();
    }

    // A second tap on a row's apply before the reply comes sends no second request
    [Fact]
    public void ASecondTapOnTheApplyBeforeItsReplySendsNoSecondRequest()
    {
        int asked = game.Server.Requests.Count(r => r.Path == "family/begJoin");
        OpenList();
        MainGame.Steps("tap " + Row + "/ApplyBtn", "tap " + Row + "/ApplyBtn", "wait 5");
        Assert.Equal(asked + 1, game.Server.Requests.Count(r => r.Path == "family/begJoin"));
        Assert.Same(game.Server.Players.Second.Union, game.Player.Union);
        Quit();
    }

    // The ranking by stars, answered while the contribution's tab shows, is there when the stars' tab shows again
    [Fact]
    public void TheStarsRankingAnsweredOnTheContributionsTabShowsOnTheStarsTab()
    {
        Player second = game.Server.Players.Second;
        Join();
        const string Rank = "UI_UnionRankPanel(Clone)";
        PlayerInput.Step("tap " + Panel + "/RankButton");
        Assert.True(EngineLoop.RunUntil(() => PlayerInput.Find(Rank) != null && PlayerInput.Find(Rank).activeInHierarchy, 300));
        MainGame.Steps("tap " + Rank + "/rankTabGroup/buttons1/button", "wait 2", "tap " + Rank + "/rankTabGroup/buttons0/button", "wait 2");
        Assert.Equal(second.Union.Stars.ToString(), MainGame.Text(Rank + "/StarVlist/content/InnerList/PrefabRankItem(Clone)/NumLabel"));
        Assert.Equal(second.Union.Stars.ToString(), MainGame.Text(Rank + "/myRank/NumLabel"));
        MainGame.Steps("tap " + Rank + "/CloseBtn", "wait 1");
        Quit();
    }

    // A member's island, from his window: the friend's island window finds its prop buttons by their names, and its delete,
    // confirmed, spends a "broken" (held as a reward gives it) and ends the friendship on the server (relation/del/)
    [Fact]
    public void AFriendsIslandFromTheUnionsMembersDeletesTheFriendForABroken()
    {
        Player me = game.Player, second = game.Server.Players.Second;
        me.Props["broken"] = 1;
        Global.userData.Broken.Value = 1;
        Join();
        const string Chief = Info + "/Vlist/content/InnerList/_prefabUnionItem(Clone)", Member = "UI_UnionMemberInfoPanel(Clone)";
        MainGame.Steps("tap " + Panel + "/MemberButton", "wait 3", "tap " + Chief + "/SelfButton", "wait 3", "tap " + Member + "/LookIslandBtn", "wait 5");
        Assert.Equal(Utils.ShortenNick(second.Name, 5), MainGame.Text("UI_CheckIsland(Clone)/_nick"));
        MainGame.Steps("tap PropButtons/Delete", "wait 3", "tap Wheel/wheelRotate/Canvas/TipsPanel(Clone)/okButton", "wait 3");
        Assert.DoesNotContain(second.Uid, me.FriendUids);
        Assert.Equal(0, me.Props["broken"]);
        // The window's back returns to the union's panel
        MainGame.Steps("tap UI_CheckIsland(Clone)/_btnBack UICheckIsland.OnBtnCloseClick", "wait 5");
        GameServer.Friends.MakeFriends(me, second);
        Quit();
    }

    // The panel's second tab: the dinner's reward locked until the dinner is done, and a refresh of the tasks for diamonds,
    // which a new player lacks: the purchase opens and nothing is asked
    [Fact]
    public void TheTasksTabsRefreshWithoutItsDiamondsOpensThePurchaseAndItsRewardIsLocked()
    {
        Join();
        MainGame.Steps("tap " + Panel + "/tabGroup/buttons1/button", "wait 3");
        Assert.False(PlayerInput.Find(Panel + "/unionTask/_btnReward").GetComponent<UnityEngine.UI.Button>().interactable);
        MainGame.Steps("tap " + Panel + "/unionTask UIUnionTaskPanel.OnBtnRefreshClick", "wait 3", "tap UI_UnionRefreshTask(Clone)/RefreshBtn", "wait 2");
        Assert.Equal(UnionDefine.UpdateTaskNeedDiamandNum.ToString(), MainGame.Text("UIPayVerify(Clone)/_count"));
        Assert.DoesNotContain(game.Server.Requests, r => r.Path == "family/refresh");
        MainGame.Steps("tap UIPayVerify(Clone) UIPayVerify.HidePanel", "tap UI_UnionRefreshTask(Clone)/CloseBtn");
        Quit();
    }

    // The chat's rows on a blank prefab show the chief's messages alone (a row reads its position's badge from the prefab's
    // sprite list), so the second player, the chief, writes first; the union's input bar sends the reply
    [Fact]
    public void TheSecondPlayersUnionMessageShowsInTheUnionChatAndTheReplyReachesHim()
    {
        Join();
        string room = game.Player.Union.Id.ToString();
        Assert.True(EngineLoop.RunUntil(() => MyChatMgr.instance.IsJoinRoomSucc(MyChatMgr.RoomType.union), 300));
        FriendChatJobTests.Heard heard = new FriendChatJobTests.Heard();
        IMAPI chief = FriendChatJobTests.ChatUser(game.Server.Players.Second.Uid, heard);
        chief.JoinChatRoom(room);
        string ext = Utils.EncodeChatData("{\"nick\":\"Second\",\"position\":1,\"recordTime\":" + Utils.ConvertUTCDateTimeInt(System.DateTime.Now) + "}");
        ulong requestId = 0;
        chief.SendTextMessage(room, ChatType.ChatType_ChatRoom, "{\"msg\":\"hello union\",\"ext\":\"" + ext + "\"}", ref requestId);
        Assert.True(EngineLoop.RunUntil(() => PlayerInput.Find(Panel + "/unionChat/_vlist/content/InnerList/_prefabChatOthers(Clone)/text") != null, 300));
        Assert.Equal("hello union", MainGame.Text(Panel + "/unionChat/_vlist/content/InnerList/_prefabChatOthers(Clone)/text"));

        Assert.True(MyChatMgr.instance.SendMessageRoom(MyChatMgr.RoomType.union, "hello Second"));
        Assert.True(EngineLoop.RunUntil(() => heard.Messages.Any(m => m.SenderId == game.Player.Uid && m.Content.Contains("hello Second")), 30));
        const string Mine = Panel + "/unionChat/_vlist/content/InnerList/_prefabChatMine(Clone)/text";
        Assert.True(EngineLoop.RunUntil(() => PlayerInput.Find(Mine) != null, 300));
        Assert.Equal("hello Second", MainGame.Text(Mine));
        chief.Logout();
        Quit();
    }
}

// A player who leads a union of its own (id 2; the second player's is 1) that takes members by approval, and who holds the
// diamonds of a refresh of the union's tasks (no player's lines reach them)
[CollectionDefinition("Union leader")]
public class UnionLeaderCollection : ICollectionFixture<UnionLeader>
{
}

public sealed class UnionLeader : KnownPlayer
{
    public UnionLeader() : base((player, second) =>
    {
        Open(player, "family", true);
        player.Diamond = UnionDefine.UpdateTaskNeedDiamandNum;
        new Union { Id = 2, Name = "Bridge crew", JoinOption = (int)UnionApproveType.NeedApprove }.Join(player, Union.Chief);
    })
    {
    }
}

// The leader's side, from the union's members' window: the message board lets an applicant in, the settings keep a notice
[Collection("Union leader")]
public class UnionLeaderTests
{
    const string Info = UnionTests.Info;

    readonly UnionLeader game;

    public UnionLeaderTests(UnionLeader game)
    {
        this.game = game;
    }

    // The lines in the members' window of the union's panel (the profile's button opens it for a member), what they show
    // checked before both close
    static void InMembers(System.Action shown, params string[] lines)
    {
        UnionTests.OpenList();
        MainGame.Steps("tap " + UnionTests.Panel + "/MemberButton", "wait 3");
        MainGame.Steps(lines);
        shown();
        MainGame.Steps("tap " + Info + "/CloseButton", "tap " + UnionTests.Panel + "/CloseBtn", "wait 3");
    }

    [Fact]
    public void TheMessageBoardLetsAnApplicantIn()
    {
        bool isNew;
        Player applicant = game.Server.Players.SignIn("union-applicant", out isNew);
        applicant.Name = "Applicant";
        game.Player.Union.Applicants.Add(applicant);
        const string Row = "UI_UnionMessagePanel(Clone)/Vlist/content/InnerList/PrefabRankItem(Clone)";
        InMembers(() =>
        {
            Assert.Same(game.Player.Union, applicant.Union);
            Assert.True(PlayerInput.Find(Row + "/AgreeLabelParent1").activeSelf);
            Assert.Equal(game.Player.Union.Members.Count + "/30", MainGame.Text(Info + "/MemberNumLabel"));
            MainGame.Steps("tap UI_UnionMessagePanel(Clone)/CloseBtn");
        }, "tap " + Info + "/MessageButton", "wait 3", "tap " + Row + "/AgreeBtn", "wait 3");
    }

    // A member's window, as the chief sees it: no demotion for a member; the post makes him an elder (family/appoint), whom
    // the chief may demote too; the fire sends him out (family/kicking) and closes the window
    [Fact]
    public void TheChiefPostsAMemberAndSendsHimOut()
    {
        bool isNew;
        Player member = game.Server.Players.SignIn("union-member", out isNew);
        member.Name = "Crew";
        game.Player.Union.Join(member, 4);
        const string Window = "UI_UnionMemberInfoPanel(Clone)", Ok = "tap UI_UnionMemberHandlePanel(Clone)/OkButton";
        InMembers(() =>
        {
            Transform row = PlayerInput.Find(Info + "/Vlist/content/InnerList").transform.Cast<Transform>()
                .First(r => r.gameObject.activeSelf && r.Find("nick").GetComponent<UnityEngine.UI.Text>().text == member.Name);
            MainGame.Steps("tap " + Info + "/Vlist/content/InnerList/" + PlayerInput.Named(row) + "/SelfButton", "wait 3");
            Assert.False(PlayerInput.Find(Window + "/DemationButton").activeSelf);
            MainGame.Steps("tap " + Window + "/PostButton", "wait 2", Ok, "wait 3");
            Assert.Equal(3, member.Position);
            Assert.True(PlayerInput.Find(Window + "/DemationButton").activeSelf);
            MainGame.Steps("tap " + Window + "/FireButton", "wait 2", Ok, "wait 3");
            Assert.Null(member.Union);
            Assert.Null(GameObject.Find(Window));
        });
    }

    [Fact]
    public void TheSettingsKeepTheNewNotice()
    {
        InMembers(() =>
        {
            Assert.Equal("Spins at nine", game.Player.Union.Notice);
            Assert.Equal("Spins at nine", MainGame.Text(Info + "/NoticeLabel"));
        }, "tap " + Info + "/SettingButton", "wait 3", "type " + UnionTests.Create + "/UnionNoticeInput Spins at nine", "tap " + UnionTests.Create + "/ModifyButton", "wait 3");
    }
}

// The union's tasks tab on the leader's account: the refresh for its diamonds, a done task's meal of the union's dinner and
// its reward, yesterday's meal and the prop picked with it, each paid once
[Collection("Union leader")]
public class UnionTaskTests
{
    const string Panel = UnionTests.Panel, Tasks = Panel + "/unionTask", Refresh = "UI_UnionRefreshTask(Clone)";

    readonly UnionLeader game;

    public UnionTaskTests(UnionLeader game)
    {
        this.game = game;
    }

    int Asked(string path)
    {
        return game.Server.Requests.Count(r => r.Path == path);
    }

    // The server takes the diamonds and gives the day's tasks anew, which the tab keeps; the client's count still holds the
    // diamonds, so the next refresh is asked, refused, and changes nothing: the window stays
    [Fact]
    public void TheRefreshTakesItsDiamondsForTheDaysTasksAnewAndIsRefusedWithoutThem()
    {
        int asked = Asked("family/refresh");
        UnionTests.OpenList();
        MainGame.Steps("tap " + Panel + "/tabGroup/buttons1/button", "wait 3", "tap " + Tasks + " UIUnionTaskPanel.OnBtnRefreshClick", "wait 3",
            "tap " + Refresh + "/RefreshBtn", "wait 2");
        Assert.Equal(0, game.Player.Diamond);
        Assert.Equal(new[] { "slingshot", "sign" }, UnionManager.Instance.UnionTaskData.GetTaskData().Select(t => t.TaskDesc));
        Assert.Null(PlayerInput.Find(Refresh));
        MainGame.Steps("tap " + Tasks + " UIUnionTaskPanel.OnBtnRefreshClick", "wait 3", "tap " + Refresh + "/RefreshBtn", "wait 2");
        Assert.Equal(asked + 2, Asked("family/refresh"));
        Assert.Equal("slingshot", UnionManager.Instance.UnionTaskData.GetTaskData()[0].TaskDesc);
        Assert.True(PlayerInput.Find(Refresh).activeSelf);
        MainGame.Steps("tap " + Refresh + "/CloseBtn", "tap " + Panel + "/CloseBtn", "wait 3");
    }

    // The day's sign-in (as the task centre's tab claims it) is a task of the day: the dinner has its first meal. The push that
    // its reward is ready (the server's socket, which the stand-in hasn't) unlocks the tab's reward button, whose tap is paid;
    // the button locks. Asked before the task (no part in the dinner) and again after the tap, it is refused and pays nothing
    [Fact]
    public void ADoneTaskGivesTheDinnerAMealWhoseRewardIsPaidOnce()
    {
        bool refusedPaid = false;
        int asked = Asked("family/dinnerReward");
        UnionRequest.UnionGetRewardRequest(game.Player.Union.Id, json => refusedPaid = true);
        Assert.True(EngineLoop.RunUntil(() => Asked("family/dinnerReward") == asked + 1, 300));
        JsonData signed = null;
        DailySignModel.Instance.GetReward(json => signed = json);
        Assert.True(EngineLoop.RunUntil(() => signed != null, 300));
        UnionTests.OpenList();
        Assert.Equal("1/3", MainGame.Text(Panel + "/TaskLabel"));
        MainGame.Steps("tap " + Panel + "/tabGroup/buttons1/button", "wait 3");
        UnionManager.Instance.UnionFoodOnMessage(JsonMapper.ToObject("{\"canReward\":true}"));
        long money = game.Player.Money;
        MainGame.Steps("tap " + Tasks + "/_btnReward UIUnionTaskPanel.OnBtnRewardClick", "wait 2");
        Assert.True(game.Player.Money > money);
        Assert.False(PlayerInput.Find(Tasks + "/_btnReward").GetComponent<UnityEngine.UI.Button>().interactable);
        UIManager.Instance.CloseWin(WinID.UIDisplayReward);
        money = game.Player.Money;
        UnionRequest.UnionGetRewardRequest(game.Player.Union.Id, json => refusedPaid = true);
        Assert.True(EngineLoop.RunUntil(() => Asked("family/dinnerReward") == asked + 3, 300));
        MainGame.Steps("wait 1", "tap " + Panel + "/CloseBtn", "wait 3");
        Assert.False(refusedPaid);
        Assert.Equal(money, game.Player.Money);
    }

    // The server keeps no day before its start, so the test gives the union yesterday's meal: the panel opens its reward
    // window, whose button takes the meal's reward with props to pick one of; the pick (as the reward window's close sends it)
    // is paid once, and the meal too: the panel's next opening shows no window
    [Fact]
    public void YesterdaysMealIsPaidOnceWithThePropPicked()
    {
        game.Player.Union.Meals[DateTime.Today.AddDays(-1)] = 1;
        UnionTests.OpenList();
        long money = game.Player.Money;
        MainGame.Steps("tap UnionBackRewardPanel(Clone)/SureBtn", "wait 3");
        Assert.True(game.Player.Money > money);
        UIManager.Instance.CloseWin(WinID.UIDisplayReward);
        OptionalRewardData offer = new OptionalRewardData(JsonMapper.ToObject("{\"fish\":1,\"heart\":1}"), null) { isHistoryReward = true };
        foreach (string prop in new[] { "fish", "heart" })
        {
            int asked = Asked("family/reward");
            UnionRequest.UnionSelectRewardRequest(offer, new HashSet<string> { prop }, json => { });
            Assert.True(EngineLoop.RunUntil(() => Asked("family/reward") > asked, 300));
            MainGame.Steps("wait 1");
        }
        MainGame.Steps("tap " + Panel + "/CloseBtn", "wait 3");
        Assert.Equal(1, game.Player.Props["fish"]);
        Assert.False(game.Player.Props.ContainsKey("heart"));
        UnionTests.OpenList();
        Assert.Null(PlayerInput.Find("UnionBackRewardPanel(Clone)"));
        MainGame.Steps("tap " + Panel + "/CloseBtn", "wait 3");
    }
}
