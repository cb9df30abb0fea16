using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// A new launch of the game in the test process: the last session ended with "Logout", as the game ends one, so managers
// that outlive the engine reset (DailyTaskModule, PaymentData) drop their state before the new GameController clears all
// listeners; the engine reset, and what outlives it made anew: the update controller (a plain singleton), as its service
// was on the last launch's GameManager, the friend-passing controller (a plain singleton, which registers for the star
// changes once, at its making), the asset requests (a load the reset cut off would hold the next launch's), and the forced
// guides' static locks of the wheel, the menu and the island view (a guide that the last launch left running would hold them)
static class Launch
{
    const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;

    internal static void New()
    {
        EventCenter.Invoke("Logout", null);
        EngineLoop.Reset();
        typeof(CSharpSingleton<GameUpdateController>).GetField("s_instance", Static).SetValue(null, null);
        typeof(BeyondFriendController).GetField("_instance", Static).SetValue(null, null);
        typeof(GameAssets).GetField("s_requests", Static).SetValue(null, new Dictionary<string, GameAssetRequest>());
        ((System.Collections.IDictionary)typeof(GameAssets).GetField("s_loadedAssets", Static).GetValue(null)).Clear();
        typeof(GameAssetRequest).GetField("mLoadingCount", Static).SetValue(null, 0);
        typeof(DungeonGuide).GetMethod("ToggleHandOperationLockState", Static).Invoke(null, new object[] { false });
        typeof(AngryBirdGuide).GetMethod("ToggleHandOperationLockState", Static).Invoke(null, new object[] { false });
        MapGuide.IsGuiding = MapGuide.IsForceGuiding = false;
        MapGuide.CanRaycast = true;
    }
}
