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
        Text text = Object.FindObjectsOfType<Text>().FirstOrDefault(t => MainGame.PathOf(t.transform) == path);
        return text != null ? text.text : null;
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
        // The one row left: the search's (the tab's recommended players go)
        UIMyNewFriend[] rows = null;
        Assert.True(EngineLoop.RunUntil(() => !Global.loadingActive && (rows = Object.FindObjectsOfType<UIMyNewFriend>().Where(r => r.gameObject.activeInHierarchy).ToArray()).Length == 1, 300));

        PlayerInput.Step("tap " + MainGame.PathOf(rows[0].transform.parent) + "/" + PlayerInput.Named(rows[0].transform) + "/_btnAdd UIMyNewFriend.OnBtnAddClick");
        Assert.True(EngineLoop.RunUntil(() => stranger.Requests.Contains(game.Player.Uid), 300));
        Assert.False(Object.FindObjectsOfType<Button>().Single(b => b.name == "_btnAdd").interactable);

        PlayerInput.Step("tap " + Friends + " UIMyFriends.OnBtnCloseClick");
        Assert.True(EngineLoop.RunUntil(() => !UIMyFriends.Active, 120));
    }

    internal sealed class Heard : MessageListen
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

    // The friend's client: a chat user of the same service
    internal static IMAPI ChatUser(int uid, Heard heard)
    {
        IMAPI user = new IMAPI();
        user.Init("key", "secret");
        user.SetMessageListen(heard);
        user.Login(uid.ToString(), "password", string.Empty);
        return user;
    }

    // The texts shown at the path, one for each of same-named objects there
    static List<string> AllShown(string path)
    {
        return Object.FindObjectsOfType<Text>().Where(t => MainGame.PathOf(t.transform) == path).Select(t => t.text).ToList();
    }

    // The friend's message lights the chat tab; the private chat opens from his row's head, whose options offer the chat and
    // no add (he is a friend already)
    [Fact]
    public void AFriendsMessageLightsTheChatTabAndThePrivateChatShowsItAndSendsTheReply()
    {
        const string rows = Chat + "/_vlist/content/InnerList/";
        Player second = game.Server.Players.Second;
        Heard heard = new Heard();
        IMAPI friendChat = ChatUser(second.Uid, heard);
        string ext = Utils.EncodeChatData("{\"nick\":\"Second\",\"sex\":\"m\",\"recordTime\":1700000000}");
        ulong requestId = 0;
        friendChat.SendTextMessage(game.Player.Uid.ToString(), ChatType.ChatType_PersonalChat, "{\"msg\":\"hello from Second\",\"ext\":\"" + ext + "\"}", ref requestId);
        Assert.True(EngineLoop.RunUntil(() => MyChatMgr.instance.PersonalChatHasNewMsg(second.Uid), 30));
        friendChat.Logout();

        OpenFriends();
        PlayerInput.Step("tap " + Friends + "/tab UIMyFriendsTab.OnTabClick 2");
        Assert.True(EngineLoop.RunUntil(() => PlayerInput.Find(Friends + "/content/chatListPref(Clone)") != null, 60));
        Assert.True(PlayerInput.Find(Friends + "/tab/_notices1").activeInHierarchy);
        Assert.False(PlayerInput.Find(Friends + "/content/chatListPref(Clone)/_noChats").activeInHierarchy);

        MainGame.Steps("tap " + Friends + "/tab UIMyFriendsTab.OnTabClick 1", "wait 1", "tap " + Row + "/_headClick", "wait 1");
        Assert.False(PlayerInput.Find("HeadMoreOption(Clone)/add").activeInHierarchy);
        MainGame.Steps("tap HeadMoreOption(Clone)/chat UIMyFriendMoreOption.OnBtnChatClick");
        Assert.True(EngineLoop.RunUntil(() => AllShown(rows + "_prefabChatOthers(Clone)/text").Contains("hello from Second"), 300));
        Assert.Equal("Second", Shown(Chat + "/_nick"));

        // An empty message is refused with the game's tip and goes nowhere
        PersonalChatRecord record = MyChatMgr.instance.GetPersonalChatByUID(second.Uid);
        int kept = record.msgs.Count;
        TopTip before = Object.FindObjectOfType<TopTip>();
        PlayerInput.Step("tap " + Chat + " UIChatFoot.OnBtnEnterClick");
        Assert.True(NewTip(before));
        Assert.Equal(kept, record.msgs.Count);

        // The reply, as the private chat's input bar sends it, shows in the window and stays in the records; the chat
        // service holds it for the friend until his login
        Assert.True(MyChatMgr.instance.SendMessagePersonal("hello Second"));
        Assert.True(EngineLoop.RunUntil(() => AllShown(rows + "_prefabChatMine(Clone)/text").Contains("hello Second"), 300));
        Assert.Equal("hello Second", MyChatMgr.instance.GetPersonalChatByUID(second.Uid).msgs.Last().msg);
        friendChat = ChatUser(second.Uid, heard);
        Assert.True(EngineLoop.RunUntil(() => heard.Messages.Any(m => m.SenderId == game.Player.Uid && m.Content.Contains("hello Second")), 30));
        friendChat.Logout();

        PlayerInput.Step("tap " + Chat + " UIMyPrivateChat.OnBtnCloseClick");
        PlayerInput.Step("tap " + Friends + " UIMyFriends.OnBtnCloseClick");
        Assert.True(EngineLoop.RunUntil(() => !UIMyFriends.Active && UIMyPrivateChat.ChatingUid == 0, 120));
    }

    // The private chat's bar sends by the world chat's type on a blank prefab: a typed message with no speaker opens the
    // speaker's quick purchase, which sells one for the diamonds of the day's lottery task (given here, as its claim gives
    // them; paycenter/midasPay/); the send then spends it (props/use/) and the message reaches the world room
    [Fact]
    public void AWorldMessageWithNoSpeakerOpensItsQuickPurchaseAndTheBoughtSpeakerSendsIt()
    {
        const string buy = "QuickBuyProp(Clone)";
        Heard heard = new Heard();
        IMAPI friendChat = ChatUser(game.Server.Players.Second.Uid, heard);
        friendChat.JoinChatRoom(MyChatMgr.instance.GetRoomId(MyChatMgr.RoomType.global));
        game.Player.Diamond = Props.QuickPropPrice;
        Global.userData.Diamond.Value = game.Player.Diamond;
        OpenFriends();
        MainGame.Steps("tap " + Row + "/_headClick", "wait 1", "tap HeadMoreOption(Clone)/chat UIMyFriendMoreOption.OnBtnChatClick", "wait 2",
            "tap " + Chat + " UIChatFoot.OnBtnEnterClick", "type " + Chat + "/chatInput hello world", "tap " + Chat + " UIChatFoot.OnBtnEnterClick", "wait 3");
        Assert.Equal(Props.QuickPropPrice.ToString(), Shown(buy + "/price"));
        Assert.Equal("1", Shown(buy + "/tradeTimes/num"));

        MainGame.Steps("tap " + buy + "/buyButton");
        const string close = "GlobalCanvas(Clone)/UIDisplayReward(Clone)/Buttons/Close";
        Assert.True(EngineLoop.RunUntil(() => Global.userData.Diamond.ValueInt == 0 && PlayerInput.Find(close) != null && PlayerInput.Find(close).activeInHierarchy, 60 * 3));
        Assert.Equal(1, game.Player.Props["speaker"]);
        MainGame.Steps("tap " + close, "wait 2", "tap " + Chat + " UIChatFoot.OnBtnEnterClick");
        Assert.True(EngineLoop.RunUntil(() => heard.Messages.Any(m => m.SenderId == game.Player.Uid && m.Content.Contains("hello world")), 60 * 3));
        friendChat.Logout();
        Assert.Equal(0, game.Player.Props["speaker"]);
        Assert.Equal(0, Global.userData.Speaker.ValueInt);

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
