using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The fun prop cards: a held police card run and its countdown, a card held by none, whose purchase the player's diamonds
// don't cover, and the umbrella on a friend. The island's entrances to them are buttons that only the prefab lists
// (FunPropEntranceRoot.entrances), and the umbrella's is a friend's island's (ProtectPropEntrance_Friend): each test opens the
// card as its entrance's click does.
[Collection("Main game")]
public class PropsTests
{
    readonly MainGame game;

    public PropsTests(MainGame game)
    {
        this.game = game;
    }

    static T Window<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>().FirstOrDefault(w => w.gameObject.activeInHierarchy);
    }

    // The card's window, as its entrance's click opens it (FunPropEntranceRoot.OnEntranceClick), once the game start's
    // funWay/detail/ has opened the card
    static void OpenCard(FunPropType card)
    {
        FunPropMgr props = MonoSingleton<FunPropMgr>.Instance;
        Assert.True(EngineLoop.RunUntil(() => props.IsFunPropOpen(card), 60 * 10));
        UIFunPropDetail.Show(props.GetFunPropData(card));
    }

    [Fact]
    public void AHeldPoliceCardRunsAndShowsItsCountdown()
    {
        // The player holds one police card, as a reward gives it
        game.Player.Props["police"] = 1;
        Global.userData.FunProp_Police.Value = 1;

        OpenCard(FunPropType.Police);
        UIFunPropUse use = null;
        Assert.True(EngineLoop.RunUntil(() => (use = Window<UIFunPropUse>()) != null, 60 * 3));
        PlayerInput.Step("tap " + MainGame.PathOf(use.transform) + "/ensureBtn");
        FunPropData police = MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Police);
        Assert.True(EngineLoop.RunUntil(() => police.Status == FunPropStatus.Using && Window<UIFunPropUse>() == null, 60 * 5));
        Assert.Equal(0, game.Player.Props["police"]);

        // The running card's window counts down its eight hours and tells its uses
        OpenCard(FunPropType.Police);
        UIFunPropUsing running = null;
        Assert.True(EngineLoop.RunUntil(() => (running = Window<UIFunPropUsing>()) != null, 60 * 3));
        EngineLoop.RunFrame();
        System.TimeSpan left = System.TimeSpan.Parse(running.transform.Find("text_time").GetComponent<Text>().text);
        Assert.InRange(left, System.TimeSpan.FromSeconds(Props.CardTime - 60), System.TimeSpan.FromSeconds(Props.CardTime));
        Assert.Equal(Props.CardCount + "/" + Props.CardCount, running.transform.Find("text_effectiveCount").GetComponent<Text>().text);
        PlayerInput.Step("tap " + MainGame.PathOf(running.transform) + "/closeBtn");
        Assert.True(EngineLoop.RunUntil(() => Window<UIFunPropUsing>() == null, 60 * 3));
    }

    [Fact]
    public void ACardHeldByNoneOpensItsPurchaseAndTooFewDiamondsOpenTheirs()
    {
        Assert.Equal(0, Global.userData.FunProp_Mercy.ValueInt);
        int diamonds = game.Player.Diamond;
        OpenCard(FunPropType.Mercy);
        UIFunPropBuy buy = null;
        Assert.True(EngineLoop.RunUntil(() => (buy = Window<UIFunPropBuy>()) != null, 60 * 3));
        Assert.Equal(Props.CardPrice.ToString(), buy.transform.Find("text_greenBtn").GetComponent<Text>().text);

        PlayerInput.Step("tap " + MainGame.PathOf(buy.transform) + "/ensureBtn");
        UIPayVerify verify = null;
        Assert.True(EngineLoop.RunUntil(() => (verify = Window<UIPayVerify>()) != null && verify.transform.Find("_popup").gameObject.activeSelf, 60 * 3));
        // The smallest diamond pack that covers the card's price
        Assert.Equal("60", verify.transform.Find("_count").GetComponent<Text>().text);
        Assert.Equal(diamonds, game.Player.Diamond);
        Assert.False(game.Player.Props.ContainsKey("mercy"));

        PlayerInput.Step("tap " + MainGame.PathOf(verify.transform) + " UIPayVerify.HidePanel");
        PlayerInput.Step("tap " + MainGame.PathOf(buy.transform) + "/closeBtn");
        Assert.True(EngineLoop.RunUntil(() => Window<UIFunPropBuy>() == null && !verify.transform.Find("_popup").gameObject.activeSelf, 60 * 3));
    }

    // The shop's props tab sells the mini shield for diamonds (the price of the day's lottery task's reward; given here, as
    // its claim gives them). The row opens the trade window: two shields cost more than the diamonds, and its OK sends
    // nothing and shows the shop's diamond tab; one is sold (paycenter/midasPay/: the diamonds go, the shield comes). The
    // reward window's close counts it: the build panel's button shows
    [Fact]
    public void AMiniShieldBoughtInTheShopShowsTheBuildPanelsButton()
    {
        const string row = "UI_Shop(Clone)/_listContent/UI_ShopListItem(Clone)#4", trade = "UI_ShopTrade(Clone)";
        string[] propsTab = { "tap UI_Shop(Clone)/_assets/_left UIShop.OnBtnAssetClick 2", "wait 2", "tap " + row + " UIShopListItem.OnBtnCLick", "wait 1" };
        int diamonds = 0, trades = game.Server.Requests.Count(r => r.Path == "paycenter/midasPay/");
        game.Player.Diamond = Props.MiniShieldPrice;
        Global.userData.Diamond.Value = game.Player.Diamond;
        MainGame.Steps("tap UI_Menu/button UIMenu.ToggleMenu", "wait 1", "tap UI_Menu/menuContainer UIMenu.clickDelegate type=menuEvt targetName=Shop", "wait 3");
        MainGame.Steps(propsTab);
        Assert.Equal("miniShield_1", PlayerInput.Find(row).GetComponent<UIShopListItem>().Prop.pid);
        GameObject window = PlayerInput.Find(trade);
        Assert.True(window.activeInHierarchy);
        Assert.Equal(Props.MiniShieldPrice.ToString(), window.transform.Find("price").GetComponent<Text>().text);

        // Two cost more than the diamonds: the OK sends nothing and the shop shows its diamond tab
        MainGame.Steps("tap " + trade + "/tradeTimes/plus", "tap " + trade + " UIShopTrade.OnBtnTradeClick", "wait 1");
        Assert.False(window.activeInHierarchy);
        Assert.Equal(ShopType.Diamond, PlayerInput.Find("UI_Shop(Clone)/_listContent/UI_ShopListItem(Clone)").GetComponent<UIShopListItem>().Prop.buyType);
        Assert.Equal(trades, game.Server.Requests.Count(r => r.Path == "paycenter/midasPay/"));

        MainGame.Steps(propsTab);
        MainGame.Steps("tap " + trade + " UIShopTrade.OnBtnTradeClick");
        Assert.True(EngineLoop.RunUntil(() => game.Player.Props.ContainsKey("miniShield") && Global.userData.Diamond.Value == diamonds, 60 * 3));
        Assert.Equal(1, game.Player.Props["miniShield"]);
        Assert.Equal(diamonds, game.Player.Diamond);
        MainGame.Steps("tap UI_Shop(Clone) UIShop.OnClose", "wait 2", "tap GlobalCanvas(Clone)/UIDisplayReward(Clone)/Buttons/Close", "wait 2");
        IslandTests.OpenBuildPanel();
        Assert.True(PlayerInput.Find("UIIslandUpgrade(Clone)/miniShieldButton").activeInHierarchy);
        IslandTests.CloseBuildPanel();
    }

    static bool NewTip(TopTip before)
    {
        TopTip tip = Object.FindObjectOfType<TopTip>();
        return tip != null && tip != before;
    }

    // The umbrella's check and use window, as a friend's island's umbrella button opens them, once the island stands
    void GuardSecond()
    {
        CoroutineProxy.Start(MonoSingleton<FunPropMgr>.Instance.OpenConfirmUseProtectProp(game.Server.Players.Second.Uid, FriendProtectPropStatus.Normal));
        UIFunPropUse use = null;
        Assert.True(EngineLoop.RunUntil(() => (use = Window<UIFunPropUse>()) != null, 60 * 3));
        PlayerInput.Step("tap " + MainGame.PathOf(use.transform) + "/ensureBtn");
    }

    [Fact]
    public void AHeldUmbrellaGuardsAFriendOnceAndItsDetailCountsDown()
    {
        Player me = game.Player, second = game.Server.Players.Second;
        FunPropMgr props = MonoSingleton<FunPropMgr>.Instance;
        Assert.True(EngineLoop.RunUntil(() => props.IsFunPropOpen(FunPropType.Protect) && props.protectFriendList.Any(f => f.uid == second.Uid), 60 * 10));
        if (Global.islandData.IsEmpty)
        {
            IslandTests.OpenBuildPanel();
            PlayerInput.Step("tap UIIslandUpgrade(Clone)/buildButtons0");
            Assert.True(EngineLoop.RunUntil(() => !Global.islandData.IsEmpty && !Global.busy, 60 * 10));
            IslandTests.CloseBuildPanel();
        }
        // Two umbrellas held, as a reward gives them
        me.Props["umbrella"] = 2;
        Global.userData.FunProp_Protect.Value = 2;

        GuardSecond();
        Assert.True(EngineLoop.RunUntil(() => me.Guarding == second.Uid && Window<UIFunPropUse>() == null, 60 * 5));
        Assert.Equal(1, me.Props["umbrella"]);
        Assert.True(props.IsFriendProtectByMe(second.Uid));

        // A friend under the player's umbrella is refused a second by the use window: the game's tip, nothing sent
        int used = game.Server.Requests.Count(r => r.Path == "funWay/useUmbrella/");
        TopTip before = Object.FindObjectOfType<TopTip>();
        GuardSecond();
        Assert.True(EngineLoop.RunUntil(() => NewTip(before), 60 * 3));
        Assert.Equal(used, game.Server.Requests.Count(r => r.Path == "funWay/useUmbrella/"));
        UIManager.Instance.CloseWin(WinID.UIFunPropUse);

        // The umbrella over him in detail (funWay/getUserDetail/): its eight hours counting down
        CoroutineProxy.Start(props.ShowProtectDetail(second.Uid));
        UIFunPropUsing running = null;
        Assert.True(EngineLoop.RunUntil(() => (running = Window<UIFunPropUsing>()) != null, 60 * 3));
        EngineLoop.RunFrame();
        System.TimeSpan left = System.TimeSpan.Parse(running.transform.Find("text_time").GetComponent<Text>().text);
        Assert.InRange(left, System.TimeSpan.FromSeconds(Props.CardTime - 60), System.TimeSpan.FromSeconds(Props.CardTime));
        PlayerInput.Step("tap " + MainGame.PathOf(running.transform) + "/closeBtn");
        Assert.True(EngineLoop.RunUntil(() => Window<UIFunPropUsing>() == null, 60 * 3));
    }

    // The SOS to a friend for his umbrella, once a day: a second is refused by the server, with the game's tip
    [Fact]
    public void AFriendIsAskedForHisUmbrellaOnceADay()
    {
        Player me = game.Player, second = game.Server.Players.Second;
        FunPropMgr props = MonoSingleton<FunPropMgr>.Instance;
        Assert.True(EngineLoop.RunUntil(() => props.IsFunPropOpen(FunPropType.Protect), 60 * 10));
        int asked = game.Server.Requests.Count(r => r.Path == "funWay/sendSos/");
        CoroutineProxy.Start(props.AskForProtect(second.Uid));
        Assert.True(EngineLoop.RunUntil(() => second.AskedBy.Contains(me.Uid) && !props.canAskForProtectToday, 60 * 3));

        TopTip before = Object.FindObjectOfType<TopTip>();
        CoroutineProxy.Start(props.AskForProtect(second.Uid));
        Assert.True(EngineLoop.RunUntil(() => NewTip(before), 60 * 3));
        Assert.Equal(asked + 2, game.Server.Requests.Count(r => r.Path == "funWay/sendSos/"));
    }
}

// The mercy accepted: a target whose mercy card runs offers its money for sparing him. Its own launch: the attack's result
// panel shows the mercy's icon, which the prefab's icon list holds at the mercy's code and a blank list lacks, so the attack
// can't end on placeholders
[CollectionDefinition("Mercy target")]
public class MercyTargetCollection : ICollectionFixture<MercyTarget>
{
}

public sealed class MercyTarget : KnownPlayer
{
    public MercyTarget() : base((player, second) =>
    {
        GameServer.Friends.MakeFriends(player, second);
        second.Props["mercy"] = 1;
        Props.UseCard(new Request { Form = { ["type"] = "mercy" } }, second);
    })
    {
    }
}

[Collection("Mercy target")]
public class MercyTests
{
    readonly MercyTarget game;

    public MercyTests(MercyTarget game)
    {
        this.game = game;
    }

    // The building's tap opens the mercy's window, whose OK spends the attack on that money (funWay/acceptMercy/) and hits nothing
    [Fact]
    public void AnAttackOnAPlayerWhoseMercyRunsIsSparedForItsMoney()
    {
        Player me = game.Player, second = game.Server.Players.Second;
        AttackTests.FirePrize(game.Server, me);
        int building = AttackTests.StandingBuilding(second);
        long money = me.Money + Props.MercyMoney(second);

        PlayerInput.Step("tap AttackSelect/buttons" + building);
        UIMercyConfirm mercy = null;
        Assert.True(EngineLoop.RunUntil(() => (mercy = Object.FindObjectOfType<UIMercyConfirm>()) != null && mercy.gameObject.activeInHierarchy, 60 * 10));
        PlayerInput.Step("tap " + MainGame.PathOf(mercy.transform) + "/okButton");
        Assert.True(EngineLoop.RunUntil(() => me.Money == money, 60 * 10));
        Assert.Equal(1f, second.Hps[building]);
        Assert.Equal(Props.CardCount - 1, second.CardUses["mercy"]);
        Assert.Equal(0, me.Fire);
    }
}
