/*
 * Builds, once in the static constructor, the table that maps each window id to its prefab path,
 * and publishes it through a static field.
 */
using System.Collections.Generic;
using UnityEngine;

public class WinConfig
{
    public static Dictionary<WinID, string> WinPrefabPathDict;

    static WinConfig()
    {
        // Dictionary.Add throws ArgumentException on a repeated key, so each WinID may appear only
        // once here. Ids not listed are absent from the table, so lookups need TryGetValue or
        // ContainsKey.
        Dictionary<WinID, string> src = new Dictionary<WinID, string>();
        src.Add(WinID.UILogin, "Login/Login");
        src.Add(WinID.UIUpgrade, "Update/UIUpgrade");
        src.Add(WinID.UIMessageCenter, "Message/UIMessageCenter");
        src.Add(WinID.UIProtectFriendList, "FunProp/UIProtectFriendList");
        src.Add(WinID.UIHandbook, "Handbook/UI_Handbook");
        src.Add(WinID.UIHandbookScroll, "Handbook/UI_HandbookScroll");
        src.Add(WinID.UIProtectPropRules, "FunProp/UI_ProtectPropRule");
        src.Add(WinID.UIFunPropBuy, "FunProp/UI_FunPropBuy");
        src.Add(WinID.UIFunPropUse, "FunProp/UI_FunPropUse");
        src.Add(WinID.UIFunPropUsing, "FunProp/UI_FunPropUsing");
        src.Add(WinID.UIMercyConfirm, "FunProp/UI_MercyConfirm");
        src.Add(WinID.UIDisplayReward, "GainReward/UIDisplayReward");
        src.Add(WinID.UIMyNewFriends, "MyFriends/UI_MyNewFriends");
        src.Add(WinID.UIPuzzleRule, "Puzzle/UI_PuzzleRule");
        src.Add(WinID.UIDungeonRule, "DungeonUI/UI_DungeonRule");
        src.Add(WinID.AngryBirdHelpPanel, "AngryBird/AngryBirdHelpPanel");
        src.Add(WinID.UITaskCenter, "TaskCenter/UITaskCenter");
        src.Add(WinID.UIIsland, "Island/UI_Island");
        src.Add(WinID.UIConfirmOption, "Common/UIConfirmOption");
        src.Add(WinID.UnionGuide, "Guide/UnionGuide");
        src.Add(WinID.UIToShare, "NewIsland/UI_ToShare");
        src.Add(WinID.UIWheelShare, "WheelShare/UI_WheelShare");
        src.Add(WinID.PrivateChat, "Common/Chat/UI_MyPrivateChat");
        src.Add(WinID.GlobalChat, "Common/Chat/UI_MyGlobalChat");
        src.Add(WinID.UIFucUnlock, "FucUnlock/UI_FucUnlock");
        src.Add(WinID.UIRoomChat, "Common/Chat/UIRoomChat");
        // The field is assigned only after every entry is added, and the static constructor runs
        // before the first access to WinConfig, so readers see the complete table.
        WinPrefabPathDict = src;
    }
}
