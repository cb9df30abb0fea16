using System.Reflection;
using UnityEngine;

// A new launch of the game in the test process: the engine reset, the update controller (a plain singleton, which
// outlives the reset) made anew, as its service was on the last launch's GameManager, and GameAssets' cache of requests
// (static) emptied, as a request the last launch left loading waits on that launch's bundle loader for good
static class Launch
{
    internal static void New()
    {
        EngineLoop.Reset();
        typeof(CSharpSingleton<GameUpdateController>).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ((System.Collections.IDictionary)typeof(GameAssets).GetField("s_requests", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
    }
}
