using UnityEngine;

/// <summary>
/// Switches for trying features out in the editor. In a player build every value passes through
/// unchanged.
/// </summary>
public static class HardCode
{
    /// <summary>
    /// The editor has no MSDK, so there a Tencent build signs in as a guest.
    /// </summary>
    public static bool Editor_UseGuestOnTencent()
    {
        return Global.IsTencentPlatform;
    }

    /// <summary>
    /// Recall (calling back old friends) is always offered in the editor.
    /// </summary>
    public static bool Editor_RecallOnUnity(bool show)
    {
        return show || Application.isEditor;
    }

    public static int SelfIslandId(int islandId)
    {
        return islandId;
    }

    public static void Shield(ref AttackDefendType defendType)
    {
    }
}
