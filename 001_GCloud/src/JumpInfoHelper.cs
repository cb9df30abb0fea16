/*
 * Sends the player to the feature a JumpType names, as a coroutine the caller runs. Jump switches
 * on the type: cases that open a window, enter a scene or move the camera yield that work, so the
 * caller resumes only once it has finished, while the rest call a show or route method and end at
 * once. Several jump types share one destination, and the island and wheel jumps only move the
 * camera between its Play and Island views.
 */
using System.Collections;

/// <summary>
/// Takes the player from a task to the feature it names; types without a route do nothing.
/// </summary>
public static class JumpInfoHelper
{
    /// <summary>
    /// Being an iterator, none of the body runs until the returned enumerator is advanced, so a
    /// caller that neither yields it nor starts it as a coroutine opens nothing. A type with no
    /// case ends the iteration on the first step.
    /// </summary>
    public static IEnumerator Jump(JumpType type, JumpFormType from, object param)
    {
        switch (type)
        {
            case JumpType.InviteReward:
                // Not yielded, so the coroutine ends at once without waiting for whatever Route
                // starts.
                FriendsController.GetInstance().Route(null);
                break;
            // The player's own islands are viewed from the map (UIMapMain opens UICheckIsland for them).
            case JumpType.CheckSelfIsland:
            case JumpType.Map:
            case JumpType.CatchFish:
                yield return CSharpSingleton<MapModule>.Instance.EnterMapInCoroutine(ToMapType.Normal);
                break;
            case JumpType.UnionTask:
            case JumpType.Union:
            case JumpType.UnionInfo:
                yield return UnionUIManager.GetInstance().ShowUnionPanel(0);
                break;
            case JumpType.WorldChat:
                yield return UIManager.Instance.OpenWin(WinID.GlobalChat);
                break;
            case JumpType.DailyTask:
                yield return UIManager.Instance.OpenWin(WinID.UITaskCenter);
                break;
            case JumpType.Island:
            case JumpType.BuildIsland:
                // The camera moves only when it is in the Play view. Awaiting the move lets the
                // status check below see the camera's new state.
                if (Global.camera.status == CameraStatus.Play)
                    yield return Global.camera.Play(CameraStatus.Island);
                // The upgrade panel opens only if the camera ended on the island. From any status
                // other than Play or Island, a BuildIsland jump does nothing.
                if (type == JumpType.BuildIsland && Global.camera.status == CameraStatus.Island)
                    UIIslandUpgrade.Show();
                break;
            case JumpType.Wheel:
            case JumpType.SuperWheel:
            case JumpType.PlayBet:
                // These jumps only bring the camera back from the island to the Play view. In any
                // other status nothing happens here.
                if (Global.camera.status == CameraStatus.Island)
                    yield return Global.camera.Play(CameraStatus.Play);
                break;
            case JumpType.SendEnergy:
                yield return UIMyFriends.Show(UIMyFriends.showType.freeSpins);
                break;
            case JumpType.AddFriends:
                yield return UIMyFriends.Show(UIMyFriends.showType.stranger);
                break;
            case JumpType.Lottery:
                yield return UIOnline.Show();
                break;
            case JumpType.GoldIsland:
                PearlController.Instance.ToGoldByDefault();
                break;
            case JumpType.Dungeon:
                yield return DungeonSceneManager.EnterDungeon(0);
                break;
            case JumpType.DungeonFriendList:
                // Message type 400 opens the friend list once the dungeon is in.
                yield return DungeonSceneManager.EnterDungeon(400);
                break;
            case JumpType.Puzzle:
                yield return UIPuzzle.Show();
                break;
            case JumpType.AngryBird:
                EventCenter.Invoke("AngryBirdEnter");
                break;
            case JumpType.Pet:
                UIPet.Show();
                break;
            case JumpType.Vip:
                VIPMgr.ShowPanel(VIPMgr.Source.none);
                break;
            case JumpType.BadMan:
                yield return UIBadman.Show();
                break;
            case JumpType.HandBook:
            case JumpType.HandBookShare:
                yield return UIManager.Instance.OpenWin(WinID.UIHandbook);
                break;
            case JumpType.Mercy:
                // Mercy and Police open the same detail panel, fed with the data of their own prop
                // type.
                UIFunPropDetail.Show(MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Mercy));
                break;
            case JumpType.Police:
                UIFunPropDetail.Show(MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Police));
                break;
            case JumpType.Protect:
                // The argument true is passed as it stands, and the jump waits for the request's
                // coroutine to finish.
                yield return MonoSingleton<FunPropMgr>.Instance.RequestProtectPropFriendList(true);
                break;
        }
    }
}
