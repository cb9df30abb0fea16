/*
 * Holds the prefab resource paths of the union panels. UnionUIManager uses these strings as the
 * paths it loads and as the keys of its panel dictionary.
 */
using UnityEngine;

/// <summary>
/// The fields are static but not readonly. UnionUIManager compares them with Equals, so the value
/// passed to Load must match exactly for Hide and IsExist to find the panel.
/// </summary>
public class UnionUIName
{
    public static string UnionInfoPanel = "Union/UI_UnionInfoPanel";
    public static string NonUnionPanel = "Union/UI_NonUnionPanel";
    public static string UnionUnlockPanel = "Unlock/UI_UnionUnlockPanel";
    public static string UnionPanel = "Union/UI_UnionPanel";
    public static string UnionCreatePanel = "Union/UI_UnionCreatePanel";
    public static string UnionFlagPanel = "Union/UI_UnionFlagPanel";
    public static string UnionRankPanel = "Union/UI_UnionRankPanel";
    public static string UnionMemberHandlePanel = "Union/UI_UnionMemberHandlePanel";
    public static string UnionMemberInfoPanel = "Union/UI_UnionMemberInfoPanel";
    public static string UnionMessagePanel = "Union/UI_UnionMessagePanel";
    public static string UnionRankHelpPanel = "Union/UI_UnionRankHelpPanel";
    /// <summary>
    /// This is the popup that UnionUIManager.Execute loads for each queued UnionGameTask.
    /// </summary>
    public static string UnionGetFoodReward = "Union/UnionGetFoodReward";
    public static string UnionTaskHelpPanel = "Union/UI_UnionTaskHelpPanel";
    public static string UnionBackReward = "Union/UnionBackRewardPanel";
    public static string UIUnionTaskMyRank = "Union/UIUnionTaskMyRank";
    public static string UIUnionRefreshTask = "Union/UI_UnionRefreshTask";


}
