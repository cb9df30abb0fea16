using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using YIMEngine;

// The friends window, a private chat and the message centre, as a player reaches them from the main game's menu (the
// README's lines)
[Collection("Main game")]
public class FriendChatJobTests
{
    const string Friends = "UI_MyFriends(Clone)";
    const string Row = Friends + "/content/spinsPref(Clone)/_vList/content/InnerList/_listItem(Clone)";
    const string Chat = "GlobalCanvas(Clone)/UI_MyPrivateChat(Clone)";

    readonly MainGame game;

    public FriendChatJobTests(MainGame game)
    {
        this.game = game;
    }

    // The menu's entry, as its item sends it up to the menu
    static void OpenFromMenu(string item, string target)
    {
        Assert.True(EngineLoop.RunUntil(() => UIMenu.instance.button.interactable, 120));
        PlayerInput.Step("tap UI_Menu/button UIMenu.ToggleMenu");
        EngineLoop.RunFrames(60);
        PlayerInput.Step("tap " + item + " UIMenu.clickDelegate type=menuEvt targetName=" + target);
        EngineLoop.RunFrames(60);
    }

    static void OpenFriends()
    {
        OpenFromMenu("UI_Menu/spinsItem", "FreeSpins");
        Assert.True(EngineLoop.RunUntil(() => Shown(Row + "/_rectNick") != null, 300));
    }

    // The text shown at the path, as screen prints it (looked up without adding to the scene)
    static string Shown(string path)
    {
        Text text = Object.FindObjectsOfType<Text>().FirstOrDefault(t => PathOf(t.transform) == path);
        return text != null ? text.text : null;
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    // The tip showing now, if a new one replaced the one before
    static bool NewTip(TopTip before)
    {
        TopTip tip = Object.FindObjectOfType<TopTip>();
        return tip != null && tip != before;
    }

    [Fact]
    public void TheFriendsWindowListsTheSecondPlayerAndSendsEnergyToAllFriends()
    {
        Player second = game.Server.Players.Second;
        OpenFriends();
        Assert.Contains(second.Name, Object.FindObjectsOfType<Text>().Where(t => t.name == "_rectNick").Select(t => t.text));

        const string handleAll = "tap " + Friends + "/content/spinsPref(Clone)/_btnHandleAll UIMyFriendsSpins.OnBtnHandleAllClick";
        PlayerInput.Step(handleAll);
        Assert.True(EngineLoop.RunUntil(() => second.EnergyGot.ContainsKey(game.Player.Uid), 300));
        Assert.False(FriendSendEnergyMgr.Instance.spinCanSend);

        // With nothing left to send or claim, the game locks the button: a second tap asks nothing of the server
        int asked = game.Server.Requests.Count(r => r.Path.StartsWith("userfriend/"));
        Assert.False(Object.FindObjectsOfType<Button>().Single(b => b.name == "_btnHandleAll").interactable);
        PlayerInput.Step(handleAll);
        EngineLoop.RunFrames(30);
        Assert.Equal(asked, game.Server.Requests.Count(r => r.Path.StartsWith("userfriend/")));

        PlayerInput.Step("tap " + Friends + " UIMyFriends.OnBtnCloseClick");
        Assert.True(EngineLoop.RunUntil(() => !UIMyFriends.Active, 120));
    }

    [Fact]
    public void TheStrangersTabFindsAPlayerByUidAndAsksHimToBeAFriend()
    {
        const string strangers = Friends + "/content/strangersPref(Clone)";
        bool isNew;
        Player stranger = game.Server.Players.SignIn("stranger-player", out isNew);
        OpenFriends();
        PlayerInput.Step("tap " + Friends + "/tab UIMyFriendsTab.OnTabClick 3");
        PlayerInput.Step("type " + strangers + "/_input " + stranger.Uid);
        PlayerInput.Step("tap " + strangers + "/_input UIMyRecommend.OnInputValueChanged");
        PlayerInput.Step("tap " + strangers + "/_btnSearch UIMyRecommend.OnBtnSearchClick");
        Assert.True(EngineLoop.RunUntil(() => Shown(strangers + "/_vList/content/InnerList/_listItem(Clone)/_lv") != null, 300));

        PlayerInput.Step("tap " + strangers + "/_vList/content/InnerList/_listItem(Clone)/_btnAdd UIMyNewFriend.OnBtnAddClick");
        Assert.True(EngineLoop.RunUntil(() => stranger.Requests.Contains(game.Player.Uid), 300));
        Assert.False(Object.FindObjectsOfType<Button>().Single(b => b.name == "_btnAdd").interactable);

        PlayerInput.Step("tap " + Friends + " UIMyFriends.OnBtnCloseClick");
        Assert.True(EngineLoop.RunUntil(() => !UIMyFriends.Active, 120));
    }

    sealed class Heard : MessageListen
    {
        public readonly List<TextMessage> Messages = new List<TextMessage>();

        public void OnSendMessageStatus(ulong requestId, ErrorCode errorcode)
        {
        }

        public void OnRecvMessage(MessageInfoBase message)
        {
            Messages.Add((TextMessage)message);
        }

        public void OnQueryHistoryMessage(ErrorCode errorcode, string targetId, int remain, List<HistoryMsg> messageList)
        {
        }
    }

    [Fact]
    public void APrivateMessageReachesTheFriendAndStaysInTheChatRecords()
    {
        OpenFriends();
        PlayerInput.Step("tap " + Row + "/_headClick");
        EngineLoop.RunFrames(30);
        PlayerInput.Step("tap HeadMoreOption(Clone)/chat UIMyFriendMoreOption.OnBtnChatClick");
        Assert.True(EngineLoop.RunUntil(() => UIMyPrivateChat.ChatingUid > 0, 300));
        int friend = UIMyPrivateChat.ChatingUid;
        Assert.Contains(friend, game.Player.FriendUids);

        // An empty message is refused with the game's tip and goes nowhere
        PersonalChatRecord record = MyChatMgr.instance.GetPersonalChatByUID(friend);
        int kept = record != null ? record.msgs.Count : 0;
        TopTip before = Object.FindObjectOfType<TopTip>();
        PlayerInput.Step("tap " + Chat + " UIChatFoot.OnBtnEnterClick");
        Assert.True(NewTip(before));

        PlayerInput.Step("type " + Chat + "/chatInput hello friend");
        PlayerInput.Step("tap " + Chat + " UIChatFoot.OnBtnEnterClick");
        Assert.True(EngineLoop.RunUntil(() => Shown(Chat + "/_vlist/content/InnerList/_prefabChatMine(Clone)/text") == "hello friend", 300));
        record = MyChatMgr.instance.GetPersonalChatByUID(friend);
        Assert.Equal(kept + 1, record.msgs.Count);
        Assert.Equal("hello friend", record.msgs.Last().msg);

        // The friend's chat user, logging in, gets the message the chat service held for him
        Heard heard = new Heard();
        IMAPI friendChat = new IMAPI();
        friendChat.Init("key", "secret");
        friendChat.SetMessageListen(heard);
        friendChat.Login(friend.ToString(), "password", string.Empty);
        Assert.True(EngineLoop.RunUntil(() => heard.Messages.Any(m => m.SenderId == game.Player.Uid && m.Content.Contains("hello friend")), 30));
        friendChat.Logout();

        PlayerInput.Step("tap " + Chat + " UIMyPrivateChat.OnBtnCloseClick");
        PlayerInput.Step("tap " + Friends + " UIMyFriends.OnBtnCloseClick");
        Assert.True(EngineLoop.RunUntil(() => !UIMyFriends.Active && UIMyPrivateChat.ChatingUid == 0, 120));
    }

    [Fact]
    public void TheMessageCentreOpensFromTheMenuAndTheMenuCountsTheServersMail()
    {
        int unhandled = game.Player.Mails.Count(m => (int)m["status"] == 0 || (int?)m["isReward"] != 1);
        OpenFromMenu("UI_Menu", "News");
        Assert.True(EngineLoop.RunUntil(() => !Global.locked && UIManager.Instance.IsWinShowing(WinID.UIMessageCenter) && !MessageCenterMgr.Instance.IsRequestingData, 300));
        Assert.Equal(unhandled, MessageCenterMgr.Instance.canHandleMailCount);
        Assert.Equal(unhandled > 0, UIMenu.instance.messageNotice.activeSelf);
        if (unhandled > 0) Assert.Equal(unhandled.ToString(), UIMenu.instance.messageNoticeText.text);

        PlayerInput.Step("tap GlobalCanvas(Clone)/UIMessageCenter(Clone) UIMessageCenter.Close");
        Assert.True(EngineLoop.RunUntil(() => !UIManager.Instance.IsWinShowing(WinID.UIMessageCenter), 120));
    }
}
