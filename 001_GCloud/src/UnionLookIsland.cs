/*
 * Hides a stack of union or leaderboard panels so an island can be viewed, then rebuilds that same
 * stack when the viewer comes back. SetLookislandHide records which screen the player left and
 * starts a coroutine that closes its panels innermost first, 0.1 seconds apart. LookIslandBack
 * reads that recorded type and starts the matching Show coroutine. Each Show coroutine waits until
 * Global.interactable is true, opens the outer panel, and then loads the inner panels with 0.5
 * second gaps. This restores the order the player had before.
 */
using UnityEngine;

public class UnionLookIsland
{
    /// <summary>
    /// Set only by SetLookislandHide, and read later by LookIslandBack to choose which stack to
    /// rebuild.
    /// </summary>
    public LookIslandType LookIslandType;
    /// <summary>
    /// Restored into UnionMemberInfoPanel when returning from a member view. It stays null until a
    /// member or rank hide stores it.
    /// </summary>
    public UnionMemberData LookIslandMemberData = null;
    /// <summary>
    /// Handed to UnionInfoPanel on return from the rank and leaderboard views. This class never
    /// assigns it, so it keeps whatever a caller last put there, null by default.
    /// </summary>
    public UnionInfoData RankLookIslandData = null;
    /// <summary>
    /// The type is recorded even when it matches no case, so a later LookIslandBack with that type
    /// does nothing.
    /// </summary>
    public void SetLookislandHide(LookIslandType type,object obj)
    {
        LookIslandType = type;
        switch(type)
        {
            case LookIslandType.UnionInfo:
                CoroutineProxy.Start(HideUnionInfo());
                break;
            case LookIslandType.UnionMemberInfo:
                // A direct cast, so an obj of another type throws InvalidCastException, while null
                // is stored as null.
                LookIslandMemberData = (UnionMemberData)obj;
                CoroutineProxy.Start(HideUnionMemberInfo());
                break;
            case LookIslandType.UnionRank:
                // This case also stores obj as member data, not into RankLookIslandData.
                LookIslandMemberData = (UnionMemberData)obj;
                CoroutineProxy.Start(HideUnionRankInfo());
                break;
            case LookIslandType.Leaderboard:
                CoroutineProxy.Start(HideLeaderboardInfo());
                break;
            case LookIslandType.UnionTaskRank:
                CoroutineProxy.Start(HideUnionTaskRankInfo());
                break;
        }
    }
    private System.Collections.IEnumerator HideUnionInfo()
    {
        // Closes the innermost panel first and the root UnionPanel last, with a 0.1 second gap
        // between each hide.
        UnionUIManager.GetInstance().Hide(UnionUIName.UnionInfoPanel,true);
        yield return new WaitForSeconds(0.1f);
        UnionUIManager.GetInstance().Hide(UnionUIName.UnionPanel,true);
    }
    private System.Collections.IEnumerator HideUnionMemberInfo()
    {
        UnionUIManager.GetInstance().Hide(UnionUIName.UnionMemberInfoPanel,true);
        yield return new WaitForSeconds(0.1f);
        UnionUIManager.GetInstance().Hide(UnionUIName.UnionInfoPanel,true);
        yield return new WaitForSeconds(0.1f);
        UnionUIManager.GetInstance().Hide(UnionUIName.UnionPanel,true);
    }
    private System.Collections.IEnumerator HideUnionRankInfo()
    {
        // Closes four levels in the reverse of the order ShowUnionRankInfo opens them.
        UnionUIManager.GetInstance().Hide(UnionUIName.UnionMemberInfoPanel,true);
        yield return new WaitForSeconds(0.1f);
        UnionUIManager.GetInstance().Hide(UnionUIName.UnionInfoPanel,true);
        yield return new WaitForSeconds(0.1f);
        UnionUIManager.GetInstance().Hide(UnionUIName.UnionRankPanel,true);
        yield return new WaitForSeconds(0.1f);
        UnionUIManager.GetInstance().Hide(UnionUIName.UnionPanel,true);
    }
    private System.Collections.IEnumerator HideUnionTaskRankInfo()
    {
        UnionUIManager.GetInstance().Hide(UnionUIName.UIUnionTaskMyRank,true);
        yield return new WaitForSeconds(0.1f);
        UnionUIManager.GetInstance().Hide(UnionUIName.UnionPanel,true);
    }
    private System.Collections.IEnumerator HideLeaderboardInfo()
    {
        UnionUIManager.GetInstance().Hide(UnionUIName.UnionInfoPanel,true);
        yield return new WaitForSeconds(0.1f);
        // The leaderboard root is closed through LeaderboardPanel rather than UnionUIManager.
        LeaderboardPanel.Hide(true);
    }
    /// <summary>
    /// Does nothing unless SetLookislandHide has recorded a matching type earlier.
    /// </summary>
    public void LookIslandBack()
    {
        switch(LookIslandType)
        {
            case LookIslandType.UnionInfo:
                 CoroutineProxy.Start(ShowUnionInfo());
                 break;
            case LookIslandType.UnionMemberInfo:
                 CoroutineProxy.Start(ShowUnionMemberInfo());
                 break;
            case LookIslandType.UnionRank:
                 CoroutineProxy.Start(ShowUnionRankInfo());
                 break;
            case LookIslandType.Leaderboard:
                 CoroutineProxy.Start(ShowLeaderboardInfo());
                 break;
            case LookIslandType.UnionTaskRank:
                 CoroutineProxy.Start(ShowUnionTaskRank());
                 break;
        }
    }
    System.Collections.IEnumerator ShowUnionTaskRank()
    {
        // In a Unity coroutine, yield return 0 waits one frame, so this polls each frame until
        // input is allowed again.
        while(!Global.interactable)
            yield return 0;
        // The outer panel is yielded on before any inner panel is loaded, so the inner panels open
        // on top of it.
        yield return UnionUIManager.GetInstance().ShowUnionPanel(1);
        yield return new WaitForSeconds(0.5f);
        UnionUIManager.GetInstance().Load(UnionUIName.UIUnionTaskMyRank);
    }
    private System.Collections.IEnumerator ShowUnionInfo()
    {
        while(!Global.interactable)
            yield return 0;
        yield return UnionUIManager.GetInstance().ShowUnionPanel(0);
        yield return new WaitForSeconds(0.5f);
        // Always reloads the player's own union data rather than any stored value.
        UnionUIManager.GetInstance().Load(UnionUIName.UnionInfoPanel,UnionManager.Instance.UnionData.GetMyUnionData());
    }
    private System.Collections.IEnumerator ShowLeaderboardInfo()
    {
        while(!Global.interactable)
            yield return 0;
        // The leaderboard is reopened as the parent, and the info panel is then loaded over it
        // with RankLookIslandData.
        yield return LeaderboardPanel.Show(-1,-1);
        yield return new WaitForSeconds(0.5f);
        UnionUIManager.GetInstance().Load(UnionUIName.UnionInfoPanel,RankLookIslandData);
    }
    private System.Collections.IEnumerator ShowUnionRankInfo()
    {
        while(!Global.interactable)
            yield return 0;
        yield return UnionUIManager.GetInstance().ShowUnionPanel(0);
        yield return new WaitForSeconds(0.5f);
        // Reopens three levels: union panel, rank panel, then info panel. Each step waits 0.5
        // seconds for the previous one.
        UnionUIManager.GetInstance().Load(UnionUIName.UnionRankPanel);
        yield return new WaitForSeconds(0.5f);
        UnionUIManager.GetInstance().Load(UnionUIName.UnionInfoPanel,RankLookIslandData);
    }
    private System.Collections.IEnumerator ShowUnionMemberInfo()
    {
        while(!Global.interactable)
            yield return 0;
        yield return UnionUIManager.GetInstance().ShowUnionPanel(0);
        yield return new WaitForSeconds(0.5f);
        UnionUIManager.GetInstance().Load(UnionUIName.UnionInfoPanel,UnionManager.Instance.UnionData.GetMyUnionData());
        yield return new WaitForSeconds(0.5f);
        // Member info goes last, on top of the player's own union info, and uses the member data
        // stored when the panel was hidden.
        UnionUIManager.GetInstance().Load(UnionUIName.UnionMemberInfoPanel,LookIslandMemberData);
    }
}
