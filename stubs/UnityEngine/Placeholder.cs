// Stand-in for the Unity engine's loading of assets (UnityEngine) where none ships: blank placeholders. Nothing is drawn.
// - A bundle opens blank; each asset asked of it is a blank placeholder of the asked type named after the asset (a
//   GameObject for no type); a text, font or bundle manifest stays absent, as no file holds one.
// - A placeholder prefab, and every clone of it, answers as the prefab would for the code that asks of it:
//   Transform.Find(path) gives a placeholder child of that name, GetChild(index) one at each index it lacks;
//   GetComponent<T> and GetComponentInChildren<T> give a T added on first ask, GetComponentInParent<T> one added on the
//   topmost placeholder above where no parent has one; a
//   game script on it gets, before its Awake, what loading a prefab gives its null serialized fields (public or
//   [SerializeField]): a placeholder for an engine object (a child named after the field for a GameObject or
//   component, or the game script of its type that the object or one above holds, a blank asset otherwise), the values
//   the code shows the prefab holds (s_values), "" for a string, a new instance for a [Serializable] class, an empty
//   list, an array holding one blank asset for an array of assets (a prefab's sprite list is never empty), else an empty
//   array;
//   an array of scene parts that the code sized gets a placeholder child (field name and index) for each element it
//   lacks. Field placeholders nest at most four deep (a game script there, whose fields would stay empty, is left out). A
//   placeholder's renderer has a blank material.
// - T resolves by one rule: of T (if concrete) and the concrete classes deriving from it, the one whose name shares the
//   most words with the placeholder's path (bundle file, asset and child names; words split at capitals and marks),
//   then has the fewest words not in it; with no word shared, T if concrete, else its only concrete subclass. So UIWin
//   on "login/Login" is UILogin, LoginButtonBase on "tencent/LoginButton" is LoginButtonTencent.
// - A prefab holds from the start the game script named as it, if there is one ("Wheel" holds Wheel, "UI_Main" UIMain),
//   or the one s_holds names, so its clones wake it as the prefab's would.
// - A scene doesn't ship either: the start makes the objects of a scene it loads as blank placeholders
//   (BlankScene.Make), the scripts it names added, and woken once all are there.
// - A game script that GetComponent adds to a placeholder that the code has switched off wakes at once, as the prefab's own
//   woke when the object was made (a shell or loading view made and hidden before its script is asked for).
// - What a prefab holds that a blank can't tell (children the code walks by index, parts another script reads before they
//   wake), the start says by the prefab's name (BlankScene.Holds); it is set on the placeholder prefab when it is made.
// Objects made by code keep the engine's plain behaviour.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class BlankScene
    {
        // What the start knows of a prefab, by its name: what it lacks (its placeholder, and each clone, answers GetComponent
        // for that type with none), and what it holds that a blank can't tell (set on the placeholder prefab when it is made)
        internal static readonly HashSet<string> Lacking = new HashSet<string>();
        internal static readonly Dictionary<string, Action<GameObject>> Holding = new Dictionary<string, Action<GameObject>>();

        public static void Lacks(string prefab, Type component)
        {
            Lacking.Add(prefab + "/" + component.FullName);
        }

        public static void Holds(string prefab, Action<GameObject> set)
        {
            Holding[prefab] = set;
        }

        public static GameObject Make(string name, params Type[] components)
        {
            GameObject g = Placeholder.Make(name, new Placeholder("scene/" + name, 0));
            g.m_active = false;
            g.m_scene = SceneManagement.SceneManager.ActiveHandle;
            EngineLoop.Register(g);
            foreach (Type t in components) g.AddComponent(t);
            g.SetActive(true);
            return g;
        }
    }

    internal sealed class Placeholder
    {
        const int MaxDepth = 4;
        static readonly Regex s_word = new Regex("[A-Z]+(?![a-z])|[A-Z]?[a-z]+|[0-9]+");
        static readonly Dictionary<Type, List<Type>> s_classes = new Dictionary<Type, List<Type>>();
        static List<Type> s_components;
        static int s_assemblies;

        readonly string m_path;
        Type m_named;
        readonly HashSet<string> m_words;
        readonly int m_depth;

        internal Placeholder(string path, int depth)
        {
            m_path = path;
            m_depth = depth;
            m_words = new HashSet<string>(Words(path));
        }

        static string Plain(string s) { return Regex.Replace(s, "[^A-Za-z0-9]", "").ToLowerInvariant(); }

        static List<string> Words(string s)
        {
            List<string> r = new List<string>();
            foreach (Match m in s_word.Matches(s)) r.Add(m.Value.ToLowerInvariant());
            return r;
        }

        // A file the app packs under streaming assets that isn't there: a bundle that doesn't ship
        internal static bool Unshipped(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            return path.StartsWith(Application.streamingAssetsPath) && !File.Exists(path);
        }

        internal static Object Asset(string bundle, string name, Type type)
        {
            if (type == typeof(Object)) type = typeof(GameObject);
            if (type == typeof(TextAsset) || type == typeof(Font) || type == typeof(AssetBundleManifest)) return null;
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return Blank(type, name);
            GameObject g = Make(name, new Placeholder(bundle + "/" + name, 0));
            Type named = ClassesOf(typeof(MonoBehaviour)).Find(c => !Cloner.Engine(c) && Plain(c.Name) == Plain(name));
            if (named != null && !BlankScene.Lacking.Contains(name + "/" + named.FullName)) g.AddComponent(named);
            Action<GameObject> holds;
            if (BlankScene.Holding.TryGetValue(name, out holds)) holds(g);
            return type == typeof(GameObject) ? g : (Object)g.GetComponent(type);
        }

        // A prefab asset is in no scene (it never wakes); a child of a scene object is in its scene
        internal static GameObject Make(string name, Placeholder p, Transform parent = null)
        {
            GameObject g = new GameObject(true) { name = name, m_placeholder = p };
            g.Attach(new RectTransform());
            if (parent == null) return g;
            g.m_scene = parent.root.m_gameObject.m_scene;
            if (g.m_scene != 0) EngineLoop.Register(g);
            g.transform.SetParent(parent, false);
            return g;
        }

        // The child of that name under a placeholder (made on first ask), or null under an object made by code
        internal static Transform Child(Transform parent, string name, int depth = -1)
        {
            Placeholder p = parent.m_gameObject.m_placeholder;
            if (p == null) return null;
            foreach (Transform c in parent.m_children) if (c.name == name) return c;
            return Make(name, new Placeholder(p.m_path + "/" + name, depth < 0 ? p.m_depth : depth), parent).transform;
        }

        // GetComponent's answer on a placeholder: the asked component, added on first ask; but the two windows that never hide
        // hold no Popup (the game counts a shown Popup as up until it hides): the login window, which the game destroys once
        // signed in, and the island's interface, which it opens for good with the main screen
        internal static Component Add(GameObject g, Type type)
        {
            Type t = g.m_placeholder == null || (type.Name == "Popup" && Regex.IsMatch(g.m_placeholder.m_path, "/(Login|UI_Island)$")) ? null : g.m_placeholder.Resolve(type);
            return t == null || BlankScene.Lacking.Contains(g.m_placeholder.m_path.Substring(g.m_placeholder.m_path.LastIndexOf('/') + 1) + "/" + type.FullName) ? null : g.AddComponent(t);
        }

        // GetComponentInParent's answer where no parent has one: added on the topmost placeholder above (the prefab's root)
        internal static Component AddAtRoot(GameObject g, Type type)
        {
            GameObject top = null;
            for (Transform t = g.transform; t != null && t.m_gameObject.m_placeholder != null; t = t.m_parent) top = t.m_gameObject;
            return top == null ? null : Add(top, type);
        }

        Type Resolve(Type type)
        {
            List<Type> classes = ClassesOf(type);
            Type best = null;
            int bestShared = 0, bestExtra = 0;
            foreach (Type c in classes)
            {
                List<string> words = Words(c.Name);
                int shared = words.FindAll(m_words.Contains).Count, extra = words.Count - shared;
                if (shared > bestShared || (shared > 0 && shared == bestShared && extra < bestExtra)) { best = c; bestShared = shared; bestExtra = extra; }
            }
            if (best != null) return best;
            return classes.Count > 0 && (classes[0] == type || classes.Count == 1) ? classes[0] : null;
        }

        // T first if concrete, then the concrete components deriving from it by name, in the assemblies loaded so far (found
        // again when another has loaded, as one loads on first use)
        static List<Type> ClassesOf(Type type)
        {
            List<Type> l;
            Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
            if (loaded.Length != s_assemblies)
            {
                s_assemblies = loaded.Length;
                s_components = null;
                s_classes.Clear();
            }
            if (s_classes.TryGetValue(type, out l)) return l;
            if (s_components == null)
            {
                s_components = new List<Type>();
                foreach (Assembly a in loaded)
                {
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type t in types)
                        if (t != null && !t.IsAbstract && !t.ContainsGenericParameters && typeof(Component).IsAssignableFrom(t)) s_components.Add(t);
                }
            }
            l = s_components.FindAll(type.IsAssignableFrom);
            l.Sort((a, b) => a == type ? -1 : b == type ? 1 : string.CompareOrdinal(a.Name, b.Name));
            return s_classes[type] = l;
        }

        // Values that the code shows a prefab's script holds where the blank default can't be ("Class.field", or
        // "object/Class.field" on the object of that name; for an array of scene parts, its length; for an engine script's
        // scene part, the child's name): the game shows and hides a Popup with Show and Hide, which count it as shown for an
        // animated type (Fade), not for None, which counts it while it is active, shown or not; UIMyFriendsTab has a notice
        // for each of its three tabs; a scroll view scrolls its content in its viewport; the private chat window's input bar sends to the
        // partner (FootChatType.Private, as UIMyFriendsFootChat sets it while a private chat is open)
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>
        {
            { "Popup.type", 2 }, { "UIMyFriendsTab._notices", 3 }, { "ScrollRect.content", "content" }, { "ScrollRect.viewport", "viewport" },
            { "UI_MyPrivateChat/UIChatFoot.chatType", 2 },
        };

        // Before a game script's Awake on a placeholder
        internal static void Fill(MonoBehaviour b)
        {
            Placeholder p = b.m_gameObject.m_placeholder;
            if (p != null) Preset(b, p);
            if (p != null && p.m_depth < MaxDepth) Fill(b, b.m_gameObject, p.m_depth, 0);
            if (p != null && b.GetType().Name == "Popup")
                foreach (string setting in new[] { "isPopup", "showMask", "hideMainUI", "autoDestory" }) b.GetType().GetField(setting).SetValue(b, false);
        }

        // What a prefab sets on three scripts where the code's defaults would stall the game: a Popup shows and hides with the
        // animation the prefab gives it (with none, the game counts it as shown while it is active), a placeholder's fades;
        // a WheelRotate turns a super wheel on a super wheel's prefab only (the count of slots it turns past depends on it);
        // the wheel's prize effect holds its three coin effects, small to large (Coins), which it plays by index
        static void Preset(MonoBehaviour b, Placeholder p)
        {
            FieldInfo coins = b.GetType().GetField("Coins");
            if (coins != null && coins.FieldType == typeof(GameObject[]) && coins.GetValue(b) == null) coins.SetValue(b, new GameObject[3]);
            FieldInfo animation = b.GetType().Name == "Popup" ? b.GetType().GetField("type") : null;
            if (animation != null) animation.SetValue(b, Enum.Parse(animation.FieldType, "Fade"));
            FieldInfo super = b.GetType().Name == "WheelRotate" ? b.GetType().GetField("isSuperWheel") : null;
            if (super != null) super.SetValue(b, p.m_words.Contains("super"));
        }

        static void Fill(object target, GameObject host, int depth, int nesting)
        {
            foreach (KeyValuePair<FieldInfo, bool> f in Cloner.FieldsOf(target.GetType()))
            {
                object v = f.Key.GetValue(target);
                if (f.Value) continue;
                Array a = v as Array;
                // An array the code sized holds, where it has no element yet, the part that the prefab would put there
                if (a != null && !Asset(a.GetType().GetElementType()) && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    for (int i = 0; i < a.Length; i++)
                        if ((Object)a.GetValue(i) == null) a.SetValue(Value(a.GetType().GetElementType(), f.Key.Name + i, host, depth, nesting), i);
                if (v is Object ? (Object)v != null : v != null) continue;
                v = Value(f.Key.FieldType, f.Key.Name, host, depth, nesting);
                if (v != null) f.Key.SetValue(target, v);
            }
        }

        static object Value(Type t, string name, GameObject host, int depth, int nesting)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray && Asset(t.GetElementType()))
            {
                Array one = Array.CreateInstance(t.GetElementType(), 1);
                one.SetValue(Blank(t.GetElementType(), name + "0"), 0);
                return one;
            }
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            // A game script at the depth limit would keep its own fields unfilled: the field stays empty instead
            if (typeof(MonoBehaviour).IsAssignableFrom(t) && !Cloner.Engine(t) && depth + 1 >= MaxDepth) return null;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                // A game script that the prefab holds on the object or above it is the one a reference of its type names
                Component[] above = Cloner.Engine(t) ? new Component[0] : host.GetComponentsInParent(t, true);
                if (above.Length > 0) return above[0];
                Transform c = Child(host.transform, name, depth + 1);
                return t == typeof(GameObject) ? c.gameObject : (object)c.gameObject.GetComponent(t);
            }
            if (Asset(t)) return Blank(t, name);
            if (!t.IsClass || t.IsAbstract || t.IsGenericType || nesting > 7 || !t.IsDefined(typeof(SerializableAttribute), false)
                || (t.Namespace ?? "").StartsWith("System") || t.GetConstructor(Type.EmptyTypes) == null) return null;
            object o = Activator.CreateInstance(t);
            Fill(o, host, depth, nesting + 1);
            return o;
        }

        // An engine object that is no part of a scene's tree: a sprite, texture, material, clip...
        static bool Asset(Type t) { return typeof(Object).IsAssignableFrom(t) && t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t); }

        // A blank engine object: made by its first constructor of fewest parameters, each given its default
        static Object Blank(Type t, string name)
        {
            if (t.IsAbstract) return null;
            Object o;
            if (typeof(ScriptableObject).IsAssignableFrom(t)) o = ScriptableObject.CreateInstance(t);
            else
            {
                ConstructorInfo ctor = null;
                foreach (ConstructorInfo c in t.GetConstructors())
                    if (ctor == null || c.GetParameters().Length < ctor.GetParameters().Length) ctor = c;
                if (ctor == null) return null;
                o = (Object)ctor.Invoke(Array.ConvertAll(ctor.GetParameters(), p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null));
            }
            o.name = name;
            return o;
        }
    }
}
