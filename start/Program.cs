// The engine's part of starting the game: makes the first scene's objects (SceneObjects.cs), runs frames until StartScene is
// gone and the login window waits for a sign-in, then takes a player's input lines (PlayerInput.cs) and says where it stands;
// the engine stand-in prints the logs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

static class Program
{
    // One minute of game time to reach the login window
    const int MaxFrames = 60 * 60;

    static string s_lastException, s_lastError;
    static StartScene s_start;
    static int s_startEndedAt;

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
        YIMEngine.IMAPI.Log = line => Console.WriteLine("[chat] " + line);
        Console.WriteLine("[start] Loading StartScene; the game's server host (Debug.Cgi) is " + PlayerPrefs.GetString("Debug.Cgi"));

        SceneObjects.Watch();
        s_start = SceneObjects.MakeStartScene();
        // Frames run until the login window waits for a sign-in, or StartScene is still there a second after its Start
        // ended (an exception ends it), at most a minute
        EngineLoop.RunUntil(() => SignInWaits() || StartEnded() > 60, MaxFrames);
        if (Console.IsInputRedirected)
            for (string line; (line = Console.In.ReadLine()) != null;) PlayerInput.Step(line);

        Console.WriteLine("[start] Stopped at frame {0} ({1:0.#} s of game time): {2}; last exception: {3}; last error: {4}",
            Time.frameCount, Time.time, Where(), s_lastException ?? "none", s_lastError ?? "none");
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

    // Frames since StartScene.Start ended with StartScene still there (0 while it runs or once StartScene is gone)
    static int StartEnded()
    {
        if (s_start == null || EngineLoop.RunningRoutines(s_start).Count > 0) return s_startEndedAt = 0;
        if (s_startEndedAt <= 0) s_startEndedAt = Time.frameCount;
        return Time.frameCount - s_startEndedAt;
    }

    // StartScene is gone, and the login window shows its sign-in buttons
    static bool SignInWaits()
    {
        LoginButtonProxy buttons = UnityEngine.Object.FindObjectOfType<LoginButtonProxy>();
        return s_start == null && buttons != null && buttons.IsButtonCreated;
    }

    static string Where()
    {
        if (SignInWaits()) return "the login window waits for a sign-in";
        if (s_start == null && Global.gameStatus == GameStatus.Playing && UIMain.uimain != null)
            return "the main game plays (UI_Main, UI_Menu, the wheel and the player's island)";
        if (s_start == null) return "StartScene is gone; the game's status is " + Global.gameStatus;
        if (StartEnded() > 0) return "StartScene.Start ended without finishing";
        IEnumerator[] waiting = EngineLoop.RunningRoutines(s_start)[0];
        string where = "StartScene.Start is still waiting in " + Where(waiting);
        GameAssetRequest request = waiting[0] as GameAssetRequest;
        // The game waits, with no time limit, for each asset it asks
        if (request != null && !request.isDone) where += " for the asset \"" + request.path + "\"";
        return where;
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
