// Stand-in for the Unity engine's core (UnityEngine): particles, Android Java bridge, JsonUtility, RectTransformUtility, GUI/Gizmos and the on-screen keyboard.
using System;

namespace UnityEngine
{
    // Plays on the frame clock for its duration; nothing is drawn
    public sealed class ParticleSystem : Component
    {
        float m_start = -1;
        public float duration { get; set; } = 5;
        public bool loop { get; set; }
        public bool isPlaying { get { return m_start >= 0 && (loop || Time.time - m_start < duration); } }
        public void Play(bool withChildren = true)
        {
            m_start = Time.time;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(false);
        }
        public void Stop(bool withChildren = true)
        {
            m_start = -1;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Stop(false);
        }
        public void Pause(bool withChildren = true) { Stop(withChildren); }
        public void Clear(bool withChildren = true) { }
    }

    // No Java VM here: calls answer defaults, object results a blank Java object, strings ""; a class's "currentActivity" is
    // the app's activity, whose payments the billing stand-in answers
    public class AndroidJavaObject : IDisposable
    {
        const string Activity = "android.app.Activity";
        readonly string m_class;
        public AndroidJavaObject(string className, params object[] args) { m_class = className; }
        static T Default<T>()
        {
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject("java.lang.Object");
            return default(T);
        }
        public void Call(string methodName, params object[] args) { if (m_class == Activity) Billing.Call(methodName); }
        public T Call<T>(string methodName, params object[] args) { return Default<T>(); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Default<T>(); }
        public T Get<T>(string fieldName) { return Default<T>(); }
        public void Set<T>(string fieldName, T val) { }
        public T GetStatic<T>(string fieldName) { return fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(Activity) : Default<T>(); }
        public void SetStatic<T>(string fieldName, T val) { }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
        public static int DetachCurrentThread() { return 0; }
    }

    public static class RectTransformUtility
    {
        // A null camera means a screen-space overlay canvas, as in the engine
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = screenPoint;
            if (cam == null) return true;
            Ray ray = cam.ScreenPointToRay(screenPoint);
            Vector3 n = rect.rotation * Vector3.back;
            float d = Vector3.Dot(ray.direction, n);
            if (Math.Abs(d) < 1e-6f) return false;
            float t = Vector3.Dot(rect.position - ray.origin, n) / d;
            worldPoint = ray.GetPoint(t);
            return true;
        }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint); }
    }

    public static class JsonUtility
    {
        static readonly System.Text.Json.JsonSerializerOptions s_options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
        // Sets the serialized fields (public or [SerializeField]) that the json names
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            foreach (System.Text.Json.JsonProperty p in System.Text.Json.JsonDocument.Parse(json).RootElement.EnumerateObject())
            {
                System.Reflection.FieldInfo f = objectToOverwrite.GetType().GetField(p.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    f.SetValue(objectToOverwrite, System.Text.Json.JsonSerializer.Deserialize(p.Value.GetRawText(), f.FieldType, s_options));
            }
        }
    }

    public static class GUI
    {
        public static Color color { get; set; }
        public static void Label(Rect position, string text) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class TouchScreenKeyboard
    {
        public static bool visible { get { return false; } }
        public static Rect area { get { return new Rect(); } }
    }
}
