// Stand-in for the Bugly crash-report agent: takes its settings and reports nothing.
using UnityEngine;

public static class BuglyAgent
{
    public delegate void LogCallbackDelegate(string condition, string stackTrace, LogType type);

    public static void ConfigDebugMode(bool enable) { }
    public static void ConfigDefault(string channel, string version, string user, long delay) { }
    public static void ConfigAutoReportLogLevel(LogSeverity level) { }
    public static void ConfigAutoQuitApplication(bool autoQuit) { }
    public static void RegisterLogCallback(LogCallbackDelegate handler) { }
    /// <summary>
    /// Does nothing here, unlike the real agent, which starts crash reporting.
    /// </summary>
    public static void InitWithAppId(string appId) { }
    public static void SetUserId(string userId) { }
}
