// The engine's part of starting the game: makes the first scene's objects (StartScene on its canvas, the two
// splash images), wakes them as a scene load does, then runs frames; the engine stand-in prints the logs.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    // One minute of game time for StartScene to finish, then five seconds for the login screen
    const int MaxFrames = 60 * 60, AfterFrames = 5 * 60;

    static string s_lastException, s_lastError;

    static int Main()
    {
        string root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "001_GCloud"))) root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
        // The engine's saved data (PlayerPrefs, caches) starts empty, as on a first launch; the game's
        // Assets folder, which holds its Resources, is 001_GCloud.
        string data = Path.Combine(Path.GetTempPath(), "island-start-" + Environment.ProcessId);
        Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", data);
        Environment.SetEnvironmentVariable("UNITY_STANDIN_DATAPATH", Path.Combine(root, "001_GCloud"));
        Application.logMessageReceived += OnLog;

        StartScene start = LoadFirstScene();
        bool finished = EngineLoop.RunUntil(() => start == null, MaxFrames);
        if (finished) EngineLoop.RunFrames(AfterFrames);

        string why = s_lastException ?? s_lastError ?? "nothing was logged as an error";
        Console.WriteLine(finished
            ? string.Format("[start] Stopped at frame {0}: StartScene finished (its object destroyed); last error: {1}", Time.frameCount, why)
            : string.Format("[start] Stopped at frame {0}: StartScene did not finish in {1} s of game time; last error: {2}", Time.frameCount, MaxFrames / 60, why));
        Directory.Delete(data, true);
        return 0;
    }

    // The scene holds a canvas with StartScene on it and the two splash images under it; fields are set
    // before the objects wake, as a scene load deserializes them before Awake.
    static StartScene LoadFirstScene()
    {
        GameObject canvas = new GameObject("StartScene", typeof(RectTransform));
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        CanvasScaler scaler = canvas.AddComponent<CanvasScaler>();
        StartScene start = canvas.AddComponent<StartScene>();
        start.splash = AddImage(canvas, "Splash");
        start.secondSplash = AddImage(canvas, "SecondSplash");
        start.canvasScaler = scaler;
        canvas.SetActive(true);
        return start;
    }

    static Image AddImage(GameObject parent, string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<Image>();
    }

    // Keeps the last exception and error with the first line of their stack, for the final line
    static void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type != LogType.Exception && type != LogType.Error) return;
        string at = (stackTrace ?? "").Trim().Split('\n')[0].Trim();
        string line = condition + (at.Length > 0 ? " (" + at + ")" : "");
        if (type == LogType.Exception) s_lastException = line; else s_lastError = line;
    }
}
