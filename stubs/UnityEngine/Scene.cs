// Stand-in for the Unity engine's core (UnityEngine.SceneManagement): no scene ships, so a loaded scene is empty (sceneLoaded lets the
// start make what it would hold); loading one clears the old scene's objects.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        int m_handle;
        internal Scene(int handle) { m_handle = handle; }
        public int handle { get { return m_handle; } }
        public string name { get { return SceneManager.NameOf(m_handle); } }
        /// <summary>
        /// In this stub the path is built from the name under one fixed folder, while Unity gives
        /// the path of the scene asset as it sits in the project.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public GameObject[] GetRootGameObjects()
        {
            int h = m_handle;
            return EngineLoop.AllObjects().FindAll(g => g.transform.parent == null && g.m_scene == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.m_handle == b.m_handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_handle != b.m_handle; }
        public override bool Equals(object o) { return o is Scene && ((Scene)o).m_handle == m_handle; }
        public override int GetHashCode() { return m_handle; }
    }

    public static class SceneManager
    {
        internal const int DontDestroyScene = -1;
        static readonly List<string> s_names = new List<string> { "StartScene" };
        internal static int ActiveHandle = 1;
        // The build's scenes by index
        static readonly string[] s_build = { "StartScene", "Login", "Main" };
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static string NameOf(int h) { return h == DontDestroyScene ? "DontDestroyOnLoad" : h > 0 && h <= s_names.Count ? s_names[h - 1] : ""; }
        public static Scene GetActiveScene() { return new Scene(ActiveHandle); }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(s_build[sceneBuildIndex], mode); }
        /// <summary>
        /// This stub loads at once: the old roots are destroyed and sceneLoaded runs before this
        /// returns, while Unity finishes the load on the next frame. In Single mode this stub also
        /// clears only the active scene's objects, where Unity closes every loaded scene.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Scene old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject g in old.GetRootGameObjects()) EngineLoop.DestroyNow(g);
            }
            s_names.Add(sceneName);
            Scene s = new Scene(s_names.Count);
            if (mode == LoadSceneMode.Single)
            {
                ActiveHandle = s.handle;
                Time.LevelLoadTime = Time.time;
            }
            if (sceneLoaded != null) sceneLoaded(s, mode);
        }
        // Loads on the next frame
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int frame = Time.frameCount;
            bool loaded = false;
            AsyncOperation op = new AsyncOperation();
            op.m_done = () =>
            {
                if (!loaded && Time.frameCount > frame) { loaded = true; LoadScene(sceneName, mode); }
                return loaded;
            };
            EngineLoop.Track(op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return LoadSceneAsync(s_build[sceneBuildIndex], mode); }
    }
}
