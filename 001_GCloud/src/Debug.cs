using System;

/// <summary>
/// The game's logging front: shadows UnityEngine.Debug and forwards to it only while enabled. The
/// parts of a message are joined, so Debug.Log("url=", url) logs "url=" followed by the url.
/// </summary>
public static class Debug
{
    public static bool enabled = true;

    static string Join(object[] message)
    {
        if (message == null)
            return "Null";
        return message.Length == 1 ? Convert.ToString(message[0]) : string.Concat(message);
    }

    public static void Log(params object[] message)
    {
        if (enabled)
            UnityEngine.Debug.Log(Join(message));
    }

    public static void LogWarning(params object[] message)
    {
        if (enabled)
            UnityEngine.Debug.LogWarning(Join(message));
    }

    public static void LogError(params object[] message)
    {
        if (enabled)
            UnityEngine.Debug.LogError(Join(message));
    }

    public static void LogFormat(string format, params object[] args)
    {
        if (enabled)
            UnityEngine.Debug.LogFormat(format, args);
    }

    public static void LogException(Exception exception)
    {
        if (enabled)
            UnityEngine.Debug.LogException(exception);
    }
}
