// Stand-in for the Unity engine's core (UnityEngine): Resources, TextAsset and AssetBundle; no assets ship, so what no file provides loads as null
// from Resources, and a bundle's assets are blank placeholders (Placeholder.cs).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public byte[] bytes { get { return m_bytes; } }
        public string text { get { return new StreamReader(new MemoryStream(m_bytes), true).ReadToEnd(); } }
        public override string ToString() { return text; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset { get { return m_asset; } }
    }
    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset { get { return m_asset; } }
    }

    internal static class Later
    {
        // The operation is done from the next frame on
        internal static T Op<T>(T op) where T : AsyncOperation { int f = Time.frameCount; op.m_done = () => Time.frameCount > f; return op; }
    }

    // Loads files placed under <dataPath>/Resources: any file as a TextAsset, an image file also as a Texture2D, a .json file as a ScriptableObject
    public static class Resources
    {
        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                if (f.EndsWith(".meta")) continue;
                Object o = null;
                if (type.IsAssignableFrom(typeof(TextAsset))) o = new TextAsset(File.ReadAllBytes(f));
                else if (type.IsAssignableFrom(typeof(Texture2D))) { Texture2D t = new Texture2D(2, 2); if (t.LoadImage(File.ReadAllBytes(f))) o = t; }
                else if (typeof(ScriptableObject).IsAssignableFrom(type) && f.EndsWith(".json")) { o = ScriptableObject.CreateInstance(type); JsonUtility.FromJsonOverwrite(File.ReadAllText(f), o); }
                if (o != null) { o.name = Path.GetFileName(path); return o; }
            }
            return null;
        }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type) { return Later.Op(new ResourceRequest { m_asset = Load(path, type) }); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        /// <summary>
        /// Does nothing here, whereas Unity frees the memory the asset holds.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return Later.Op(new AsyncOperation()); }
    }

    // The engine's bundle format can't be read here and no bundle ships: any bundle opens as a blank placeholder bundle,
    // giving each asset once per name and type
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();
        internal static AssetBundle Open(string name) { return new AssetBundle { name = name }; }
        public static AssetBundle LoadFromFile(string path) { return Open(Path.GetFileName(path)); }
        /// <summary>
        /// The crc and offset arguments are ignored, so no checksum is checked and the file is
        /// never read, unlike Unity, which fails to load on a mismatched crc.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path); }
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset) { return LoadFromFile(path); }
        public static AssetBundle LoadFromMemory(byte[] binary) { return Open(""); }
        /// <summary>
        /// Always false here, even though LoadAsset returns an asset for any name, while Unity
        /// answers true only for assets the bundle holds.
        /// </summary>
        public bool Contains(string name) { return false; }
        public Object LoadAsset(string name) { return LoadAsset(name, typeof(GameObject)); }
        public Object LoadAsset(string name, Type type)
        {
            Object o;
            string key = type.FullName + ":" + name;
            if (!m_assets.TryGetValue(key, out o)) m_assets[key] = o = Placeholder.Asset(this.name, name, type);
            return o;
        }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(GameObject)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return Later.Op(new AssetBundleRequest { m_asset = LoadAsset(name, type) }); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
        public void Unload(bool unloadAllLoadedObjects) { m_destroyed = true; }
    }

    public class AssetBundleManifest : Object
    {
        public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }
    }

    public static class Caching
    {
        public static long maximumAvailableDiskSpace { get; set; }
        public static bool IsVersionCached(string url, int version) { return false; }
    }
}
