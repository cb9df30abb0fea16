using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The fun prop cards: a held police card run and its countdown, and a card held by none, whose purchase the player's diamonds
// don't cover. The island's entrances to them are buttons that only the prefab lists (FunPropEntranceRoot.entrances), so a
// blank island has none: each test opens the card as an entrance's click does.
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
        OpenCard(FunPropType.Mercy);
        UIFunPropBuy buy = null;
        Assert.True(EngineLoop.RunUntil(() => (buy = Window<UIFunPropBuy>()) != null, 60 * 3));
        Assert.Equal(Props.CardPrice.ToString(), buy.transform.Find("text_greenBtn").GetComponent<Text>().text);

        PlayerInput.Step("tap " + MainGame.PathOf(buy.transform) + "/ensureBtn");
        UIPayVerify verify = null;
        Assert.True(EngineLoop.RunUntil(() => (verify = Window<UIPayVerify>()) != null && verify.transform.Find("_popup").gameObject.activeSelf, 60 * 3));
        // The smallest diamond pack that covers the card's price
        Assert.Equal("60", verify.transform.Find("_count").GetComponent<Text>().text);
        Assert.Equal(0, game.Player.Diamond);
        Assert.False(game.Player.Props.ContainsKey("mercy"));

        PlayerInput.Step("tap " + MainGame.PathOf(verify.transform) + " UIPayVerify.HidePanel");
        PlayerInput.Step("tap " + MainGame.PathOf(buy.transform) + "/closeBtn");
        Assert.True(EngineLoop.RunUntil(() => Window<UIFunPropBuy>() == null && !verify.transform.Find("_popup").gameObject.activeSelf, 60 * 3));
    }
}
