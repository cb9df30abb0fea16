using System.Collections;
using System.Reflection;
using UnityEngine;

// A new launch of the game in the test process: the last session ended with "Logout", as the game ends one, so managers
// that outlive the engine reset (DailyTaskModule, PaymentData) drop their state before the new GameController clears all
// listeners; the engine reset, and the update controller (a plain singleton, which outlives the reset) made anew, as its
// service was on the last launch's GameManager
static class Launch
{
    internal static void New()
    {
        EventCenter.Invoke("Logout", null);
        EngineLoop.Reset();
        typeof(CSharpSingleton<GameUpdateController>).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // The asset caches start empty, as a new process's: a request the last session left (its bundle's load went with the
        // engine's objects) would never finish
        foreach (string cache in new[] { "s_requests", "s_loadedAssets" })
            ((IDictionary)typeof(GameAssets).GetField(cache, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
    }
}
