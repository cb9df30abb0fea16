using System.Reflection;
using UnityEngine;

// A new launch of the game in the test process: the engine reset, and the update controller (a plain singleton, which
// outlives the reset) made anew, as its service was on the last launch's GameManager
static class Launch
{
    internal static void New()
    {
        EngineLoop.Reset();
        typeof(CSharpSingleton<GameUpdateController>).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }
}
