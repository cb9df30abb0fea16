// Stand-in for the Unity engine's loading of assets (UnityEngine) where none ships: blank placeholders. Nothing is drawn.
// - A bundle opens blank; each asset asked of it is a blank placeholder of the asked type named after the asset (a
//   GameObject for no type); a text, font or bundle manifest stays absent, as no file holds one.
// - A placeholder prefab, and every clone of it, answers as the prefab would for the code that asks of it:
//   Transform.Find(path) gives a placeholder child of that name, GetChild(index) one at each index it lacks;
//   GetComponent<T> and GetComponentInChildren<T> give a T added on first ask, GetComponentInParent<T> one added on the
//   topmost placeholder above where no parent has one; a game script added to a placeholder that the code has switched off
//   wakes at once, as the prefab's own woke when the object was made.
// - A game script on it gets, before its Awake, what loading a prefab gives its null serialized fields (public or
//   [SerializeField]): a placeholder for an engine object (a child named after the field for a GameObject or component,
//   under the parents that the script's code walks up from it: F.transform.parent.parent gives FParent2/FParent1/F; or
//   the game script of its type that the object or one above holds, a blank asset otherwise), "" for a string, a new
//   instance for a [Serializable] class, an empty list, and an array: of assets, one blank asset (a prefab's sprite list
//   is never empty); of scene parts, a placeholder part (field name and index) at each index up to the highest that the
//   code of the script's class reads (Coins[2] gives three; [i] or [i - 1] in a loop counting to 5 gives five; [i % 2]
//   two), else none. An array the code sized gets a part at each index it lacks. Field placeholders nest at most four
//   deep (a game script there, whose fields would stay empty, is left out). A placeholder's renderer has a blank
//   material, its animator a blank controller. A game script that the code adds to a prefab asset, which never wakes,
//   gets them as it is added.
// - T resolves by one rule: of T (if concrete) and the concrete classes deriving from it, the one whose name shares the
//   most words with the placeholder's path (bundle file, asset and child names; words split at capitals and marks),
//   then has the fewest words not in it; with no word shared, T if concrete, else its only concrete subclass. So UIWin
//   on "login/Login" is UILogin, LoginButtonBase on "tencent/LoginButton" is LoginButtonTencent.
// - A prefab holds from the start the game script named as it, if there is one ("Wheel" holds Wheel, "UI_Main" UIMain),
//   so its clones wake it as the prefab's would; where the code adds a script of that kind itself, the guess goes.
// - A class whose settings are the ticks of a prefab author (BlankScene.Unticked) has them all off on a placeholder.
// - A scene doesn't ship either: the start makes the objects of a scene it loads as blank placeholders
//   (BlankScene.Make), the scripts it names added, and woken once all are there.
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
        internal static readonly HashSet<Type> Unticking = new HashSet<Type>();

        // The class's serialized bools are what a prefab's author ticks: on a placeholder they are all off
        public static void Unticked(Type script)
        {
            Unticking.Add(script);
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
            if (!ScenePart(type)) return Blank(type, name);
            GameObject g = Make(name, new Placeholder(bundle + "/" + name, 0));
            Type named = g.m_placeholder.m_named = ClassesOf(typeof(MonoBehaviour)).Find(c => !Cloner.Engine(c) && Plain(c.Name) == Plain(name));
            if (named != null) g.AddComponent(named);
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

        // The named script that the code, adding a script of that kind itself, shows the prefab didn't hold
        internal bool Unheld(Component c, Type added)
        {
            if (c.GetType() != m_named) return false;
            for (Type t = m_named; t != typeof(MonoBehaviour); t = t.BaseType) if (t.IsAssignableFrom(added)) return true;
            return false;
        }

        // GetComponent's answer on a placeholder: the asked component, added on first ask; a game script added where the code
        // has switched the object off wakes at once, as the prefab's own woke when the object was made; one added to a prefab
        // asset, which never wakes, has its fields as loading the asset gives them
        internal static Component Add(GameObject g, Type type)
        {
            Type t = g.m_placeholder == null ? null : g.m_placeholder.Resolve(type);
            Component c = t == null ? null : g.AddComponent(t);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && !b.m_awoken && !g.m_active && g.m_scene != 0)
            {
                b.m_awoken = true;
                Fill(b);
                Messages.Send(b, "Awake");
            }
            else if (b != null && g.m_scene == 0) Fill(b);
            return c;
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

        // Before a game script's Awake on a placeholder
        internal static void Fill(MonoBehaviour b)
        {
            Placeholder p = b.m_gameObject.m_placeholder;
            if (p != null && p.m_depth < MaxDepth) Fill(b, b.m_gameObject, p.m_depth, 0);
            if (p != null && BlankScene.Unticking.Contains(b.GetType()))
                foreach (KeyValuePair<FieldInfo, bool> f in Cloner.FieldsOf(b.GetType())) if (f.Key.FieldType == typeof(bool)) f.Key.SetValue(b, false);
        }

        static void Fill(object target, GameObject host, int depth, int nesting)
        {
            foreach (KeyValuePair<FieldInfo, bool> f in Cloner.FieldsOf(target.GetType()))
            {
                if (f.Value) continue;
                object v = f.Key.GetValue(target);
                Array a = v as Array;
                // An array the code sized holds, where it has no element yet, the part that the prefab would put there
                if (a != null && ScenePart(a.GetType().GetElementType()))
                    for (int i = 0; i < a.Length; i++)
                        if ((Object)a.GetValue(i) == null) a.SetValue(Value(a.GetType().GetElementType(), f.Key.Name + i, host, depth, nesting), i);
                if (v is Object ? (Object)v != null : v != null) continue;
                v = f.Key.FieldType.IsArray && ScenePart(f.Key.FieldType.GetElementType())
                    ? Parts(f.Key, host, depth, nesting) : Value(f.Key.FieldType, f.Key.Name, host, depth, nesting, f.Key);
                if (v != null) f.Key.SetValue(target, v);
            }
        }

        // A field's part (field given) has the parents that the code walks up from it
        static object Value(Type t, string name, GameObject host, int depth, int nesting, FieldInfo field = null)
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
            if (ScenePart(t))
            {
                // A game script that the prefab holds on the object or above it is the one a reference of its type names
                Component[] above = Cloner.Engine(t) ? new Component[0] : host.GetComponentsInParent(t, true);
                if (above.Length > 0) return above[0];
                Transform c = host.transform;
                for (int up = field == null ? 0 : Walked(field); up > 0; up--) c = Child(c, name + "Parent" + up, depth + 1);
                c = Child(c, name, depth + 1);
                return t == typeof(GameObject) ? c.gameObject : (object)c.gameObject.GetComponent(t);
            }
            if (Asset(t)) return Blank(t, name);
            if (!t.IsClass || t.IsAbstract || t.IsGenericType || nesting > 7 || !t.IsDefined(typeof(SerializableAttribute), false)
                || (t.Namespace ?? "").StartsWith("System") || t.GetConstructor(Type.EmptyTypes) == null) return null;
            object o = Activator.CreateInstance(t);
            Fill(o, host, depth, nesting + 1);
            return o;
        }

        // An array of scene parts, a part at each index up to the highest the code of the field's class reads as a constant
        static Array Parts(FieldInfo field, GameObject host, int depth, int nesting)
        {
            Array a = Array.CreateInstance(field.FieldType.GetElementType(), IndexedLength(field));
            for (int i = 0; i < a.Length; i++) a.SetValue(Value(field.FieldType.GetElementType(), field.Name + i, host, depth, nesting), i);
            return a;
        }

        static readonly Dictionary<FieldInfo, int> s_lengths = new Dictionary<FieldInfo, int>();

        // One past the highest index that a method of the field's class (or a routine nested in it) reads from the field: a
        // constant one ("ldfld field; ldc.i4 N; ldelem" in its IL), a local modulo a constant ("ldloc; ldc.i4 N; rem; ldelem":
        // N - 1), or a local (or one a constant off it) in a method that counts a local up to a constant ("ldloc; ldc.i4 N;
        // blt/bge/clt": N; "ble/bgt/cgt": N + 1, the loop's count)
        static int IndexedLength(FieldInfo field)
        {
            int n;
            if (s_lengths.TryGetValue(field, out n)) return n;
            foreach (KeyValuePair<MethodBase, byte[]> m in Bodies(field))
            {
                byte[] il = m.Value;
                bool variable = false;
                int count = 0;
                for (int i = 0; i + 6 < il.Length; i++)
                {
                    int index, k, after;
                    if (Local(il, i, out k) && Constant(il, k, out index, out k))
                    {
                        if (il[k] == 0x32 || il[k] == 0x3F || il[k] == 0x2F || il[k] == 0x3C || (il[k] == 0xFE && il[k + 1] == 0x04)) count = Math.Max(count, index);
                        if (il[k] == 0x31 || il[k] == 0x3E || il[k] == 0x30 || il[k] == 0x3D || (il[k] == 0xFE && il[k + 1] == 0x02)) count = Math.Max(count, index + 1);
                    }
                    if (il[i] != 0x7B || BitConverter.ToInt32(il, i + 1) != field.MetadataToken) continue;
                    if (Constant(il, i + 5, out index, out k) && Element(il[k])) n = Math.Max(n, index + 1);
                    else if (Local(il, i + 5, out k) && Element(il[k])) variable = true;
                    else if (Local(il, i + 5, out k) && Constant(il, k, out index, out after) && after + 1 < il.Length && Element(il[after + 1]))
                    {
                        if (il[after] == 0x5D) n = Math.Max(n, index);
                        else if (il[after] == 0x58 || il[after] == 0x59) variable = true;
                    }
                }
                if (variable) n = Math.Max(n, count);
            }
            return s_lengths[field] = n;
        }

        // The IL of each method of the field's class and of the routines nested in it
        static IEnumerable<KeyValuePair<MethodBase, byte[]>> Bodies(FieldInfo field)
        {
            List<Type> types = new List<Type> { field.DeclaringType };
            types.AddRange(field.DeclaringType.GetNestedTypes(BindingFlags.NonPublic | BindingFlags.Public));
            foreach (Type t in types)
                foreach (MethodBase m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    MethodBody body = m.GetMethodBody();
                    if (body != null) yield return new KeyValuePair<MethodBase, byte[]>(m, body.GetILAsByteArray());
                }
        }

        static readonly Dictionary<FieldInfo, int> s_walks = new Dictionary<FieldInfo, int>();

        // The most parents that a method of the field's class walks up from the field's part: the "parent" getters in a row
        // of getters (transform, gameObject, parent) called on the field ("ldfld field; call(virt) get_transform;
        // call(virt) get_parent ..." in its IL)
        static int Walked(FieldInfo field)
        {
            int n;
            if (s_walks.TryGetValue(field, out n)) return n;
            foreach (KeyValuePair<MethodBase, byte[]> m in Bodies(field))
                for (int i = 0; i + 5 <= m.Value.Length; i++)
                {
                    if (m.Value[i] != 0x7B || BitConverter.ToInt32(m.Value, i + 1) != field.MetadataToken) continue;
                    int up = 0;
                    for (int k = i + 5; k + 5 <= m.Value.Length && (m.Value[k] == 0x6F || m.Value[k] == 0x28); k += 5)
                    {
                        string getter = Getter(m.Key, BitConverter.ToInt32(m.Value, k + 1));
                        if (getter == "get_parent") up++;
                        else if (getter != "get_transform" && getter != "get_gameObject") break;
                    }
                    n = Math.Max(n, up);
                }
            return s_walks[field] = n;
        }

        // The name of the method that a call's token names, if the method's module resolves it
        static string Getter(MethodBase caller, int token)
        {
            try { return caller.Module.ResolveMethod(token).Name; }
            catch (ArgumentException) { return null; }
        }

        // ldelem.ref, ldelem T
        static bool Element(byte op) { return op == 0x9A || op == 0xA3; }

        // ldc.i4.0-8, ldc.i4.s N at il[i]; k is past it
        static bool Constant(byte[] il, int i, out int value, out int k)
        {
            value = 0;
            k = i;
            if (i + 1 >= il.Length) return false;
            if (il[i] >= 0x16 && il[i] <= 0x1E) { value = il[i] - 0x16; k = i + 1; return true; }
            if (il[i] == 0x1F) { value = (sbyte)il[i + 1]; k = i + 2; return true; }
            return false;
        }

        // ldloc.0-3, ldloc.s N at il[i]; k is past it
        static bool Local(byte[] il, int i, out int k)
        {
            k = i;
            if (i + 1 >= il.Length) return false;
            if (il[i] >= 0x06 && il[i] <= 0x09) { k = i + 1; return true; }
            if (il[i] == 0x11) { k = i + 2; return true; }
            return false;
        }

        // An object of a scene's tree: a GameObject or a component
        static bool ScenePart(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

        // An engine object that is no part of a scene's tree: a sprite, texture, material, clip...
        static bool Asset(Type t) { return typeof(Object).IsAssignableFrom(t) && !ScenePart(t); }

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
