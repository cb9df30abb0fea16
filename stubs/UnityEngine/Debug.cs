// Stand-in for the Unity engine's core (UnityEngine): Debug logging to the console (and Application's log events), LogType and UnityEngine.Assertions.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static string S(object o) { return o == null ? "Null" : o.ToString(); }
        static void Write(LogType t, string msg)
        {
            Console.WriteLine(t == LogType.Log ? msg : "[" + t + "] " + msg);
            Application.CallLog(msg, null, t);
        }
        public static void Log(object message) { Write(LogType.Log, S(message)); }
        /// <summary>
        /// The context object is dropped. Unity uses it to link the message to that object in the
        /// Editor, and it does not change the logged text.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { LogFormat(format, args); }
        public static void LogWarning(object message) { Write(LogType.Warning, S(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, S(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception)
        {
            Console.WriteLine("[Exception] " + exception);
            Application.CallLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, S(message)); }
    }
}

namespace UnityEngine.Assertions
{
    // Game files only name this namespace in using lines
    public static class Assert { }
}
