using GameServer;
using UnityEngine;
using Xunit;

// The collections of the main game, by a player's taps as README.md's lines give them: the puzzle activity (its pieces and
// its reward), the handbook and the pets.
[Collection("Main game")]
public class CollectionTests
{
    const string PuzzleButton = "ActivityCenter(Clone)/actList/ActButton(Clone)/content/Button";
    const string Puzzle = "UI_Puzzle(Clone)";
    const string UnlockButton = "ActivityCenter(Clone)/extList/ActButton(Clone)#2/content/Button";
    const string Handbook = "GlobalCanvas(Clone)/UI_Handbook(Clone)";

    readonly MainGame game;

    public CollectionTests(MainGame game)
    {
        this.game = game;
    }

    static void Taps(params string[] lines)
    {
        foreach (string line in lines) PlayerInput.Step(line);
    }

    // The puzzle: the gift box of a picture not yet made only shows its reward; the nine pieces on the frame make it, and the
    // gift box then gives the reward that the server added to the player's
    [Fact]
    public void ThePuzzlesNinePiecesMakeThePictureAndItsGiftBoxGivesTheReward()
    {
        long money = game.Player.Money;
        Assert.True(EngineLoop.RunUntil(() => UIPuzzle.mPuzzleData != null && Global.mainUIVisible && !Global.busy, 600));
        PlayerInput.Step("tap " + PuzzleButton);
        Assert.True(EngineLoop.RunUntil(() => UIPuzzle.mInstance != null && UIPuzzle.mInstance.PuzzleList.Count == 9 && !Global.locked, 600));
        Assert.All(UIPuzzle.mInstance.PuzzleList, piece => Assert.Equal("x1", piece.GetComponent<UIPuzzleItem>().codeNumText.text));

        PlayerInput.Step("tap " + Puzzle + "/giftBoxAni UIPuzzle.ShowGiftDetail");
        Assert.True(UIPuzzle.mInstance.giftContainer.activeSelf);
        Assert.Equal("5K-10K", UIPuzzle.mInstance.giftContainer.transform.GetChild(0).GetComponentInChildren<UnityEngine.UI.Text>().text);
        PlayerInput.Step("tap " + Puzzle + "/giftBoxAni UIPuzzle.ShowGiftDetail");
        Assert.DoesNotContain(game.Server.Requests, r => r.Path == "pic/reward/");

        for (int piece = 1; piece <= 9; piece++)
        {
            Taps("tap " + Puzzle + "/list/Viewport/bottomList/" + piece + " UIPuzzleItem.ShowBox", "tap " + Puzzle + "/useBtn UIPuzzle.UsePuzzle", "wait 2");
        }
        Assert.True(EngineLoop.RunUntil(() => UIPuzzle.mPuzzleData.isComplete && !Global.locked, 900));
        PlayerInput.Step("tap " + Puzzle + "/giftBoxAni UIPuzzle.ShowGiftDetail");
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UIDisplayReward>() != null && Object.FindObjectOfType<UIDisplayReward>().transform.Find("Buttons").gameObject.activeSelf, 900));
        Assert.Equal(money + GameServer.Puzzle.MinMoney(game.Player), game.Player.Money);
        PlayerInput.Step("tap GlobalCanvas(Clone)/UIDisplayReward(Clone)/Buttons/Close");
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UIDisplayReward>() == null && !Global.busy, 900));
        Assert.Equal(game.Player.Money, Global.userData.Money.Value);
        Assert.Equal(game.Player.Props["fish"], Global.userData.Fish.Value);
        Assert.False(UIPuzzle.visible);
    }

    // The handbook, from the menu: the player's island is lit only once its handbook building is at the top level (the
    // island job's building; here the server's player gets it and the game takes the island as the building's reply gives it)
    [Fact]
    public void TheHandbookLightsThePlayersIslandOnceItsHandbookBuildingIsAtTheTop()
    {
        int island = Global.islandData.islandId, building = HandbookMgr.Instance.lightBuild, level = game.Player.Levels[building];
        Assert.True(EngineLoop.RunUntil(() => UIMenu.instance.button.interactable && !Global.busy, 600));
        Taps("tap UI_Menu/button UIMenu.ToggleMenu", "wait 1", "tap UI_Menu UIMenu.clickDelegate type=menuEvt targetName=Handbook");
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UIHandbook>() != null && !Global.locked, 600));
        UIHandbook window = Object.FindObjectOfType<UIHandbook>();
        Assert.True(window.transform.Find("_btn2Build").gameObject.activeSelf);
        Assert.False(window.transform.Find("_btnUnlock").gameObject.activeSelf);
        Taps("tap " + Handbook + " UIHandbook.Close", "wait 3");

        Built(building, Player.BuildingMaxLevel);
        Taps("tap UI_Menu/button UIMenu.ToggleMenu", "wait 1", "tap UI_Menu UIMenu.clickDelegate type=menuEvt targetName=Handbook");
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UIHandbook>() != null && !Global.locked, 600));
        PlayerInput.Step("tap " + Handbook + "/_btnUnlock UIHandbook.OnBtnUnlockClick");
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UIHandbook>() == null && !Global.busy, 900));
        Assert.True(game.Player.LitPages.ContainsKey(island));
        Assert.True(HandbookMgr.Instance.IsLighten(island));
        Built(building, level);
    }

    // The player's building at that level on the server, and the game's island as the building's reply gives it
    void Built(int building, int level)
    {
        game.Player.Levels[building] = level;
        Global.islandData.ParseBuildings(LitJson.JsonMapper.ToObject(game.Player.PlanetJson().ToJsonString()));
    }

    // The pets: their window stays locked below the pet function's stars, as the unlock button's window tells; once open (the
    // function unlocks and their guides, which don't run on placeholders: see README.md), its buttons' calls feed the octopus
    // that the pet function gives with hearts and buy its next level with fish
    [Fact]
    public void ThePetsAreLockedBelowTheirStarsAndAPetIsFedWithHeartsAndLevelledUpWithFish()
    {
        Assert.True(EngineLoop.RunUntil(() => ActivityCenter.mInstance.GetActButton("unlock") != null && Global.mainUIVisible && !Global.busy, 600));
        Assert.Null(ActivityCenter.mInstance.GetActButton("pet"));
        PlayerInput.Step("tap " + UnlockButton);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UIFucUnlock>() != null && Object.FindObjectOfType<UIFucUnlock>().transform.Find("_uiCanvas").gameObject.activeSelf, 300));
        Assert.Equal(FucUnlockMgr.Instance.curUnlockData.star.ToString(), Object.FindObjectOfType<UIFucUnlock>().transform.Find("_unlockStar").GetComponent<UnityEngine.UI.Text>().text);
        Taps("tap GlobalCanvas(Clone)/UI_FucUnlock(Clone)/_closeBtn", "wait 2");
        UIPet.Show();
        EngineLoop.RunFrames(60);
        Assert.False(UIPet.active);

        Pets.Gain(game.Player, PetID.octopus);
        game.Player.Props["heart"] = 1;
        game.Player.Props["fish"] = Pets.LevelCost(1);
        Pet.LoadDatas();
        Assert.True(EngineLoop.RunUntil(() => !Pet.isLoading && Pet.OwnPet(PetID.octopus), 300));
        PetData octopus = Pet.GetData(PetID.octopus);
        Assert.True(octopus.canFeed);

        Pet.Feed(PetID.octopus);
        Assert.True(EngineLoop.RunUntil(() => !Global.loadingActive, 300));
        Assert.Equal(1, octopus.mp);
        Assert.Equal(0, Global.userData.Heart.Value);
        Pet.LevelUp(PetID.octopus);
        Assert.True(EngineLoop.RunUntil(() => !Global.loadingActive, 300));
        Assert.Equal(2, octopus.level);
        Assert.Equal(0, Global.userData.Fish.Value);
        Assert.Equal(2, game.Player.Pets[PetID.octopus].Level);
        // With no fish left the next level is refused: the window's button sends the player to buy fish
        Assert.False(octopus.canLevelUp);
    }
}
