using System;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Attacks and steals on the second player, each started as the wheel's prize starts it (the spin's data from the server's
// prize), played by the player's taps to the result and back to the main screen.
[Collection("Main game")]
public class AttackTests
{
    const string Confirm = "ConfirmPanel(Clone)/confirmButton", ShareToggle = "ConfirmPanel(Clone)/shareToggle";

    readonly MainGame game;

    public AttackTests(MainGame game)
    {
        this.game = game;
    }

    Player Second
    {
        get { return game.Server.Players.Second; }
    }

    // The spin's data of a fire or steal prize, as the server's spin answers it
    static JsonData Prize(Server server, Player player, string type)
    {
        JsonObject data = new JsonObject();
        GameServer.Attack.Prize(new GameServer.Request { Players = server.Players }, player, type, 1, data);
        return JsonMapper.ToObject(data.ToJsonString());
    }

    // As the wheel does on a fire prize (Wheel.ParseData, then WheelEffect), up to the target's buildings to pick
    internal static void FirePrize(Server server, Player player)
    {
        AttackController.Instance.Initialize(Prize(server, player, "fire"), 1, 1);
        AttackController.Instance.MoveToAttack();
        Assert.True(EngineLoop.RunUntil(() => AttackController.Instance.Status == AttackStatus.Ready && AttackSelect.Visible, 60 * 30));
    }

    // The first building standing on the second player's island and on the island the attack shows, once its button shows
    internal static int StandingBuilding(Player second)
    {
        IslandData shown = Global.attackIsland.data;
        int building = Enumerable.Range(0, Player.BuildingCount).First(i => second.Levels[i] > 0 && second.Hps[i] > 0 && shown.GetBuildingStatus(i) != BuildingStatus.Destroy);
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("AttackSelect").transform.Find("buttons" + building).gameObject.activeSelf, 60 * 5));
        return building;
    }

    // The result's confirm, without sharing, and the way back to the main screen
    void ConfirmAndBack()
    {
        if (ConfirmPanel.Instance.shareToggle.isOn) PlayerInput.Step("tap " + ShareToggle);
        PlayerInput.Step("tap " + Confirm);
        Assert.True(EngineLoop.RunUntil(() => Global.camera.status == CameraStatus.Play && AttackController.Instance.Status == AttackStatus.Inactive && !ConfirmPanel.Visible, 60 * 30));
    }

    [Fact]
    public void AShotAtTheSecondPlayersBuildingDamagesItAndPaysItsPrice()
    {
        FirePrize(game.Server, game.Player);
        int building = StandingBuilding(Second);
        float hp = Second.Hps[building];
        long money = game.Player.Money, reward = Islands.Price(Second.IslandId, building, Second.Levels[building]);

        PlayerInput.Step("tap AttackSelect/buttons" + building);
        Assert.True(EngineLoop.RunUntil(() => ConfirmPanel.Visible, 60 * 30));
        Assert.Equal(Utils.ShortenNick(Second.Name, 4), GameObject.Find("AttackTargetUser").transform.Find("nick").GetComponent<Text>().text);
        Assert.Equal(hp > 0.5f ? 0.5f : 0, Second.Hps[building]);
        Assert.Equal(Second.Hps[building], Global.attackIsland.data.buildingHps[building]);
        Assert.Equal(money + reward, game.Player.Money);
        Assert.Equal(game.Player.Money, Global.userData.Money.Value);
        ConfirmAndBack();
        Assert.Equal(0, game.Player.Fire);
    }

    [Fact]
    public void AShieldedTargetsShieldTakesTheShotAndTheBrokenShieldShows()
    {
        Second.Shield = 1;
        FirePrize(game.Server, game.Player);
        int building = StandingBuilding(Second);
        float hp = Second.Hps[building];
        long money = game.Player.Money;

        PlayerInput.Step("tap AttackSelect/buttons" + building);
        Assert.True(EngineLoop.RunUntil(() => AttackController.Instance.Status == AttackStatus.Flying && Global.attackIsland.shield.gameObject.activeSelf, 60 * 10));
        // The shell meets the shield: its trigger's report, which the engine stand-in's blank shapes can't make
        PlayerInput.Step("tap AttackIsland AttackActionMgr.OnShellDefended");
        Assert.True(EngineLoop.RunUntil(() => ConfirmPanel.Visible, 60 * 30));
        Assert.True(GameObject.Find("AttackTargetUser").transform.Find("shield1").gameObject.activeSelf);
        Assert.Equal(0, Second.Shield);
        Assert.Equal(hp, Second.Hps[building]);
        Assert.True(game.Player.Money > money);
        ConfirmAndBack();
    }

    [Fact]
    public void AShotAtABuildingDestroyedSinceThePrizeIsRefusedAndItsButtonGoes()
    {
        FirePrize(game.Server, game.Player);
        int building = StandingBuilding(Second);
        float hp = Second.Hps[building];
        Second.Hps[building] = 0;   // another raid has destroyed it since
        try
        {
            PlayerInput.Step("tap AttackSelect/buttons" + building);
            Assert.True(EngineLoop.RunUntil(() => Global.attackIsland.data.GetBuildingStatus(building) == BuildingStatus.Destroy && AttackSelect.Visible, 60 * 10));
            Assert.Equal(AttackStatus.Ready, AttackController.Instance.Status);
            Assert.Equal(1, game.Player.Fire);
            EngineLoop.RunFrames(60 * 3);
            Assert.False(GameObject.Find("AttackSelect").transform.Find("buttons" + building).gameObject.activeSelf);
        }
        finally
        {
            Second.Hps[building] = hp;
        }
        PlayerInput.Step("tap AttackSelect/buttons" + StandingBuilding(Second));
        Assert.True(EngineLoop.RunUntil(() => ConfirmPanel.Visible, 60 * 30));
        ConfirmAndBack();
    }

    [Fact]
    public void AStealTakesAQuarterOfTheRaidedPlayersMoneyAndShowsIt()
    {
        // As the wheel does on a steal prize (Wheel.ParseData, then WheelEffect)
        JsonData data = Prize(game.Server, game.Player, "steal");
        IslandData[] islands = new IslandData[3];
        for (int i = 0; i < 3; i++)
        {
            islands[i] = new IslandData();
            islands[i].Parse(data["stealTarget"][i]);
        }
        EventCenter.Invoke("StealInitialize");
        EventCenter.Invoke("Steal", islands);
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("StealSelect") != null && GameObject.Find("StealSelect").transform.Find("buttons1").gameObject.activeSelf, 60 * 30));
        // The second island's player (the server's other players in turn: Second while he is the only one)
        Player raided = game.Server.Players.Find(game.Player.StealTargets[1]);
        long money = game.Player.Money, raidedMoney = raided.Money, taken = raidedMoney / GameServer.Attack.StealShare;

        PlayerInput.Step("tap StealSelect/buttons1");
        Assert.True(EngineLoop.RunUntil(() => ConfirmPanel.Visible, 60 * 30));
        Assert.Equal(taken.ShortenMoney(), Global.stealIslands[1].transform.Find("stealMoney(Clone)/moneyText").GetComponent<Text>().text);
        Assert.Equal(raidedMoney - taken, raided.Money);
        Assert.Equal(money + taken, game.Player.Money);
        Assert.Equal(game.Player.Money, Global.userData.Money.Value);
        if (ConfirmPanel.Instance.shareToggle.isOn) PlayerInput.Step("tap " + ShareToggle);
        PlayerInput.Step("tap " + Confirm);
        Assert.True(EngineLoop.RunUntil(() => Global.camera.status == CameraStatus.Play && !ConfirmPanel.Visible && GameObject.Find("StealSelect") == null, 60 * 30));
    }
}
