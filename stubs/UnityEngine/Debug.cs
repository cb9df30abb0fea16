// Stand-in for the Unity engine's core (UnityEngine): Debug logging to the console, LogType, the log handlers and UnityEngine.Assertions.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        bool logEnabled { get; set; }
        ILogHandler logHandler { get; set; }
        void Log(LogType logType, object message);
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler) { this.logHandler = logHandler; logEnabled = true; }
        public bool logEnabled { get; set; }
        public ILogHandler logHandler { get; set; }
        public void Log(LogType logType, object message) { if (logEnabled) logHandler.LogFormat(logType, null, "{0}", message); }
        public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (logEnabled) logHandler.LogFormat(logType, context, format, args); }
        public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
    }

    // Writes each entry to the console and hands it to Application's log events
    class ConsoleLogHandler : ILogHandler
    {
        public void LogFormat(LogType t, Object context, string format, params object[] args)
        {
            string msg = args == null || args.Length == 0 ? format : string.Format(format, args);
            Console.WriteLine(t == LogType.Log ? msg : "[" + t + "] " + msg);
            Application.CallLog(msg, Environment.StackTrace, t);
        }
        public void LogException(Exception e, Object context)
        {
            Console.WriteLine("[Exception] " + e);
            Application.CallLog(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        }
    }

    public static class Debug
    {
        static readonly ILogger s_logger = new Logger(new ConsoleLogHandler());
        static string S(object o) { return o == null ? "Null" : o.ToString(); }
        public static void Log(object message) { s_logger.Log(LogType.Log, S(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { s_logger.LogFormat(LogType.Log, null, format, args); }
        public static void LogFormat(Object context, string format, params object[] args) { LogFormat(format, args); }
        public static void LogWarning(object message) { s_logger.Log(LogType.Warning, S(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { s_logger.Log(LogType.Error, S(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { s_logger.LogException(exception, null); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void LogAssertion(object message) { s_logger.Log(LogType.Assert, S(message)); }
        public static void Assert(bool condition) { if (!condition) s_logger.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) s_logger.Log(LogType.Assert, S(message)); }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + " " + userMessage) { }
    }

    // The engine's asserts log the failure (they don't throw unless raiseExceptions is set)
    public static class Assert
    {
        public static bool raiseExceptions;
        static void Fail(string m, string user)
        {
            if (raiseExceptions) throw new AssertionException(m, user);
            Debug.LogAssertion(m + (user == null ? "" : " " + user));
        }
        public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Value was False", message); }
        public static void IsNull(object value, string message = null) { if (!(value == null || (value is Object && (Object)value == null))) Fail("Value was not Null", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null) { if (!Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " == " + actual, message); }
        public static void AreNotEqual<T>(T expected, T actual, string message = null) { if (Equals(expected, actual)) Fail("Values are equal. " + expected, message); }
    }
}
