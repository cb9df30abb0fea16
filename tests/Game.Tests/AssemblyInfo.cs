using System;
using System.IO;
using System.Runtime.CompilerServices;

// The engine stand-in keeps one scene and one clock per process, as the engine does: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class TestHost
{
    // As the start does, the engine's data path is the game's folder, so its Resources (GameSettings) load
    [ModuleInitializer]
    internal static void PointTheEngineAtTheGame()
    {
        string dir = AppContext.BaseDirectory;
        while (dir != null && !Directory.Exists(Path.Combine(dir, "001_GCloud"))) dir = Path.GetDirectoryName(dir);
        if (dir != null) Environment.SetEnvironmentVariable("UNITY_STANDIN_DATAPATH", Path.Combine(dir, "001_GCloud"));
    }
}
