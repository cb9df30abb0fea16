// Stand-in for the Unity engine's loading of assets (UnityEngine) where none ships: blank placeholders. Nothing is drawn.
// - A bundle opens blank; each asset asked of it is a blank placeholder of the asked type named after the asset (a
//   GameObject for no type); a text, font or bundle manifest stays absent, as no file holds one.
// - A placeholder prefab, and every clone of it, answers as the prefab would for the code that asks of it:
//   Transform.Find(path) gives a placeholder child of that name, GetChild(index) one at each index it lacks;
//   GetComponent<T> and GetComponentInChildren<T> give a T added on first ask, GetComponentInParent<T> one added on the
//   topmost placeholder above where no parent has one; a game script added to a placeholder that the code has switched off
//   wakes at once, as the prefab's own woke when the object was made.
// - A game script on it gets, before its Awake, what loading a prefab gives its null serialized fields (public or
//   [SerializeField]): a placeholder for an engine object (a child named after the field for a GameObject or
//   component, under the parents that the script's code walks up from it: F.transform.parent.parent gives
//   FParent2/FParent1/F; or the game script of its type that the object or one above holds, a blank asset otherwise), ""
//   for a string, a new instance for a [Serializable] class, an empty list, and an array: of assets, blank assets (below; a
//   prefab's sprite list is never empty); of scene parts, a placeholder part (field name and index) at each index up
//   to the highest that the code of the script's class reads (Coins[2] gives three; [i] or [i - 1] in a loop counting
//   to 5 gives five; [i % 2] two; [i] beside an array that the class makes at a constant length, new T[2], indexed by
//   the same i: two), else none; where a field of another script holds the script (a tab group), an array that its
//   own code only walks has as many parts as the pages the holder picks by a number the script gives (its selection):
//   one past a constant the holder compares it equal to, or the length of the arrays a holder's method indexes by it,
//   given as its argument. An array the code sized gets a part at each index it lacks. Field placeholders nest at
//   most four deep (a game script there, whose fields would stay empty, is left out). A placeholder's renderer has a
//   blank material, its animator a blank controller. A game script that the code adds to a prefab asset, which never
//   wakes, gets them as it is added.
// - An array of assets holds one blank asset, or one at each index up to the highest that the code of the script's class
//   reads from it by a plain value (a local, an argument or a static field, the fields and getters read off it, less a
//   constant): the largest value of its enum (positionSprite[(int)type - 1], of an enum up to 5: five), the highest
//   that a getter it calls returns, found the same way (positionSprites[data.SpriteIndex()]), or the bound that the
//   method compares the same value with before it reads (rankSprites[rank - 1] after "rank <= 3": three).
// - A tab group held in a field has, besides, a tab for each page that a handler of the holder picks by the number the
//   group hands it (a method of the holder taking one int, given to the group as a delegate: group.onChanged = TabChange):
//   one past a constant it is compared equal to, two past one it is compared above (index != 0: two tabs); and one past
//   the highest of a plain value that the holder sets its selection to (group.SelectedIndex = (int)type, of an enum up
//   to 3: four tabs). A script that the game's code gets by GetComponent<T> and keeps in a field of its own class
//   ("GetComponent<T>; stfld field" at the asking statement) has these parts as one that the field holds.
// - T resolves by one rule: of T (if concrete) and the concrete classes deriving from it, the one whose name shares the
//   most words with the placeholder's path (bundle file, asset and child names; words split at capitals and marks),
//   then has the fewest words not in it; with no word shared, T if concrete, else its only concrete subclass. So UIWin
//   on "login/Login" is UILogin, LoginButtonBase on "tencent/LoginButton" is LoginButtonTencent.
// - A prefab holds from the start the game script named as it, if there is one ("Wheel" holds Wheel, "UI_Main" UIMain),
//   so its clones wake it as the prefab's would; not where that script's own object loads it (an instance method of the
//   script names its path by its strings): the object is there, and the prefab is a part of it ("Common/EnterSeabedEffect",
//   the effect that the scene's EnterSeabedEffect puts on itself; "SuperWheel/Super_" + kind + "/Wheel", the super wheel
//   that the Wheel puts on itself). Where the code adds a script of that kind itself, the guess goes.
// - A prefab named as no game script holds the one whose own static code (a static method, or a routine or closure of one)
//   names it by its strings and instantiates it, where that script's object sets a static field of its class to itself:
//   the code knows the object it made by that field alone ("Common/UI/HeadMoreOption", a head's options window, whose
//   UIMyFriendMoreOption sets _option = this in its Awake).
// - Children found by name: a placeholder that a game method walks (asks its childCount, or goes through it) holds a child
//   for each constant that the method compares a name with (switch (child.name) { case "Close": ... }), made on the first
//   walk as Transform.Find makes one; a child so made holds the prefab's own script named for its place: a game script
//   that no game code asks for or adds (no method called with it as a type argument, GetComponent<T> and the like, no
//   field of its type), whose name ends in the child's name and whose words are all in the child's path ("Content/Task"
//   under "UITaskCenter": TaskCenterContentTask), where no object above holds one. A list of scene parts that the script's
//   initializer leaves empty holds a part at each index that its class's code reads as a constant (list[2] gives three).
//   GetComponentInChildren<T> of a game script that switches its own object off (gameObject.SetActive(false) in its code),
//   asked of another object than the asking script's own, adds it on a child named after its class, as the asker shows
//   the object apart from it.
// - A class whose settings are the ticks of a prefab author (BlankScene.Unticked) has them all off on a placeholder.
// - A part the code looks for elsewhere is none: GetComponent<T>, asked by the game's code of a placeholder that has no T,
//   answers null where that code tests the answer against null (kept, compared with null, a branch on it) and, on null,
//   asks for a T again by another call (GetComponentInChildren<T>: a guide's button on its target's child), or where the
//   asking code is a T's own, asking another object (a script nested in itself, a mask's panel a mask: a prefab's nesting
//   ends, and the code's null branch goes on without it). Every other ask gets its T.
// - A field's part that a routine of the script's class switches on and, after a wait, off again (a loading sign shown
//   while the routine waits for data) is off on a placeholder, as the prefab holds it: the code shows it only for the wait.
// - A field's part that shows the script holding it sits on the script's own object, not on a child: where the field's
//   class is a game script whose own code switches its own object on (a Popup's Show) and the holder's code switches its
//   own object off and never on, leaving its showing to that part (a window that hides itself and waits for its Popup).
// - A scene doesn't ship either: the start makes the objects of a scene it loads as blank placeholders
//   (BlankScene.Make), the scripts it names added, and woken once all are there.
// Objects made by code keep the engine's plain behaviour.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;

// The Spine stand-in raises a blank skeleton's events by the placeholders' rule (Placeholder.Compared)
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Spine")]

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
        int m_walked;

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
            Type named = ClassesOf(typeof(MonoBehaviour)).Find(c => !Cloner.Engine(c) && Plain(c.Name) == Plain(name));
            if (named != null && LoadsOwnPart(named, bundle, name)) named = null;
            else if (named == null) named = LoadedByOwnStatic(bundle, name);
            if ((g.m_placeholder.m_named = named) != null) g.AddComponent(named);
            return type == typeof(GameObject) ? g : (Object)g.GetComponent(type);
        }

        // Whether the script's own object loads the asset: one of its instance methods (or a routine or closure of one) names
        // it by its strings, one that ends in the bundle's and the asset's name ("Common/EnterSeabedEffect"), or one whose last
        // part starts the bundle's name and one that is "/" and the asset's name ("SuperWheel/Super_" + kind + "/Wheel"; a
        // bundle is named by its folder, in lower case)
        static bool LoadsOwnPart(Type script, string bundle, string name)
        {
            const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            string folder = bundle.ToLowerInvariant(), end = "/" + name.ToLowerInvariant();
            List<MethodInfo> methods = new List<MethodInfo>(script.GetMethods(Declared));
            foreach (Type nested in script.GetNestedTypes(BindingFlags.NonPublic))
                if (nested.GetField("<>4__this", Declared) != null) methods.AddRange(nested.GetMethods(Declared));
            foreach (MethodInfo m in methods)
            {
                MethodBody body = m.GetMethodBody();
                byte[] il = body == null ? null : body.GetILAsByteArray();
                List<string> strings = new List<string>();
                // ldstr with a string token (0x70......)
                for (int i = 0; il != null && i + 4 < il.Length; i++)
                    if (il[i] == 0x72 && il[i + 4] == 0x70) strings.Add(Literal(m.Module, BitConverter.ToInt32(il, i + 1)).ToLowerInvariant());
                if (strings.Exists(s => s.EndsWith(folder + end))) return true;
                if (strings.Contains(end) && strings.Exists(s => s.Contains("/") && LastPart(s).Length > 0 && folder.StartsWith(LastPart(s)))) return true;
            }
            return false;
        }

        static List<Type> s_registering, s_registeringOf;
        static readonly Dictionary<Type, List<string>> s_loaded = new Dictionary<Type, List<string>>();

        // The script whose own static code (a static method, or a routine or closure of one) loads the asset and instantiates
        // it, where an instance method of the script stores "this" in a static field of its class: the code knows the object
        // it made by that field alone, so the prefab holds the script. A method that calls Instantiate names the asset by a
        // string that ends in "/" and the asset's name under a folder named as the bundle ("Common/UI/HeadMoreOption" in the
        // bundle "common")
        static Type LoadedByOwnStatic(string bundle, string name)
        {
            List<Type> classes = ClassesOf(typeof(MonoBehaviour));
            if (s_registeringOf != classes)
            {
                s_loaded.Clear();
                s_registering = classes.FindAll(c => !Cloner.Engine(c) && SetsItself(c));
                s_registeringOf = classes;
            }
            string folder = "/" + bundle.ToLowerInvariant() + "/", end = "/" + name.ToLowerInvariant();
            return s_registering.Find(c =>
            {
                List<string> strings;
                if (!s_loaded.TryGetValue(c, out strings)) s_loaded[c] = strings = InstantiatingStrings(c);
                return strings.Exists(s => s.EndsWith(end) && ("/" + s).Contains(folder));
            });
        }

        // ldarg.0; stsfld a static field of the class's own type, in one of its instance methods
        static bool SetsItself(Type script)
        {
            foreach (KeyValuePair<MethodBase, byte[]> m in Code(script))
                if (m.Key.DeclaringType == script && !m.Key.IsStatic)
                    for (int i = 0; i + 5 < m.Value.Length; i++)
                    {
                        FieldInfo f = m.Value[i] == 0x02 && m.Value[i + 1] == 0x80 ? Token<FieldInfo>(m.Key, m.Value, i + 2) : null;
                        if (f != null && f.IsStatic && f.FieldType == script) return true;
                    }
            return false;
        }

        // The strings (lower case) of the class's static code that calls Instantiate (call or callvirt)
        static List<string> InstantiatingStrings(Type script)
        {
            List<string> r = new List<string>();
            foreach (KeyValuePair<MethodBase, byte[]> m in Code(script))
            {
                Type t = m.Key.DeclaringType;
                if (t == script ? !m.Key.IsStatic : t.GetField("<>4__this", Declared) != null) continue;
                byte[] il = m.Value;
                List<string> strings = new List<string>();
                bool instantiates = false;
                for (int i = 0; i + 4 < il.Length; i++)
                {
                    if (il[i] == 0x72 && il[i + 4] == 0x70) strings.Add(Literal(m.Key.Module, BitConverter.ToInt32(il, i + 1)).ToLowerInvariant());
                    MethodBase called = il[i] == 0x28 || il[i] == 0x6F ? Token<MethodBase>(m.Key, il, i + 1) : null;
                    if (called != null && called.Name == "Instantiate" && called.DeclaringType == typeof(Object)) instantiates = true;
                }
                if (instantiates) r.AddRange(strings);
            }
            return r;
        }

        static string LastPart(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

        // The string of the token, or "" where the bytes that looked like one are another instruction's operand
        static string Literal(Module module, int token)
        {
            try { return module.ResolveString(token); }
            catch (ArgumentException) { return ""; }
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
            if (t != null && !Cloner.Engine(t)) Kept(g, type);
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
                Listed(f.Key, v, host, depth, nesting);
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
                Array some = Array.CreateInstance(t.GetElementType(), field == null ? 1 : ReadLength(field));
                for (int i = 0; i < some.Length; i++) some.SetValue(Blank(t.GetElementType(), name + i), i);
                return some;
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
                // The part that shows a script which hides its own object sits on that object
                if (field != null && ShowsItsHolder(field)) return host.GetComponent(t);
                Transform c = host.transform;
                for (int up = field == null ? 0 : Parents(field); up > 0; up--) c = Child(c, name + "Parent" + up, depth + 1);
                c = Child(c, name, depth + 1);
                if (field != null && !Cloner.Engine(t)) c.m_gameObject.m_placeholder.m_walked = Walked(field);
                object part = t == typeof(GameObject) ? c.gameObject : (object)c.gameObject.GetComponent(t);
                if (field != null && ShownForAWait(field)) c.gameObject.SetActive(false);
                return part;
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
            int n = IndexedLength(field);
            if (n == 0 && nesting == 0) n = host.m_placeholder.m_walked;
            Array a = Array.CreateInstance(field.FieldType.GetElementType(), n);
            for (int i = 0; i < a.Length; i++) a.SetValue(Value(field.FieldType.GetElementType(), field.Name + i, host, depth, nesting), i);
            return a;
        }

        static readonly Dictionary<FieldInfo, int> s_lengths = new Dictionary<FieldInfo, int>();
        static readonly Dictionary<FieldInfo, int> s_made = new Dictionary<FieldInfo, int>();
        static readonly Dictionary<FieldInfo, int> s_walked = new Dictionary<FieldInfo, int>();
        static readonly Dictionary<FieldInfo, int> s_parents = new Dictionary<FieldInfo, int>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The methods of a class and of the routines nested in it (and their constructors, where asked), with their IL
        static IEnumerable<KeyValuePair<MethodBase, byte[]>> Code(Type type, bool constructors = false)
        {
            List<Type> types = new List<Type> { type };
            types.AddRange(type.GetNestedTypes(BindingFlags.NonPublic | BindingFlags.Public));
            foreach (Type t in types)
                foreach (MethodBase m in t.GetMethods(Declared).Concat<MethodBase>(constructors ? t.GetConstructors(Declared) : new ConstructorInfo[0]))
                {
                    MethodBody body = m.GetMethodBody();
                    if (body != null) yield return new KeyValuePair<MethodBase, byte[]>(m, body.GetILAsByteArray());
                }
        }

        // A game script that the game's code asks for by GetComponent<T> and keeps in a field of its own class ("call
        // GetComponent<T>; stfld field" at the asking statement, the first frame past the engine's GetComponent overloads)
        // has the parts of a script that the field holds (Walked): a tab group found on a child by name and kept
        static void Kept(GameObject g, Type type)
        {
            foreach (System.Diagnostics.StackFrame f in new System.Diagnostics.StackTrace(2, false).GetFrames())
            {
                MethodBase m = f.GetMethod();
                if (m == null || m.DeclaringType == null) return;
                if (m.DeclaringType.Assembly == typeof(Placeholder).Assembly && m.Name == "GetComponent") continue;
                if (Cloner.Engine(m.DeclaringType)) return;
                byte[] il = m.GetMethodBody().GetILAsByteArray();
                int next, call = AskedAt(m, il, f.GetILOffset(), type, out next);
                FieldInfo kept = call >= 0 && next + 5 <= il.Length && il[next] == 0x7D ? Token<FieldInfo>(m, il, next + 1) : null;
                if (kept != null && kept.FieldType == type && !kept.IsStatic && !Cloner.Engine(kept.DeclaringType))
                    g.m_placeholder.m_walked = Math.Max(g.m_placeholder.m_walked, Walked(kept));
                return;
            }
        }

        // One past the highest index that a method of the field's class (or a routine nested in it) reads from the field: a
        // constant one ("ldfld field; ldc.i4 N; ldelem" in its IL), a local modulo a constant ("ldloc; ldc.i4 N; rem; ldelem":
        // N - 1), or a local (or one a constant off it) in a method that counts a local up to a constant ("ldloc; ldc.i4 N;
        // blt/bge/clt": N; "ble/bgt/cgt": N + 1, the loop's count); or the length of an array that the class makes at a
        // constant length (Made) and that a method indexes by the same local or argument (arrays walked side by side)
        static int IndexedLength(FieldInfo field) { return Cached(s_lengths, field, IndexedIn); }

        static int IndexedIn(FieldInfo field)
        {
            int n = 0;
            foreach (KeyValuePair<MethodBase, byte[]> m in Code(field.DeclaringType))
            {
                byte[] il = m.Value;
                bool variable = false;
                int count = 0;
                HashSet<int> mine = new HashSet<int>();
                List<KeyValuePair<int, int>> others = new List<KeyValuePair<int, int>>();
                for (int i = 0; i + 6 < il.Length; i++)
                {
                    int index, k, after, id;
                    if (Local(il, i, out k) && Constant(il, k, out index, out k))
                    {
                        if (il[k] == 0x32 || il[k] == 0x3F || il[k] == 0x2F || il[k] == 0x3C || (il[k] == 0xFE && il[k + 1] == 0x04)) count = Math.Max(count, index);
                        if (il[k] == 0x31 || il[k] == 0x3E || il[k] == 0x30 || il[k] == 0x3D || (il[k] == 0xFE && il[k + 1] == 0x02)) count = Math.Max(count, index + 1);
                    }
                    if (il[i] != 0x7B) continue;
                    if (Variable(il, i + 5, out id, out k) && k < il.Length && Element(il[k]))
                    {
                        if (BitConverter.ToInt32(il, i + 1) == field.MetadataToken) mine.Add(id);
                        else others.Add(new KeyValuePair<int, int>(id, i));
                    }
                    if (BitConverter.ToInt32(il, i + 1) != field.MetadataToken) continue;
                    if (Constant(il, i + 5, out index, out k) && Element(il[k])) n = Math.Max(n, index + 1);
                    else if (Local(il, i + 5, out k) && Element(il[k])) variable = true;
                    else if (Local(il, i + 5, out k) && Constant(il, k, out index, out after) && after + 1 < il.Length && Element(il[after + 1]))
                    {
                        if (il[after] == 0x5D) n = Math.Max(n, index);
                        else if (il[after] == 0x58 || il[after] == 0x59) variable = true;
                    }
                }
                if (variable) n = Math.Max(n, count);
                foreach (KeyValuePair<int, int> o in others)
                {
                    FieldInfo side = mine.Contains(o.Key) ? Token<FieldInfo>(m.Key, il, o.Value + 1) : null;
                    if (side != null && side.DeclaringType == field.DeclaringType) n = Math.Max(n, Made(side));
                }
            }
            return n;
        }

        // A field's count, counted once (0 while it is being counted, for a count that comes back to it)
        static int Cached(Dictionary<FieldInfo, int> counted, FieldInfo field, Func<FieldInfo, int> count)
        {
            int n;
            if (counted.TryGetValue(field, out n)) return n;
            counted[field] = 0;
            return counted[field] = count(field);
        }

        // The length of an array that a method of the field's class makes at a constant length and keeps in the field
        // ("ldc.i4 N; newarr" and then "stfld field", as `new T[2]` and `new T[2] { ... }`), else 0
        static int Made(FieldInfo field) { return Cached(s_made, field, MadeIn); }

        static int MadeIn(FieldInfo field)
        {
            int n = 0;
            foreach (KeyValuePair<MethodBase, byte[]> m in Code(field.DeclaringType, true))
                for (int i = 0; i + 6 < m.Value.Length; i++)
                {
                    int length, k;
                    if (!Constant(m.Value, i, out length, out k) || k + 5 >= m.Value.Length || m.Value[k] != 0x8D) continue;
                    for (int j = k + 5; j + 4 < m.Value.Length && m.Value[j] != 0x8D; j++)
                        if (m.Value[j] == 0x7D && m.Value[j + 4] == 0x04)
                        {
                            if (Token<FieldInfo>(m.Key, m.Value, j + 1) == field) n = Math.Max(n, length);
                            break;
                        }
                }
            return n;
        }

        // For a game script that a field of another holds (a tab group), as many parts for each array of scene parts that its
        // own code only walks (Parts) as the holder's code uses of a number the script gives (a property or method with no
        // argument): one past a constant it is compared equal to ("ldfld field; call; ldc.i4 N; ceq/beq/bne.un"), or the
        // length of the arrays that a method of the holder indexes by it, given as its last argument ("ldfld field; call;
        // call method"; in the method "ldfld array; ldarg; ldelem"): the pages the group's selection picks
        static int Walked(FieldInfo field) { return Cached(s_walked, field, WalkedIn); }

        static int WalkedIn(FieldInfo field)
        {
            int n = 0;
            foreach (KeyValuePair<MethodBase, byte[]> m in Code(field.DeclaringType))
            {
                byte[] il = m.Value;
                for (int i = 0; i + 11 < il.Length; i++)
                {
                    if (il[i] != 0x7B || BitConverter.ToInt32(il, i + 1) != field.MetadataToken) continue;
                    n = Math.Max(n, Selected(m.Key, il, i + 5, field.FieldType));
                    if (il[i + 5] != 0x6F && il[i + 5] != 0x28) continue;
                    MethodInfo given = Token<MethodBase>(m.Key, il, i + 6) as MethodInfo;
                    if (given == null || given.ReturnType != typeof(int) || given.GetParameters().Length > 0) continue;
                    int value, k;
                    if (Constant(il, i + 10, out value, out k) && k + 1 < il.Length
                        && (il[k] == 0x2E || il[k] == 0x3B || il[k] == 0x33 || il[k] == 0x40 || (il[k] == 0xFE && il[k + 1] == 0x01)))
                        n = Math.Max(n, value + 1);
                    MethodBase taker = il[i + 10] == 0x6F || il[i + 10] == 0x28 ? Token<MethodBase>(m.Key, il, i + 11) : null;
                    if (taker != null && taker.DeclaringType == field.DeclaringType && taker.GetParameters().Length > 0)
                        n = Math.Max(n, ArgumentIndexed(taker));
                }
            }
            return Math.Max(n, Handed(field));
        }

        // The pages of a selection that the holder sets from a plain value whose highest it knows (Highest): one past it
        // ("plain value; call(virt) set_P(int)" of the script, as group.SelectedIndex = (int)type of an enum up to 3: four)
        static int Selected(MethodBase m, byte[] il, int i, Type script)
        {
            for (int end = i + 1; end < i + 20 && end + 5 <= il.Length; end++)
            {
                MethodBase set = il[end] == 0x6F || il[end] == 0x28 ? Token<MethodBase>(m, il, end + 1) : null;
                if (set == null || !set.Name.StartsWith("set_") || !set.DeclaringType.IsAssignableFrom(script) || set.GetParameters().Length != 1
                    || set.GetParameters()[0].ParameterType != typeof(int)) continue;
                int k, top = Highest(m, il, i, 0, out k, end);
                if (top >= 0 && k == end) return top + 1;
            }
            return 0;
        }

        // The longest known length (IndexedLength for scene parts, else Made) of the arrays that the method indexes by its
        // last argument
        static int ArgumentIndexed(MethodBase method)
        {
            MethodBody body = method.GetMethodBody();
            byte[] il = body == null ? new byte[0] : body.GetILAsByteArray();
            int last = method.GetParameters().Length - (method.IsStatic ? 1 : 0) + 1000, n = 0;
            for (int i = 0; i + 6 < il.Length; i++)
            {
                int id, k;
                if (il[i] != 0x7B || !Variable(il, i + 5, out id, out k) || id != last || k >= il.Length || !Element(il[k])) continue;
                FieldInfo array = Token<FieldInfo>(method, il, i + 1);
                if (array == null || !array.FieldType.IsArray) continue;
                n = Math.Max(n, ScenePart(array.FieldType.GetElementType()) ? IndexedLength(array) : Made(array));
            }
            return n;
        }

        // The most parents that a method of the field's class walks up from the field's part: the "parent" getters in a row
        // of getters (transform, gameObject, parent) called on the field ("ldfld field; call(virt) get_transform;
        // call(virt) get_parent ..." in its IL)
        static int Parents(FieldInfo field) { return Cached(s_parents, field, ParentsIn); }

        static int ParentsIn(FieldInfo field)
        {
            int n = 0;
            foreach (KeyValuePair<MethodBase, byte[]> m in Code(field.DeclaringType))
                for (int i = 0; i + 5 <= m.Value.Length; i++)
                {
                    if (m.Value[i] != 0x7B || BitConverter.ToInt32(m.Value, i + 1) != field.MetadataToken) continue;
                    int up = 0;
                    for (int k = i + 5; k + 5 <= m.Value.Length && (m.Value[k] == 0x6F || m.Value[k] == 0x28); k += 5)
                    {
                        MethodBase getter = Token<MethodBase>(m.Key, m.Value, k + 1);
                        string name = getter == null ? null : getter.Name;
                        if (name == "get_parent") up++;
                        else if (name != "get_transform" && name != "get_gameObject") break;
                    }
                    n = Math.Max(n, up);
                }
            return n;
        }

        static readonly Dictionary<FieldInfo, int> s_waits = new Dictionary<FieldInfo, int>();

        // Whether a routine of the field's class switches the field's part on before it switches it off, and off again after a
        // wait: the code shows the part only for the wait (a loading sign), so the prefab holds it off. In a routine's IL
        // ("ldfld field; [call(virt) get_gameObject;] ldc.i4.1; callvirt SetActive" first, then the same with ldc.i4.0), a
        // wait sets the routine's state ("stfld <>1__state") between the two
        static bool ShownForAWait(FieldInfo field) { return Cached(s_waits, field, ShownIn) > 0; }

        static int ShownIn(FieldInfo field)
        {
            foreach (KeyValuePair<MethodBase, byte[]> m in Code(field.DeclaringType))
            {
                if (m.Key.DeclaringType.GetField("<>1__state", Declared) == null) continue;
                byte[] il = m.Value;
                int on = -1;
                for (int i = 0; i + 5 < il.Length; i++)
                {
                    int k = i + 5;
                    if (il[i] != 0x7B || BitConverter.ToInt32(il, i + 1) != field.MetadataToken) continue;
                    MethodBase getter = il[k] == 0x6F || il[k] == 0x28 ? Token<MethodBase>(m.Key, il, k + 1) : null;
                    if (getter != null && getter.Name == "get_gameObject") k += 5;
                    if (k + 5 >= il.Length || (il[k] != 0x16 && il[k] != 0x17) || il[k + 1] != 0x6F) continue;
                    MethodBase set = Token<MethodBase>(m.Key, il, k + 2);
                    if (set == null || set.Name != "SetActive") continue;
                    if (il[k] == 0x17 && on < 0) on = k;
                    else if (il[k] == 0x16 && on < 0) break;
                    else if (il[k] == 0x16 && Waits(m.Key, il, on, i)) return 1;
                }
            }
            return 0;
        }

        // Whether the routine sets its state (a yield: "stfld <>1__state") between the two offsets
        static bool Waits(MethodBase routine, byte[] il, int from, int to)
        {
            for (int j = from; j < to; j++)
            {
                FieldInfo state = il[j] == 0x7D ? Token<FieldInfo>(routine, il, j + 1) : null;
                if (state != null && state.Name == "<>1__state") return true;
            }
            return false;
        }

        // GetComponentInChildren's answer on a placeholder that holds none: a game script that switches its own object off
        // (Switches: "get_gameObject; ldc.i4.0; callvirt SetActive" on it in its class's code), asked of another object than
        // the asking script's own, is a part below the object asked, on a child named after its class, as the asker shows
        // the object apart from it; anything else, and what a script asks of its own object (its Popup, which shows and
        // hides it), is added on the object
        internal static Component AddBelow(GameObject g, Type type)
        {
            Type t = g.m_placeholder == null ? null : g.m_placeholder.Resolve(type);
            if (t == null || Cloner.Engine(t) || (Switches(t) & Off) == 0 || AskedOfItself(g)) return Add(g, type);
            return Add(Child(g.transform, t.Name).gameObject, t);
        }

        // Whether the game's code asking (GameCaller) is a script's (or a routine's or closure's of one) that the object holds
        static bool AskedOfItself(GameObject g)
        {
            MethodBase m = GameCaller();
            Type asker = m == null ? null : m.DeclaringType;
            if (asker == null) return false;
            while (asker.DeclaringType != null) asker = asker.DeclaringType;
            return g.m_components.Exists(c => asker.IsInstanceOfType(c));
        }

        // The first method on the stack outside the engine: the game's code that called into it, or null
        static MethodBase GameCaller()
        {
            foreach (System.Diagnostics.StackFrame frame in new System.Diagnostics.StackTrace(2, false).GetFrames())
            {
                MethodBase m = frame.GetMethod();
                if (m != null && m.DeclaringType != null && m.DeclaringType.Assembly != typeof(Placeholder).Assembly) return m;
            }
            return null;
        }

        static readonly Dictionary<FieldInfo, int> s_read = new Dictionary<FieldInfo, int>();
        static readonly Dictionary<FieldInfo, int> s_handed = new Dictionary<FieldInfo, int>();

        // The blank assets of an array of assets: one (a prefab's sprite list is never empty), or one at each index up to
        // the highest that a method of the field's class reads from it by a plain value (Highest): positionSprite[(int)type
        // - 1], of an enum up to 5, gives five; rankSprites[rank - 1] after "rank <= 3" three; positionSprites[data.
        // SpriteIndex()] as many as the value that the getter returns reaches
        static int ReadLength(FieldInfo field) { return Math.Max(1, Cached(s_read, field, ReadIn)); }

        static int ReadIn(FieldInfo field)
        {
            int n = 0, k;
            foreach (KeyValuePair<MethodBase, byte[]> m in Code(field.DeclaringType))
                for (int i = 0; i + 6 < m.Value.Length; i++)
                {
                    if (m.Value[i] != 0x7B || BitConverter.ToInt32(m.Value, i + 1) != field.MetadataToken) continue;
                    int top = Highest(m.Key, m.Value, i + 5, 0, out k);
                    if (top >= 0 && k < m.Value.Length && Element(m.Value[k])) n = Math.Max(n, top + 1);
                }
            return n;
        }

        // The highest that a plain value at il[i] (k past it; where an end is given, one that ends there) can be, else -1.
        // The value: a local, an argument or a static field, then the fields and getters of no argument read off it
        // ("ldloc/ldarg/ldsfld; ldfld/call/callvirt ..."), less a constant ("ldc.i4 N; sub"). Of an enum, its largest
        // value; of a getter's return, the highest of the value that the getter returns (its "(int)Type - 1"); else the
        // bound that the method compares the same value with before it ("ldc.i4 N; cgt/bgt/ble", as "rank <= 3": N;
        // "clt/blt/bge": N - 1)
        static int Highest(MethodBase m, byte[] il, int i, int depth, out int k, int end = -1)
        {
            Type type = null;
            MethodInfo given = null;
            int id, less, after, top = -1;
            if (Variable(il, i, out id, out k))
                type = id < 1000 ? Locals(m, id) : id > 1000 || m.IsStatic ? Parameter(m, id - 1000) : m.DeclaringType;
            else if (il[i] == 0x7E && i + 5 <= il.Length && Token<FieldInfo>(m, il, i + 1) != null)
            {
                type = Token<FieldInfo>(m, il, i + 1).FieldType;
                k = i + 5;
            }
            for (; type != null && k != end && k + 5 <= il.Length && (il[k] == 0x7B || il[k] == 0x28 || il[k] == 0x6F); k += 5)
            {
                MemberInfo read = Token<MemberInfo>(m, il, k + 1);
                given = read as MethodInfo;
                if (read is FieldInfo) type = ((FieldInfo)read).FieldType;
                else if (given != null && !given.IsStatic && given.GetParameters().Length == 0) type = given.ReturnType;
                else return -1;
            }
            if (type == null) return -1;
            int value = k;
            if (Constant(il, k, out less, out after) && after < il.Length && il[after] == 0x59) k = after + 1;
            else less = 0;
            if (end >= 0 && k != end) return -1;
            if (type.IsEnum) return Enum.GetValues(type).Cast<object>().Max(v => Convert.ToInt32(v)) - less;
            if (type != typeof(int)) return -1;
            if (given != null && depth < 3 && (top = Returned(given, depth + 1)) >= 0) return top - less;
            for (int j = 0; j < i; j++)
            {
                int bound, c;
                if (!Same(il, i, j, value - i) || !Constant(il, j + value - i, out bound, out c) || c + 1 >= il.Length) continue;
                if (il[c] == 0x30 || il[c] == 0x3D || il[c] == 0x31 || il[c] == 0x3E || (il[c] == 0xFE && il[c + 1] == 0x02))
                    top = Math.Max(top, bound);
                if (il[c] == 0x32 || il[c] == 0x3F || il[c] == 0x2F || il[c] == 0x3C || (il[c] == 0xFE && il[c + 1] == 0x04))
                    top = Math.Max(top, bound - 1);
            }
            return top < 0 ? -1 : top - less;
        }

        // The highest of the value that a method returns ("value; ret", or "value; stloc.0; br.s; ldloc.0; ret" as a debug
        // build gives it), else -1
        static int Returned(MethodInfo method, int depth)
        {
            MethodBody body = method.GetMethodBody();
            byte[] il = body == null ? new byte[0] : body.GetILAsByteArray();
            if (il.Length == 0 || il[il.Length - 1] != 0x2A) return -1;
            bool debug = il.Length >= 5 && il[il.Length - 5] == 0x0A && il[il.Length - 4] == 0x2B && il[il.Length - 2] == 0x06;
            int end = il.Length - (debug ? 5 : 1), k;
            for (int i = 0; i < end; i++)
            {
                int top = Highest(method, il, i, depth, out k, end);
                if (k == end) return top;
            }
            return -1;
        }

        static bool Same(byte[] il, int a, int b, int length)
        {
            for (int x = 0; x < length; x++) if (il[a + x] != il[b + x]) return false;
            return true;
        }

        static Type Locals(MethodBase m, int id)
        {
            IList<LocalVariableInfo> locals = m.GetMethodBody().LocalVariables;
            return id < locals.Count ? locals[id].LocalType : null;
        }

        static Type Parameter(MethodBase m, int n)
        {
            ParameterInfo[] p = m.GetParameters();
            int at = m.IsStatic ? n : n - 1;
            return at >= 0 && at < p.Length ? p[at].ParameterType : null;
        }

        // For a game script that a field of another holds (a tab group), the pages that a handler of the holder picks by
        // the number the script hands it: a method of the holder taking one int and giving nothing, given to the script
        // as a delegate kept in a field of the script's ("ldfld field; ldarg.0; ldftn handler; newobj; stfld",
        // group.onChanged = TabChange), where its argument is compared with a constant: equal to N ("ldarg; ldc.i4 N;
        // ceq/beq/bne.un") N + 1 pages, above it (index != 0, index > N: "cgt.un/cgt") N + 2
        static int Handed(FieldInfo field) { return Cached(s_handed, field, HandedIn); }

        static int HandedIn(FieldInfo field)
        {
            int n = 0;
            foreach (KeyValuePair<MethodBase, byte[]> m in Code(field.DeclaringType))
            {
                byte[] il = m.Value;
                for (int i = 0; i + 21 < il.Length; i++)
                {
                    if (il[i] != 0x7B || BitConverter.ToInt32(il, i + 1) != field.MetadataToken || il[i + 5] != 0x02 || il[i + 6] != 0xFE
                        || il[i + 7] != 0x06) continue;
                    MethodInfo handler = Token<MethodBase>(m.Key, il, i + 8) as MethodInfo;
                    FieldInfo kept = il[i + 12] == 0x73 && il[i + 17] == 0x7D ? Token<FieldInfo>(m.Key, il, i + 18) : null;
                    if (handler == null || kept == null || !kept.DeclaringType.IsAssignableFrom(field.FieldType) || handler.DeclaringType != field.DeclaringType
                        || handler.ReturnType != typeof(void) || handler.GetParameters().Length != 1 || handler.GetParameters()[0].ParameterType != typeof(int))
                        continue;
                    byte[] code = handler.GetMethodBody().GetILAsByteArray();
                    byte arg = (byte)(handler.IsStatic ? 0x02 : 0x03);
                    for (int j = 0; j + 3 < code.Length; j++)
                    {
                        int value, k;
                        if (code[j] != arg || !Constant(code, j + 1, out value, out k) || k + 1 >= code.Length) continue;
                        if (code[k] == 0x2E || code[k] == 0x3B || code[k] == 0x33 || code[k] == 0x40 || (code[k] == 0xFE && code[k + 1] == 0x01))
                            n = Math.Max(n, value + 1);
                        if (code[k] == 0xFE && (code[k + 1] == 0x02 || code[k + 1] == 0x03)) n = Math.Max(n, value + 2);
                    }
                }
            }
            return n;
        }

        static readonly Dictionary<FieldInfo, int> s_listed = new Dictionary<FieldInfo, int>();

        // A list of scene parts that the class's own initializer leaves empty holds, as the prefab's list would, a part at each
        // index up to the highest that the code of the field's class reads as a constant ("ldfld field; ldc.i4 N; call
        // get_Item": list[2] gives three)
        static void Listed(FieldInfo field, object v, GameObject host, int depth, int nesting)
        {
            System.Collections.IList list = v as System.Collections.IList;
            Type t = field.FieldType;
            if (list == null || list.Count > 0 || !t.IsGenericType || t.GetGenericTypeDefinition() != typeof(List<>) || !ScenePart(t.GetGenericArguments()[0])) return;
            for (int i = 0, n = Cached(s_listed, field, ListedIn); i < n; i++) list.Add(Value(t.GetGenericArguments()[0], field.Name + i, host, depth, nesting));
        }

        static int ListedIn(FieldInfo field)
        {
            int n = 0;
            foreach (KeyValuePair<MethodBase, byte[]> m in Code(field.DeclaringType))
                for (int i = 0; i + 6 < m.Value.Length; i++)
                {
                    int index, k;
                    if (m.Value[i] != 0x7B || BitConverter.ToInt32(m.Value, i + 1) != field.MetadataToken || !Constant(m.Value, i + 5, out index, out k)
                        || k + 5 > m.Value.Length || (m.Value[k] != 0x6F && m.Value[k] != 0x28)) continue;
                    MethodBase get = Token<MethodBase>(m.Key, m.Value, k + 1);
                    if (get != null && get.Name == "get_Item") n = Math.Max(n, index + 1);
                }
            return n;
        }

        static readonly Dictionary<MethodBase, List<string>> s_compared = new Dictionary<MethodBase, List<string>>();

        // A placeholder walked (its childCount asked, or gone through) holds a child for each name that the walking method
        // compares a name with, made on the first walk as Transform.Find makes one; the walker is the first method on the
        // stack outside the engine
        internal static void Walking(Transform parent)
        {
            MethodBase walker = parent.m_gameObject.m_placeholder == null ? null : GameCaller();
            if (walker == null) return;
            foreach (string name in Compared(walker))
            {
                bool made = !parent.m_children.Exists(c => c.name == name);
                Transform child = Child(parent, name);
                Type page = made ? NamedFor(child) : null;
                if (page != null) child.gameObject.AddComponent(page);
            }
        }

        // The prefab's own script named for a child's place: a game script that no game code asks for or adds (Asked), whose
        // name ends in the child's name and whose words are all in the child's path (the prefab's and the names above it:
        // "Content/Task" under "UITaskCenter" gives TaskCenterContentTask), and that no object above holds (a script is not
        // nested in itself)
        static Type NamedFor(Transform child)
        {
            Placeholder p = child.m_gameObject.m_placeholder;
            List<Type> named = ClassesOf(typeof(MonoBehaviour)).FindAll(c => !Cloner.Engine(c) && c.Name.EndsWith(child.name, StringComparison.Ordinal)
                && c.Name.Length > child.name.Length && Words(c.Name).TrueForAll(p.m_words.Contains) && !Asked(c)
                && child.parent.gameObject.GetComponentsInParent(c, true).Length == 0);
            return named.Count == 1 ? named[0] : null;
        }

        static HashSet<Type> s_asked;

        // Whether the game's code names the script as the type argument of a method it calls (GetComponent<T>,
        // AddComponent<T>, ...: "call(virt)/newobj/ldftn" of a method instance, a 0x2B token) or as the type of a field
        // (T, T[], List<T>; not a routine's own "this"): the code gets it or holds it, so it is not the prefab's alone
        static bool Asked(Type script)
        {
            if (s_asked == null)
            {
                s_asked = new HashSet<Type>();
                Type[] types;
                try { types = script.Assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                HashSet<int> tokens = new HashSet<int>();
                foreach (Type t in types)
                {
                    foreach (FieldInfo f in t.GetFields(Declared))
                    {
                        // a routine's or closure's own instance of the class it belongs to
                        if (f.Name == "<>4__this") continue;
                        s_asked.Add(f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType);
                        if (f.FieldType.IsGenericType) s_asked.UnionWith(f.FieldType.GetGenericArguments());
                    }
                    foreach (KeyValuePair<MethodBase, byte[]> m in Code(t))
                        for (int i = 0; i + 4 < m.Value.Length; i++)
                            if ((m.Value[i] == 0x28 || m.Value[i] == 0x6F || m.Value[i] == 0x73 || (m.Value[i] == 0x06 && i > 0 && m.Value[i - 1] == 0xFE)) && m.Value[i + 4] == 0x2B)
                                tokens.Add(BitConverter.ToInt32(m.Value, i + 1));
                }
                foreach (int token in tokens)
                {
                    try { s_asked.UnionWith(script.Module.ResolveMethod(token).GetGenericArguments()); }
                    catch (ArgumentException) { }
                }
            }
            return s_asked.Contains(script);
        }

        static readonly MethodInfo s_name = typeof(Object).GetProperty("name").GetGetMethod();

        // The constants that a method compares an engine object's name with (see below), once a method
        static List<string> Compared(MethodBase method)
        {
            List<string> names;
            if (!s_compared.TryGetValue(method, out names)) names = s_compared[method] = Compared(method, s_name, -1);
            return names;
        }

        // The constants that a method compares a name with: "ldstr S; call string.op_Equality (or Equals)" right after the
        // name (a call of getter, or the method's argument of that index) or a local or field the name was kept in ("call
        // get_name; stloc/stfld", then "ldloc/ldfld"), or a copy of it, in the order of its IL (the Spine stand-in's events
        // are the names that their handlers compare, as a walked placeholder's children are)
        internal static List<string> Compared(MethodBase method, MethodInfo getter, int argument)
        {
            List<string> names = new List<string>();
            MethodBody body = method.GetMethodBody();
            byte[] il = body == null ? new byte[0] : body.GetILAsByteArray();
            HashSet<int> kept = new HashSet<int>();
            // an argument's id, as Variable gives it ("this" is argument 0 of an instance method)
            if (argument >= 0) kept.Add(1000 + argument + (method.IsStatic ? 0 : 1));
            for (int i = 0; i + 10 < il.Length; i++)
            {
                int id, k;
                if (NameCall(method, il, i, getter))
                {
                    if (il[i + 5] == 0x7D) kept.Add(BitConverter.ToInt32(il, i + 6));
                    else if (Stored(il, i + 5, out id)) kept.Add(id);
                }
                // a kept name copied to another local ("ldloc; stloc", as a switch does)
                int copy;
                if (Variable(il, i, out id, out k) && kept.Contains(id) && Stored(il, k, out copy)) kept.Add(copy);
                if (il[i] != 0x72 || il[i + 4] != 0x70 || (il[i + 5] != 0x28 && il[i + 5] != 0x6F) || il[i + 9] != 0x0A) continue;
                MethodBase compare = Token<MethodBase>(method, il, i + 6);
                if (compare == null || compare.DeclaringType != typeof(string) || (compare.Name != "op_Equality" && compare.Name != "Equals")) continue;
                bool name = (i >= 5 && NameCall(method, il, i - 5, getter)) || (i >= 5 && il[i - 5] == 0x7B && kept.Contains(BitConverter.ToInt32(il, i - 4)))
                    || (i >= 1 && Variable(il, i - 1, out id, out k) && k == i && kept.Contains(id))
                    || (i >= 2 && il[i - 2] == 0x11 && kept.Contains(il[i - 1]));
                string s = Literal(method.Module, BitConverter.ToInt32(il, i + 1));
                if (name && s.Length > 0 && !names.Contains(s)) names.Add(s);
            }
            return names;
        }

        // A call of the name's getter at il[i]
        static bool NameCall(MethodBase method, byte[] il, int i, MethodInfo getter)
        {
            if (getter == null || (il[i] != 0x28 && il[i] != 0x6F) || (il[i + 4] != 0x0A && il[i + 4] != 0x06)) return false;
            MethodBase m = Token<MethodBase>(method, il, i + 1);
            return m != null && m.Name == getter.Name && m.DeclaringType == getter.DeclaringType;
        }

        // stloc.0-3, stloc.s N at il[i]: the local's id
        static bool Stored(byte[] il, int i, out int id)
        {
            id = il[i] >= 0x0A && il[i] <= 0x0D ? il[i] - 0x0A : il[i] == 0x13 ? il[i + 1] : -1;
            return id >= 0;
        }

        // A part the code looks for elsewhere: whether the game's code that asks GetComponent (the first frame past the engine's
        // GetComponent overloads) tests the answer against null and looks elsewhere on null (LookedForElsewhere); counted once
        // a call site and type
        static readonly Dictionary<Tuple<MethodBase, int, Type>, bool> s_elsewhere = new Dictionary<Tuple<MethodBase, int, Type>, bool>();

        internal static bool Elsewhere(Type type)
        {
            foreach (System.Diagnostics.StackFrame f in new System.Diagnostics.StackTrace(1, false).GetFrames())
            {
                MethodBase m = f.GetMethod();
                if (m == null || m.DeclaringType == null) return false;
                if (m.DeclaringType.Assembly == typeof(Placeholder).Assembly && m.Name == "GetComponent") continue;
                if (Cloner.Engine(m.DeclaringType)) return false;
                Tuple<MethodBase, int, Type> at = Tuple.Create(m, f.GetILOffset(), type);
                bool none;
                if (!s_elsewhere.TryGetValue(at, out none)) s_elsewhere[at] = none = LookedForElsewhere(m, at.Item2, type);
                return none;
            }
            return false;
        }

        // Whether the method, at the first GetComponent<T> call of the statement at the offset (a frame's place is its
        // statement's start), tests the answer against null: the answer kept and loaded again, compared with null
        // (op_Equality, op_Inequality with ldnull, or op_Implicit) and a branch on it; and then either is a T's own code (an
        // instance method of the class, or a routine or closure of one) or, on the null branch before it leaves or comes back
        // to the call, asks for a T by another GetComponent call
        static bool LookedForElsewhere(MethodBase m, int offset, Type t)
        {
            MethodBody body = m.GetMethodBody();
            byte[] il = body == null ? new byte[0] : body.GetILAsByteArray();
            int i, next, call = AskedAt(m, il, offset, t, out next);
            OpCode op = OpCodes.Nop;
            if (call < 0) return false;
            bool nulled = false, tested = false, isTrue = false;
            for (i = next; i < il.Length; i = next)
            {
                op = Op(il, i, out next);
                MethodBase called = op == OpCodes.Call ? Token<MethodBase>(m, il, i + 1) : null;
                if (op == OpCodes.Ldnull) nulled = true;
                else if (called != null && (called.Name == "op_Equality" || called.Name == "op_Inequality" || called.Name == "op_Implicit"))
                {
                    tested = nulled || called.Name == "op_Implicit";
                    isTrue = called.Name == "op_Equality";
                }
                else if (op == OpCodes.Ceq || op == OpCodes.Cgt_Un)
                {
                    tested = nulled;
                    isTrue = op == OpCodes.Ceq;
                }
                else if (op.FlowControl == FlowControl.Cond_Branch) break;
                else if (!Regex.IsMatch(op.Name, "^(nop|dup|ldloc|stloc|ldarg|ldfld|stfld|ldsfld|stsfld)")) return false;
            }
            if (i >= il.Length || !tested || op != OpCodes.Brtrue && op != OpCodes.Brtrue_S && op != OpCodes.Brfalse && op != OpCodes.Brfalse_S) return false;
            int target = next + (op.OperandType == OperandType.ShortInlineBrTarget ? (sbyte)il[next - 1] : BitConverter.ToInt32(il, next - 4));
            bool jumps = (op == OpCodes.Brtrue || op == OpCodes.Brtrue_S) == isTrue;
            // The script's own class (a routine's or closure's, the class it is nested in), asked of another object by its code
            Type script = m.DeclaringType;
            while (script.IsNested && script.Name.StartsWith("<")) script = script.DeclaringType;
            bool own = m.DeclaringType == script ? !m.IsStatic : m.DeclaringType.GetField("<>4__this", Declared) != null;
            if (own && t.IsAssignableFrom(script) && !Cloner.Engine(t)) return true;
            // The null branch: from the branch's target on, or up to it
            for (i = jumps ? target : next; i < il.Length && i != call && (jumps || i < target); i = next)
            {
                op = Op(il, i, out next);
                MethodInfo again = op == OpCodes.Call || op == OpCodes.Callvirt ? Token<MethodBase>(m, il, i + 1) as MethodInfo : null;
                if (again != null && again.Name.StartsWith("GetComponent") && again.IsGenericMethod && again.GetGenericArguments()[0] == t) return true;
                if (op.FlowControl == FlowControl.Branch || op.FlowControl == FlowControl.Return || op.FlowControl == FlowControl.Throw) break;
            }
            return false;
        }

        // The first GetComponent<T> call of the statement at the offset (a frame's place is its statement's start), else -1;
        // next is past it
        static int AskedAt(MethodBase m, byte[] il, int offset, Type t, out int next)
        {
            next = 0;
            for (int i = 0; i < il.Length; i = next)
            {
                OpCode op = Op(il, i, out next);
                MethodInfo asked = i >= offset && (op == OpCodes.Call || op == OpCodes.Callvirt) ? Token<MethodBase>(m, il, i + 1) as MethodInfo : null;
                if (asked != null && asked.Name == "GetComponent" && asked.IsGenericMethod && asked.GetGenericArguments()[0] == t) return i;
                if (i >= offset && op.FlowControl != FlowControl.Next && op.FlowControl != FlowControl.Call) return -1;
            }
            return -1;
        }

        static Dictionary<short, OpCode> s_ops;

        // The op code at il[i]; next is past its operand
        static OpCode Op(byte[] il, int i, out int next)
        {
            if (s_ops == null)
            {
                s_ops = new Dictionary<short, OpCode>();
                foreach (FieldInfo f in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    OpCode o = (OpCode)f.GetValue(null);
                    s_ops[o.Value] = o;
                }
            }
            OpCode op = s_ops[il[i] == 0xFE && i + 1 < il.Length ? unchecked((short)(0xFE00 | il[i + 1])) : il[i]];
            int size = 4;
            switch (op.OperandType)
            {
                case OperandType.InlineNone: size = 0; break;
                case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: size = 1; break;
                case OperandType.InlineVar: size = 2; break;
                case OperandType.InlineI8: case OperandType.InlineR: size = 8; break;
                case OperandType.InlineSwitch: size = 4 + 4 * BitConverter.ToInt32(il, i + op.Size); break;
            }
            next = i + op.Size + size;
            return op;
        }

        static readonly Dictionary<FieldInfo, int> s_shows = new Dictionary<FieldInfo, int>();
        static readonly Dictionary<Type, int> s_switches = new Dictionary<Type, int>();
        const int Off = 1, On = 2, Given = 4;

        // Whether the field's part is what shows its holder: the field's class is a game script whose own code switches its own
        // object on (a Popup's Show), held by a script whose code switches its own object off and never on (nor to a value it
        // is given), so that it leaves the showing to the part (a window that hides itself and waits for its Popup): the
        // prefab holds the part on the script's own object, which its show switches on. Where such a script finds the part
        // by its own GetComponent, the code says so itself
        static bool ShowsItsHolder(FieldInfo field) { return Cached(s_shows, field, ShowsIn) > 0; }

        static int ShowsIn(FieldInfo field)
        {
            Type part = field.FieldType;
            if (!typeof(MonoBehaviour).IsAssignableFrom(part) || Cloner.Engine(part) || (Switches(part) & On) == 0) return 0;
            return Switches(field.DeclaringType) == Off ? 1 : 0;
        }

        // How the class's code (and its routines') switches the class's own object: Off for "get_gameObject; ldc.i4.0;
        // callvirt SetActive" on it, On for ldc.i4.1, Given for a value that the code loads (ldloc, ldarg: a setter's)
        static int Switches(Type script)
        {
            int n;
            if (s_switches.TryGetValue(script, out n)) return n;
            foreach (KeyValuePair<MethodBase, byte[]> m in Code(script))
            {
                byte[] il = m.Value;
                for (int i = 1; i + 10 < il.Length; i++)
                {
                    MethodBase getter = il[i] == 0x6F || il[i] == 0x28 ? Token<MethodBase>(m.Key, il, i + 1) : null;
                    if (getter == null || getter.Name != "get_gameObject" || !Own(script, m.Key, il, i)) continue;
                    int id, k = i + 5;
                    bool off = il[k] == 0x16, constant = off || il[k] == 0x17;
                    if (constant) k++;
                    else if (!Variable(il, k, out id, out k)) continue;
                    MethodBase set = k + 5 <= il.Length && il[k] == 0x6F ? Token<MethodBase>(m.Key, il, k + 1) : null;
                    if (set != null && set.Name == "SetActive") n |= off ? Off : constant ? On : Given;
                }
            }
            return s_switches[script] = n;
        }

        // Whether what the code loads before il[i] is the class's own object: "this" in its own instance method (ldarg.0), a
        // field of the class's type (ldfld, ldsfld: its static instance, or a routine's <>4__this), or a routine's local of it
        static bool Own(Type script, MethodBase m, byte[] il, int i)
        {
            if (il[i - 1] == 0x02 && m.DeclaringType == script && !m.IsStatic) return true;
            FieldInfo f = i >= 5 && (il[i - 5] == 0x7B || il[i - 5] == 0x7E) ? Token<FieldInfo>(m, il, i - 4) : null;
            if (f != null && f.FieldType == script) return true;
            if (m.DeclaringType == script) return false;
            int local = il[i - 1] >= 0x06 && il[i - 1] <= 0x09 ? il[i - 1] - 0x06 : i >= 2 && il[i - 2] == 0x11 ? il[i - 1] : -1;
            IList<LocalVariableInfo> locals = m.GetMethodBody().LocalVariables;
            return local >= 0 && local < locals.Count && locals[local].LocalType == script;
        }

        // The field or method that the token at il[i] names, or null
        internal static T Token<T>(MethodBase m, byte[] il, int i) where T : MemberInfo
        {
            Type[] types = m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null;
            Type[] args = m.IsGenericMethod ? m.GetGenericArguments() : null;
            try { return m.Module.ResolveMember(BitConverter.ToInt32(il, i), types, args) as T; }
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

        // ldloc.0-3, ldloc.s N (id N) or ldarg.0-3, ldarg.s N (id 1000 + N) at il[i]; k is past it
        static bool Variable(byte[] il, int i, out int id, out int k)
        {
            id = -1;
            k = i;
            if (i + 1 >= il.Length) return false;
            if (il[i] >= 0x06 && il[i] <= 0x09) id = il[i] - 0x06;
            else if (il[i] == 0x11) id = il[i + 1];
            else if (il[i] >= 0x02 && il[i] <= 0x05) id = 1000 + il[i] - 0x02;
            else if (il[i] == 0x0E) id = 1000 + il[i + 1];
            else return false;
            k = i + (il[i] == 0x11 || il[i] == 0x0E ? 2 : 1);
            return true;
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
