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
}
