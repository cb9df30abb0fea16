// Stand-in for the Unity engine's core (UnityEngine): Application (a phone build), PlayerPrefs in a file, Screen, SystemInfo, Handheld, QualitySettings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew,
        Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak,
        Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;

        static string Dir(string sub)
        {
            // Files live under the folder named by UNITY_STANDIN_DATA, or under a folder in the
            // system temp path, and the folder is created on every lookup, whereas Unity gives
            // each app its own fixed folder.
            string root = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
            if (string.IsNullOrEmpty(root)) root = Path.Combine(Path.GetTempPath(), "unity-standin");
            string d = Path.Combine(root, sub);
            Directory.CreateDirectory(d);
            return d;
        }
        public static string persistentDataPath { get { return Dir("persistent"); } }
        public static string dataPath { get { string d = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATAPATH"); return string.IsNullOrEmpty(d) ? Dir("data") : d; } }
        public static string streamingAssetsPath { get { return Dir("StreamingAssets"); } }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.standin.game"; } }
        public static int targetFrameRate { get; set; }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>
        /// Only writes a log line, where Unity would open the URL in the device's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
        /// <summary>
        /// Unlike Unity, the process keeps running: this only sends OnApplicationQuit to the
        /// behaviours, raises quitting and writes the prefs file.
        /// </summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>()) Messages.Send(b, "OnApplicationQuit");
            if (quitting != null) quitting();
            PlayerPrefs.Save();
        }

        internal static void CallLog(string condition, string stack, LogType t)
        {
            LogCallback a = logMessageReceived, b = logMessageReceivedThreaded;
            if (a == null && b == null) return;
            if (s_inLog) return;
            stack = stack ?? Environment.StackTrace;
            s_inLog = true;
            try
            {
                if (a != null) a(condition, stack, t);
                if (b != null) b(condition, stack, t);
            }
            catch (Exception e) { Console.WriteLine("[Exception] " + e); }
            finally { s_inLog = false; }
        }
        [ThreadStatic] static bool s_inLog;
    }

    // Kept in a file under persistentDataPath; each line is base64(key) type base64(value)
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_prefs;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (s_prefs != null) return s_prefs;
                s_prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split(' ');
                        if (p.Length != 3) continue;
                        string k = Encoding.UTF8.GetString(Convert.FromBase64String(p[0])), v = Encoding.UTF8.GetString(Convert.FromBase64String(p[2]));
                        s_prefs[k] = p[1] == "i" ? (object)int.Parse(v) : p[1] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
                    }
                return s_prefs;
            }
        }
        static string B(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }
        public static void Save()
        {
            if (s_prefs == null) return;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in s_prefs)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                sb.Append(B(kv.Key)).Append(' ').Append(t).Append(' ').Append(B(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }
        /// <summary>
        /// Every change is written to the file at once, where Unity keeps changes in memory until
        /// Save is called or the app quits.
        /// </summary>
        static void Set(string key, object v) { Prefs[key] = v; Save(); }
        static T Get<T>(string key, T d) { object v; return Prefs.TryGetValue(key, out v) && v is T ? (T)v : d; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        static int s_w = 1920, s_h = 1080;
        public static int width { get { return s_w; } }
        public static int height { get { return s_h; } }
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// The fullscreen flag, and the refresh rate in the overload below, are ignored here; only
        /// the reported width and height change, while Unity also switches the display mode.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { s_w = w; s_h = h; }
        public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) { SetResolution(w, h, fullscreen); }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum NPOTSupport { None, Restricted, Full }

    // Answers as a mid-range phone would
    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn Phone"; } }
        public static string deviceName { get { return "StandIn"; } }
        public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string operatingSystem { get { return "Android OS 9 / API-28"; } }
        public static int systemMemorySize { get { return 4096; } }
        public static int processorCount { get { return 8; } }
        public static string processorType { get { return "ARM64 FP ASIMD AES"; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static string graphicsDeviceName { get { return "StandIn GPU"; } }
        public static string graphicsDeviceVendor { get { return "StandIn"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "OpenGL ES 3.2"; } }
        public static int graphicsShaderLevel { get { return 50; } }
        public static int maxTextureSize { get { return 8192; } }
        public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
        public static int supportedRenderTargetCount { get { return 8; } }
        public static bool supportsShadows { get { return true; } }
        public static bool supportsRenderTextures { get { return true; } }
        public static bool supportsRenderToCubemap { get { return true; } }
        public static bool supportsImageEffects { get { return true; } }
        public static int supportsStencil { get { return 1; } }
        public static bool supports3DTextures { get { return true; } }
        public static bool supportsSparseTextures { get { return false; } }
        public static bool supportsInstancing { get { return true; } }
        public static bool supportsComputeShaders { get { return true; } }
        public static bool supportsAccelerometer { get { return true; } }
        public static bool supportsGyroscope { get { return true; } }
        public static bool supportsLocationService { get { return true; } }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    // No movie is played and the phone doesn't buzz
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { return false; }
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return false; }
        public static bool PlayFullScreenMovie(string path) { return false; }
        public static void Vibrate() { }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }
}
