using GameServer;
using UnityEngine;
using Xunit;

// The collections of the main game, by a player's taps as README.md's lines give them: the puzzle activity (its pieces and
// its picture) and the handbook (the pets are FunctionTests').
[Collection("Main game")]
public class CollectionTests
{
    const string PuzzleButton = "ActivityCenter(Clone)/actList/ActButton(Clone)/content/Button";
    const string Handbook = "GlobalCanvas(Clone)/UI_Handbook(Clone)";

    readonly MainGame game;

    public CollectionTests(MainGame game)
    {
        this.game = game;
    }

    // The puzzle: the activity centre's puzzle button asks for the player's pieces, and its window takes one of each of the nine,
    // a piece goes on the frame by its box's use button; the nine make the picture, which spends them on the server (asked with
    // the window closed: the picture's finish effect never ends on a blank window, see README.md)
    [Fact]
    public void ThePuzzleButtonGetsThePlayersPiecesAndTheNineMakeThePicture()
    {
        Assert.True(EngineLoop.RunUntil(() => UIPuzzle.mPuzzleData != null && Global.mainUIVisible && !Global.busy, 600));
        PlayerInput.Step("tap " + PuzzleButton);
        Assert.True(EngineLoop.RunUntil(() => UIPuzzle.mInstance != null && UIPuzzle.mInstance.PuzzleList.Count == 9 && !Global.locked, 600));
        Assert.All(UIPuzzle.mInstance.PuzzleList, piece => Assert.Equal("x1", piece.GetComponent<UIPuzzleItem>().codeNumText.text));

        MainGame.Steps("tap UI_Puzzle(Clone)/bottomListParent2/bottomListParent1/bottomList/1 UIPuzzleItem.ShowBox", "wait 1",
            "tap UI_Puzzle(Clone)/useBtn UIPuzzle.UsePuzzle", "wait 3", "tap UI_Puzzle(Clone) UIPuzzle.Hide");
        Assert.True(UIPuzzle.mPuzzleData.isOnFrame[0]);
        Assert.True(EngineLoop.RunUntil(() => !UIPuzzle.visible && !Global.busy, 300));

        CoroutineProxy.Start(UIPuzzle.mPuzzleData.RequestComplete());
        Assert.True(EngineLoop.RunUntil(() => UIPuzzle.mPuzzleData.isComplete && !Global.busy, 300));
        Assert.All(game.Player.PuzzlePieces, count => Assert.Equal(0, count));
    }

    // The handbook, from the menu: the player's island is lit only once its handbook building is at the top level (the
    // island job's building; here the server's player gets it and the game takes the island as the building's reply gives it)
    [Fact]
    public void TheHandbookLightsThePlayersIslandOnceItsHandbookBuildingIsAtTheTop()
    {
        int island = Global.islandData.islandId, building = HandbookMgr.Instance.lightBuild, level = game.Player.Levels[building];
        Assert.True(EngineLoop.RunUntil(() => UIMenu.instance.button.interactable && !Global.busy, 600));
        MainGame.Steps("tap UI_Menu/button UIMenu.ToggleMenu", "wait 1", "tap UI_Menu UIMenu.clickDelegate type=menuEvt targetName=Handbook");
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UIHandbook>() != null && !Global.locked, 600));
        UIHandbook window = Object.FindObjectOfType<UIHandbook>();
        Assert.True(PlayerInput.Find(Handbook + "/_btn2BuildParent1/_btn2Build").activeSelf);
        Assert.False(window.transform.Find("_btnUnlock").gameObject.activeSelf);
        MainGame.Steps("tap " + Handbook + " UIHandbook.Close", "wait 3");

        Built(building, Player.BuildingMaxLevel);
        MainGame.Steps("tap UI_Menu/button UIMenu.ToggleMenu", "wait 1", "tap UI_Menu UIMenu.clickDelegate type=menuEvt targetName=Handbook");
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UIHandbook>() != null && !Global.locked, 600));
        PlayerInput.Step("tap " + Handbook + "/_btnUnlock UIHandbook.OnBtnUnlockClick");
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UIHandbook>() == null && !Global.busy, 900));
        Assert.True(game.Player.LitPages.ContainsKey(island));
        Assert.True(HandbookMgr.Instance.IsLighten(island));
        Built(building, level);
    }

    // The handbook's scroll, opened by its button on the handbook, closes by its own close button
    [Fact]
    public void TheHandbooksScrollClosesByItsCloseButton()
    {
        Assert.True(EngineLoop.RunUntil(() => UIMenu.instance.button.interactable && !Global.busy, 600));
        MainGame.Steps("tap UI_Menu/button UIMenu.ToggleMenu", "wait 1", "tap UI_Menu UIMenu.clickDelegate type=menuEvt targetName=Handbook");
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UIHandbook>() != null && !Global.locked, 600));
        PlayerInput.Step("tap " + Handbook + " UIHandbook.OnBtnOpenScrollClick");
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UIHandbookScroll>() != null && !Global.locked, 600));
        MainGame.Steps("tap GlobalCanvas(Clone)/UI_HandbookScroll(Clone) UIHandbookScroll.OnBtnCloseClick", "wait 5");
        Assert.Null(Object.FindObjectOfType<UIHandbookScroll>());
        MainGame.Steps("tap " + Handbook + " UIHandbook.Close", "wait 3");
    }

    // The player's building at that level on the server, and the game's island as the building's reply gives it
    void Built(int building, int level)
    {
        game.Player.Levels[building] = level;
        Global.islandData.ParseBuildings(LitJson.JsonMapper.ToObject(game.Player.PlanetJson().ToJsonString()));
    }
}
