// The engine's part of starting the game: makes the first scene's objects (StartScene on its canvas, the two
// splash images), wakes them as a scene load does, then runs frames; the engine stand-in prints the logs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    // One minute of game time for StartScene, then five seconds for the login screen
    const int MaxFrames = 60 * 60, AfterFrames = 5 * 60;

    static string s_lastException, s_lastError;

    static int Main()
    {
        string root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory);
        // The engine's saved data (PlayerPrefs, caches) starts empty, as on a first launch; the game's
        // Assets folder, which holds its Resources, is 001_GCloud.
        string data = Path.Combine(Path.GetTempPath(), "island-start-" + Environment.ProcessId);
        Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", data);
        Environment.SetEnvironmentVariable("UNITY_STANDIN_DATAPATH", Path.Combine(root, "001_GCloud"));
        Application.logMessageReceived += OnLog;

        // The tester's server choice, kept in the game's own local cache (GameCommandCgi.CustomHostOfLocalCache):
        // a free loopback port, so no run calls a host that the code names
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        PlayerPrefs.SetString("Debug.Cgi", "127.0.0.1:" + port);
        free.Stop();
        // The game's server stand-in serves that port, logging a line per request
        GameServer.Server server = new GameServer.Server(port);
        server.Log = line => Console.WriteLine("[server] " + line);
        Console.WriteLine("[start] Loading StartScene; the game's server host (Debug.Cgi) is " + PlayerPrefs.GetString("Debug.Cgi"));

        StartScene start = LoadFirstScene();
        // Frames run until StartScene is gone or its Start has ended (an exception ends it), at most a minute
        bool finished = EngineLoop.RunUntil(() => start == null || (Time.frameCount > 0 && EngineLoop.RunningRoutines(start).Count == 0), MaxFrames);
        if (start == null) EngineLoop.RunFrames(AfterFrames);

        string where;
        if (start == null) where = "StartScene finished (its object destroyed)";
        else if (!finished)
        {
            IEnumerator[] waiting = EngineLoop.RunningRoutines(start)[0];
            where = "StartScene.Start is still waiting in " + Where(waiting);
            GameAssetRequest request = waiting[0] as GameAssetRequest;
            // No art ships: the game waits, with no time limit, for an asset whose bundle isn't there
            if (request != null && !request.isDone)
                where += " for the asset \"" + request.path + "\", whose bundle does not ship (none is under " + Application.streamingAssetsPath + ")";
        }
        else where = "StartScene.Start ended without finishing";
        Console.WriteLine("[start] Stopped at frame {0} ({1:0.#} s of game time): {2}; last exception: {3}; last error: {4}",
            Time.frameCount, Time.time, where, s_lastException ?? "none", s_lastError ?? "none");
        server.Dispose();
        Directory.Delete(data, true);
        return 0;
    }

    // The project's folder (holding 001_GCloud), from the working or the program's folder up
    static string FindRoot(string dir)
    {
        while (dir != null && !Directory.Exists(Path.Combine(dir, "001_GCloud"))) dir = Path.GetDirectoryName(dir);
        return dir;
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

    // "GameAssetRequest < GlobalAssets.PreLoadAssets < StartScene.Start" from the routines' enumerator classes
    static string Where(IEnumerator[] routines)
    {
        List<string> names = new List<string>();
        foreach (IEnumerator e in routines)
        {
            Type t = e.GetType();
            string n = t.Name;
            names.Add(n.StartsWith("<") && t.DeclaringType != null ? t.DeclaringType.Name + "." + n.Substring(1, n.IndexOf('>') - 1) : n);
        }
        return string.Join(" < ", names);
    }

    // Keeps the last error, and the last exception with the first line of its stack, for the final line
    static void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error) s_lastError = condition;
        if (type == LogType.Exception) s_lastException = condition + " (" + (stackTrace ?? "").Trim().Split('\n')[0].Trim() + ")";
    }
}
