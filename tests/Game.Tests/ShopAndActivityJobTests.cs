using System.Linq;
using GameServer;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The shop, VIP and activity jobs from the main game, by the README's lines: the shop's packs and a purchase on the billing
// stand-in, the VIP card, the online lottery's draws left, the seven days' countdown and the task centre (its sign-in tab,
// the day's tasks and the main mission).
[Collection("Main game")]
public class ShopAndActivityJobTests
{
    const string Shop = "UI_Shop(Clone)", Row = Shop + "/_listContent/UI_ShopListItem(Clone)", Activities = "ActivityCenter(Clone)/actList/ActButton(Clone)";

    readonly MainGame game;

    public ShopAndActivityJobTests(MainGame game)
    {
        this.game = game;
    }

    // The active object at a path as screen prints it (found as a tap finds it, making no part of a placeholder)
    static GameObject At(string path)
    {
        GameObject found = PlayerInput.Find(path);
        return found != null && found.activeInHierarchy ? found : null;
    }

    // The step shows a tip that wasn't there before it
    internal static bool ShowsATip(string step)
    {
        TopTip before = UnityEngine.Object.FindObjectOfType<TopTip>();
        PlayerInput.Step(step);
        return EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<TopTip>() != null && UnityEngine.Object.FindObjectOfType<TopTip>() != before, 300);
    }

    // The game refuses the step: its tip shows, and nothing is asked of the server at the path
    void Refuses(string step, string path)
    {
        int asked = Requests(path);
        Assert.True(ShowsATip(step));
        Assert.Equal(asked, Requests(path));
    }

    // The activity centre's button, once the centre shows (it comes up a while after the main game)
    static void TapActivity(string button)
    {
        Assert.True(EngineLoop.RunUntil(() => ActivityCenter.mInstance.Visible && !ActivityCenter.mInstance.isPlayingInit && At(button) != null, 60 * 30));
        MainGame.Steps("tap " + button);
    }

    static void OpenTheShop()
    {
        MainGame.Steps("tap UI_Menu/button UIMenu.ToggleMenu", "wait 1", "tap UI_Menu/menuContainer UIMenu.clickDelegate type=menuEvt targetName=Shop");
        Assert.True(EngineLoop.RunUntil(() => UIShop.active && !Global.locked && At(Row + "#4") != null, 600));
    }

    static void CloseTheShop()
    {
        MainGame.Steps("tap " + Shop + " UIShop.OnClose", "wait 2");
        Assert.False(UIShop.active);
    }

    int Requests(string path)
    {
        return game.Server.Requests.Count(r => r.Path == path);
    }

    [Fact]
    public void TheShopListsItsPacksAndAPurchaseOnTheBillingStandInIsNeverDelivered()
    {
        int diamonds = game.Player.Diamond;
        OpenTheShop();
        // The diamond tab: the stand-in's packs of diamonds and the VIP card
        Assert.Equal(new[] { "diamond_60", "diamond_300", "diamond_680", "vip_30" }, UnityEngine.Object.FindObjectsOfType<UIShopListItem>().Select(r => r.Prop.pid));

        // The billing stand-in answers unpaid: the game says so and nothing is delivered
        Assert.True(ShowsATip("tap " + Row + " UIShopListItem.OnBtnCLick"));
        Assert.False(PayController.LoadingActive);
        Assert.Equal(diamonds, Global.userData.Diamond.ValueInt);
        Assert.Equal(diamonds, game.Player.Diamond);

        // A money pack that costs more diamonds than the player holds is refused before any trade, and the diamond tab shows
        MainGame.Steps("tap " + Shop + "/_assets/_left UIShop.OnBtnAssetClick 1", "wait 2");
        UIShopListItem dearest = UnityEngine.Object.FindObjectsOfType<UIShopListItem>().Last();
        Assert.True(int.Parse(dearest.Prop.price) > diamonds);
        Refuses("tap " + Row + "#3 UIShopListItem.OnBtnCLick", "paycenter/midasPay/");
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<UIShopListItem>().Any(r => r.Prop.pid == "vip_30"), 300));
        CloseTheShop();
    }

    [Fact]
    public void TheVipCardShowsThePlayersStatusAndItsPurchaseIsNeverDelivered()
    {
        OpenTheShop();
        MainGame.Steps("tap " + Row + "#4 UIShopListItem.OnBtnCheckClick");
        Assert.True(EngineLoop.RunUntil(() => UIVIP.visible && !Global.locked && At("UI_VIP(Clone)/loading") == null, 300));
        // No VIP days are left to show: the player is no VIP, and the game start asked no VIP reward
        Assert.Equal(VIPStatus.notVIP, Global.userData.Vip.Status);
        Assert.DoesNotContain(game.Server.Requests, r => r.Path == "props/reward/");
        Assert.False(At("UI_VIP(Clone)").transform.Find("vipLeft").gameObject.activeSelf);

        // The card is ordered from the server, then paid on the billing stand-in, which answers unpaid
        int orders = Requests("paycenter/order/");
        Assert.True(ShowsATip("tap UI_VIP(Clone)/buy"));
        Assert.Equal(orders + 1, Requests("paycenter/order/"));
        Assert.Equal(VIPStatus.notVIP, Global.userData.Vip.Status);
        Assert.False(game.Player.Props.ContainsKey("vip"));

        // Closing the card goes back to the shop it came from
        MainGame.Steps("tap UI_VIP(Clone) UIVIP.HidePanel");
        Assert.True(EngineLoop.RunUntil(() => UIShop.active && !Global.locked, 300));
        CloseTheShop();
    }

    [Fact]
    public void TheOnlineLotteryOpensWithTheDrawsTheServerLeavesToday()
    {
        TapActivity(Activities + "#2/content/Button");
        Assert.True(EngineLoop.RunUntil(() => OnlineData.isDataBack && At("UI_Online(Clone)/_lotteryBtn") != null, 300));
        Assert.Equal(OnlineData.MaxPlayCount - game.Player.DrawsToday, OnlineData.leftCount);
        MainGame.Steps("tap UI_Online(Clone)/_closeBtn", "wait 2");
        Assert.Null(At("UI_Online(Clone)/_lotteryBtn"));
    }

    [Fact]
    public void TheSevenDaysPanelCountsDownTheServersSevenDays()
    {
        TapActivity(Activities + "#3/content/Button");
        Text left = null;
        Assert.True(EngineLoop.RunUntil(() => (left = At("SevenDaysStarPanel/remainDay")?.GetComponent<Text>()) != null && left.text.Contains(":"), 300));
        // " HHH:MM:SS" left of the player's first seven days, which began at the sign-in
        int hours = int.Parse(left.text.Trim().Split(':')[0]);
        Assert.InRange(hours, 160, 167);

        MainGame.Steps("tap SevenDaysStarPanel/CloseObj SevenDaysStarPanel.OnBtnBackHide", "wait 2");
        Assert.Null(At("SevenDaysStarPanel"));
    }

    // The online box's first box opens from its button at once, its reward reaching the purse through the reward window's
    // close, and the button counts down to the next; a tap before then is refused with the game's tip
    [Fact]
    public void TheOnlineBoxOpensItsFirstBoxAndRefusesTheNextBeforeItsTime()
    {
        string box = DungeonTests.ActButton("box");
        TapActivity(box);
        Assert.True(EngineLoop.RunUntil(() => game.Player.BoxesToday == 1, 300));
        Assert.True(EngineLoop.RunUntil(() => At(box.Replace("content/Button", "time")).GetComponent<Text>().text.StartsWith("00:0" + (GameServer.Activities.BoxMinutes - 1)), 300));
        var purse = Global.userData.Money.Value;
        ClosesTheReward();
        Assert.True(Global.userData.Money.Value > purse);
        Refuses("tap " + box, "action/reward/");
        Assert.Equal(1, game.Player.BoxesToday);
    }

    // The task centre's side button opens it on its tasks' page, its tabs, pages and close found by their names; the close
    // closes it
    [Fact]
    public void TheTaskCentreOpensOnItsTasksPageAndItsCloseClosesIt()
    {
        TapActivity(DungeonTests.ActButton("task"));
        Assert.True(EngineLoop.RunUntil(() => At(Centre + "/Close") != null, 300));
        Assert.NotNull(At(Centre + "/TabGroup/Recall"));
        Assert.NotNull(At(Centre + "/Content/Task"));
        Assert.Null(At(Centre + "/Content/Sign"));
        MainGame.Steps("tap " + Centre + "/Close", "wait 2");
        Assert.False(UIManager.Instance.IsWinShowing(WinID.UITaskCenter));
    }

    const string Centre = "GlobalCanvas(Clone)/UITaskCenter(Clone)/Container", Close = "GlobalCanvas(Clone)/UIDisplayReward(Clone)/Buttons/Close";

    // The reward window shows; its close puts the reward in the purse
    void ClosesTheReward()
    {
        Assert.True(EngineLoop.RunUntil(() => At(Close) != null, 300));
        MainGame.Steps("tap " + Close, "wait 2");
        Assert.Equal(game.Player.Money, Global.userData.Money.Value);
        Assert.Equal(game.Player.Diamond, Global.userData.Diamond.ValueInt);
    }

    // The sign-in tab (the tab group's second tab) claims today's reward once, its claim then locked; after a sign-in the
    // day's sign-in task is done and its row pays; the day's award is refused while a task is unclaimed
    [Fact]
    public void TheSignInTabClaimsTodaysRewardAndTheDaysTaskPaysAfterASignIn()
    {
        TapActivity(DungeonTests.ActButton("task"));
        Assert.True(EngineLoop.RunUntil(() => At(Centre + "/Close") != null, 300));
        MainGame.Steps("tap " + Centre + "/TabGroup/buttons1/button", "wait 2");
        Assert.Null(At(Centre + "/Content/Task"));
        MainGame.Steps("tap " + Centre + "/Content/Sign/_btnClaim TaskCenterContentSign.OnCollectClick");
        ClosesTheReward();
        Assert.True(game.Player.SignedToday);
        int claims = Requests("action/reward/");
        MainGame.Steps("tap " + Centre + "/Content/Sign/_btnClaim TaskCenterContentSign.OnCollectClick", "wait 1");
        Assert.Equal(claims, Requests("action/reward/"));
        MainGame.Steps("tap " + Centre + "/Close", "wait 2");

        MainGame.SignInAgain();
        TapActivity(DungeonTests.ActButton("task"));
        const string Task = Centre + "/Content/Task/DailyTask/Scroll/content/InnerList/_itemPrefab(Clone)";
        Assert.True(EngineLoop.RunUntil(() => At(Task + "/btn") != null, 300));
        Assert.Equal("1/1", MainGame.Text(Task + "/proportion"));
        Refuses("tap " + Centre + "/Content/Task/DailyTask/DayAward/Get", "task/reward/");
        MainGame.Steps("tap " + Task + "/btn UIDailyTaskItem.OnBtnClick");
        ClosesTheReward();
        Assert.Contains("daiyBouns", game.Player.TasksClaimedToday);
        MainGame.Steps("tap " + Centre + "/Close", "wait 2");
    }

    // The main mission, its money gained (as the wheel would pay it), shows done at the next sign-in: its tip opens the task
    // centre, whose claim pays the mission's diamonds once (the button is off until the claim is shown)
    [Fact]
    public void TheMainMissionDoneShowsItsTipAndItsClaimPaysItsDiamondsOnce()
    {
        const string Tip = "ActivityCenter(Clone)/extList/ActButton(Clone)/AttachingPoint/MainMissionTips(Clone)";
        const string Claim = "tap " + Centre + "/Content/Task/MainMission/Content/Button";
        game.Player.Money += 5000 * game.Player.MainMission;
        MainGame.SignInAgain();
        Assert.True(EngineLoop.RunUntil(() => At(Tip) != null && !Global.busy, 600));
        int mission = game.Player.MainMission, diamonds = game.Player.Diamond, asked = Requests("task/mainReward");
        MainGame.Steps("tap " + Tip);
        Assert.True(EngineLoop.RunUntil(() => At(Centre + "/Content/Task/MainMission/Content/Button") != null, 300));
        MainGame.Steps(Claim, "wait 1", Claim);
        ClosesTheReward();
        Assert.Equal(asked + 1, Requests("task/mainReward"));
        Assert.Equal(mission + 1, game.Player.MainMission);
        Assert.Equal(diamonds + 10 * mission, game.Player.Diamond);
        MainGame.Steps("tap " + Centre + "/Close", "wait 2");
    }

    // Pieces from mail (the push, which the stand-in hasn't, given through the game's handler) fly into the activity centre:
    // a count of none holds up no later piece, whose window shows its count and closes by its button
    [Fact]
    public void APieceOfNoneFromMailHoldsUpNoLaterPieceFlyingIntoTheActivityCentre()
    {
        Assert.True(EngineLoop.RunUntil(() => UIPuzzle.mPuzzleData != null && UIPuzzle.mPuzzleData.assetbundle != null && !Global.busy, 600));
        UIPuzzle.mPuzzleData.ParsePiece(JsonMapper.ToObject("{\"picArr\":[{\"1\":0}]}"));
        Assert.True(EngineLoop.RunUntil(() => !Global.locked, 300));
        UIPuzzle.mPuzzleData.ParsePiece(JsonMapper.ToObject("{\"picArr\":[{\"2\":1}]}"));
        Assert.True(EngineLoop.RunUntil(() => At("UI_PuzzlePieceGet(Clone)/count") != null && MainGame.Text("UI_PuzzlePieceGet(Clone)/count") == "X 1", 600));
        MainGame.Steps("tap UI_PuzzlePieceGet(Clone)/btnClose", "wait 2");
        Assert.True(EngineLoop.RunUntil(() => !Global.locked, 300));
    }

    // The discount opens the shop on its diamond tab and the privilege its platform's window; the first purchase offer is
    // listed, but the game shows it from the second island on
    [Fact]
    public void TheDiscountOpensTheShopsDiamondTabAndThePrivilegeItsWindow()
    {
        string discount = DungeonTests.ActButton("discount");
        Assert.True(ActivityModule.instance.HaveActivity("firstPay"));
        Assert.Null(ActivityCenter.mInstance.GetActButton("firstPay"));
        TapActivity(discount);
        Assert.True(EngineLoop.RunUntil(() => UIShop.active && !Global.locked && At(Row + "#4") != null, 600));
        Assert.Contains("diamond_60", UnityEngine.Object.FindObjectsOfType<UIShopListItem>().Select(r => r.Prop.pid));
        CloseTheShop();

        TapActivity(DungeonTests.ActButton("privilege"));
        Assert.True(EngineLoop.RunUntil(() => At("UI_BenefitQQ(Clone)/popUp") != null, 300));
        MainGame.Steps("tap UI_BenefitQQ(Clone) UIBenefitQQ.Hide", "wait 2");
        Assert.Null(At("UI_BenefitQQ(Clone)/popUp"));
    }
}
