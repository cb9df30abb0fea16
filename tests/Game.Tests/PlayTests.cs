using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

// The player's properties, the island and attack data, and the wheel, through the game's own parsers.
public class PlayTests
{
    // A login reply as GameController.OnLoginSuccess hands it to the parsers.
    const string Login = "{\"uid\":7,\"name\":\"isle\",\"money\":1000,\"diamond\":20,\"planetCount\":3," +
        "\"props\":{\"heart\":4,\"fish\":9,\"vip\":259300}," +
        "\"zhuanpan\":{\"tili\":3,\"maxTili\":50,\"recover\":5,\"vipRecover\":8,\"info\":[" +
        "{\"id\":1,\"type\":\"money\",\"value\":300},{\"id\":2,\"type\":\"tili\",\"value\":10}," +
        "{\"id\":3,\"type\":\"money\",\"value\":9000},{\"id\":4,\"type\":\"fire\",\"value\":1}]}," +
        "\"planet\":{\"cur_planet\":2,\"shield\":2,\"star\":40,\"building\":[" +
        "{\"lv\":5,\"hp\":1},{\"lv\":5,\"hp\":1},{\"lv\":3,\"hp\":0.5},{\"lv\":5,\"hp\":1},{\"lv\":0,\"hp\":0}]}}";

    static JsonData LogIn()
    {
        EngineLoop.Reset();
        Global.Reset();
        JsonData json = JsonMapper.ToObject(Login);
        Global.userData.Parse(json);
        Global.islandData.Parse(json);
        Global.wheelData.Parse(JsonUtils.GetJson(json, "zhuanpan"));
        NewDays.init();
        return json;
    }

    [Fact]
    public void LoginFillsThePropertiesAndAServerUpdateAddsOnlyTheGains()
    {
        LogIn();
        Assert.Equal(1000, Global.userData.Money.Value);
        Assert.Equal(20, Global.userData.Diamond.ValueInt);
        Assert.Equal(4, Global.userData.Heart.ValueInt);
        Assert.Equal(3, Global.wheelData.energy);          // energy comes from "zhuanpan"
        Assert.Equal(VIPStatus.vip, Global.userData.Vip.Status);
        Assert.Equal(3, Global.userData.Vip.LeftDays);

        var moneyEvents = new List<object>();
        EventCenter.AddListener("MoneyChanged", moneyEvents.Add);
        try
        {
            // Server totals: money and fish rose, heart fell; only the gains are applied.
            UserProperty.Update(JsonMapper.ToObject("{\"money\":1600,\"fish\":12,\"heart\":1,\"tili\":3}")).Settings(false);
            Assert.Equal(1600, Global.userData.Money.Value);
            Assert.Equal(12, Global.userData.Fish.ValueInt);
            Assert.Equal(4, Global.userData.Heart.ValueInt);
            // The raw balance change is silent; ResumeValue announces it.
            Global.userData.Money.ResumeValue();
            Assert.Contains((object)1600L, moneyEvents);
        }
        finally { EventCenter.RemoveListener("MoneyChanged", moneyEvents.Add); }
    }

    [Fact]
    public void VipStatusAndGrantsFollowTheirRules()
    {
        EngineLoop.Reset();
        Global.Reset();
        NewDays.init();
        var never = new UserPropertyData_Vip(JsonMapper.ToObject("{}"), "vip");
        var lapsed = new UserPropertyData_Vip(JsonMapper.ToObject("{\"vip\":0}"), "vip");
        Assert.Equal(VIPStatus.notVIP, never.Status);
        Assert.Equal(VIPStatus.overdue, lapsed.Status);
        Assert.Equal(0, lapsed.LeftDays);

        // An active VIP gets whole days appended.
        var active = new UserPropertyData_Vip(JsonMapper.ToObject("{\"vip\":86500}"), "vip");
        active.AddDay(2);
        Assert.Equal(3, active.LeftDays);

        // A reward of days is kept as seconds; a grant of ten seconds or less counts as none.
        Assert.Equal(2 * 86400, UserProperty.Add(JsonMapper.ToObject("{\"vip\":2}")).Settings(false).vip);
        Assert.Equal(0, UserProperty.AddDiamond(0).vip);
        Assert.Equal(0, UserProperty.Update(JsonMapper.ToObject("{\"vip\":5}")).Settings(false).vip);
    }

    [Fact]
    public void AttackTargetsTakeTheirFlagsFromTheSearchList()
    {
        // An attack target from a search list: flags as the target panel reads them.
        var target = new AttackTargetData();
        target.Parse(JsonMapper.ToObject("{\"uid\":9,\"name\":\"foe\",\"star\":12,\"vip\":1,\"flag\":0,\"police\":1,\"sex\":\"m\"}"));
        Assert.Equal(9, target.uid);
        Assert.True(target.isVIP && target.hasPolice && target.isShowEmpty);
        Assert.Equal(SexClassify.Sex.male, target.sex);
    }

    [Fact]
    public void IslandRulesForDamagePriceAndCompletion()
    {
        LogIn();                                     // three islands open
        var island = new IslandData { islandId = 3 };
        island.buildings = new[] { 5, 5, 5, 5, 5 };
        island.buildingHps = new[] { 1f, 1f, 1f, 1f, 1f };
        Assert.True(island.isCompleted);
        Assert.False(island.IsEmpty);
        Assert.False(island.TryFindNewIsland());     // complete, but the last island open has no next one
        island.islandId = 2;
        Assert.True(island.TryFindNewIsland());

        island.SetBuildingStatus(0, 5, 1);           // damaged
        Assert.Equal((int)BuildingStatus.Damage, island.GetBuildingStatus(0));
        Assert.False(island.isCompleted);
        Assert.False(island.TryFindNewIsland());
        island.SetBuildingStatus(0, 5, 0);           // repaired
        Assert.True(island.isCompleted);

        // Price: the levels paid, the top one scaled by its hp (100 + 200 + ceil(300 * 0.5)).
        island.prices = new int[5, 5];
        island.prices[0, 0] = 100; island.prices[0, 1] = 200; island.prices[0, 2] = 300;
        Assert.Equal(450, island.GetTotalPrice(new[] { 3, 0, 0, 0, 0 }, new[] { 0.5f, 1f, 1f, 1f, 1f }));

        for (int i = 0; i < 5; i++) island.SetBuildingStatus(i, i == 0 ? 0 : 3, i == 0 ? 0 : 2);
        Assert.True(island.IsEmpty);                 // level 0 or destroyed everywhere
    }

    [Fact]
    public void TheCountBeforeTheBuildPromptIsSavedForEachPlayer()
    {
        LogIn();
        UIToIsland.GuideToIsland = 0;
        UIToIsland.GuideToIsland++;                       // as the wheel button counts a possible build
        UIToIsland.GuideToIsland++;

        // The next launch: the game's state starts over and the player logs in again.
        EngineLoop.Reset();
        Global.Reset();
        Global.userData.uid = 7;
        Assert.Equal(2, UIToIsland.GuideToIsland);
        Global.userData.uid = 8;                          // another player on the device starts afresh
        Assert.Equal(0, UIToIsland.GuideToIsland);
    }

    [Fact]
    public void WheelReplyGivesItemsEnergyAndBets()
    {
        LogIn();
        WheelData wheel = Global.wheelData;
        Assert.Equal(4, wheel.items.Length);
        Assert.Equal(50, wheel.maxEnergy);
        Assert.False(wheel.energyFull);
        Assert.Equal(300, wheel.GetMinGoldItem().value);
        Assert.Equal(3, wheel.GetMaxGoldItem().id);
        Assert.Equal(8, wheel.Recover);                   // VIP players recover faster

        BetItemData[] bets = BetData.GetDatasFromMultiple(2);
        Assert.Equal(2, BetData.Multiple);
        Assert.Equal(2, bets[0].multiple);
        Assert.Equal("fire", bets[3].type);
        BetData.ResetStaticMultipleOnAwake();

        // A new island keeps the energy the player has; otherwise the server's figure wins.
        wheel.Parse(JsonMapper.ToObject("{\"tili\":40,\"maxTili\":40,\"info\":[]}"), true);
        Assert.Equal(3, wheel.energy);
        wheel.Parse(JsonMapper.ToObject("{\"tili\":40,\"maxTili\":40,\"info\":[]}"));
        Assert.True(wheel.energyFull);
        Assert.Equal(8, wheel.Recover);                   // recover rates are kept when missing
    }
}
