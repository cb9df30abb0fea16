using GameServer;
using UnityEngine;
using Xunit;

// A row's head opens the player's options (the prefab HeadMoreOption, which holds UIMyFriendMoreOption): a friend's offers the
// chat (FriendChatJobTests), a stranger's the add. On the union player's launch: a leaderboard opened again on one launch
// reuses the blank root its first close left, which the main game's leaderboard test doesn't meet
[Collection("Union player")]
public class HeadOptionJobTests
{
    const string Board = "LeaderboardPanel(Clone)", Top = Board + "/starLists1/content/InnerList/startItemPrefab(Clone)";
    readonly UnionPlayer game;

    public HeadOptionJobTests(UnionPlayer game)
    {
        this.game = game;
    }

    // A stranger on top of the local ranking: his head's options offer no chat (he is no friend) and the add, which asks him
    [Fact]
    public void ALeaderboardRowsHeadAddsAStrangerAsAFriend()
    {
        bool isNew;
        Player stranger = game.Server.Players.SignIn("ranked-player", out isNew);
        stranger.Name = "Ranked";
        stranger.IslandId = Islands.Count;
        SocialJobTests.Menu("Leaderboards");
        MainGame.Steps("tap " + Board + "/starTabGroup/buttons1/button", "wait 2");
        Assert.Equal(stranger.Name, MainGame.Text(Top + "/nick"));
        MainGame.Steps("tap " + Top + "/headClick", "wait 1");
        Assert.False(PlayerInput.Find("HeadMoreOption(Clone)/chat").activeInHierarchy);
        MainGame.Steps("tap HeadMoreOption(Clone)/add UIMyFriendMoreOption.OnBtnAddClick");
        Assert.True(EngineLoop.RunUntil(() => stranger.Requests.Contains(game.Player.Uid) && !Global.loadingActive, 300));

        MainGame.Steps("tap " + Board + " LeaderboardPanel.OnCloseClick");
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find(Board + "/popup") == null && UIMenu.instance.button.interactable, 300));
        stranger.IslandId = 1;
    }
}
