// Stand-in for the Unity engine's core (UnityEngine): Instantiate's copy of an object, its children and its components' fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Pose? pose)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (srcGo == null)
            {
                Object o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(original.GetType());
                o.NewId();
                CopyFields(original, o, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                o.name = original.name + "(Clone)";
                return o;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject go = Copy(srcGo, map);
            go.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
            Transform t = go.transform;
            if (pose.HasValue) { t.m_pos = pose.Value.position; t.m_rot = pose.Value.rotation; }
            else if (worldStays) { t.m_pos = srcGo.transform.position; t.m_rot = srcGo.transform.rotation; t.m_scale = srcGo.transform.lossyScale; }
            if (parent != null) t.SetParent(parent, pose.HasValue || worldStays);
            List<GameObject> all = new List<GameObject>();
            foreach (object v in map.Values) if (v is GameObject) all.Add((GameObject)v);
            foreach (GameObject g in all) EngineLoop.Register(g);
            foreach (GameObject g in all)
                foreach (Component c in g.m_components) if (c is MonoBehaviour) EngineLoop.Register((MonoBehaviour)c);
            // A prefab's scripts all have their fields before any of them wakes
            foreach (object v in map.Values) if (v is MonoBehaviour) Placeholder.Fill((MonoBehaviour)v);
            if (go.activeInHierarchy) go.RefreshTree();
            return (Object)map[original];
        }

        // Builds the copy of the tree without sending any message yet
        static GameObject Copy(GameObject src, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(true);
            map[src] = g;
            g.name = src.name; g.tag = src.tag; g.layer = src.layer; g.m_active = src.m_active; g.m_placeholder = src.m_placeholder;
            g.m_scene = SceneManagement.SceneManager.ActiveHandle;
            foreach (Component c in src.m_components)
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = n;
                g.Attach(n);
                if (c is Transform) CopyFields(c, n, map);
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)n).SetEnabledQuiet(b.enabled);
            }
            foreach (Transform ch in src.transform.m_children)
            {
                GameObject cg = Copy(ch.m_gameObject, map);
                cg.transform.m_parent = g.transform;
                g.transform.m_children.Add(cg.transform);
            }
            return g;
        }

        internal static bool Engine(Type t) { return t.Assembly.GetName().Name != "Assembly-CSharp"; }

        static bool Serialized(FieldInfo f, bool engine)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        // The serialized fields of each class, with whether the engine declares them, most derived class first
        static readonly Dictionary<Type, KeyValuePair<FieldInfo, bool>[]> s_fields = new Dictionary<Type, KeyValuePair<FieldInfo, bool>[]>();

        internal static KeyValuePair<FieldInfo, bool>[] FieldsOf(Type type)
        {
            KeyValuePair<FieldInfo, bool>[] r;
            if (s_fields.TryGetValue(type, out r)) return r;
            List<KeyValuePair<FieldInfo, bool>> l = new List<KeyValuePair<FieldInfo, bool>>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = Engine(t);
                foreach (FieldInfo f in t.GetFields(All))
                    if (Serialized(f, engine)) l.Add(new KeyValuePair<FieldInfo, bool>(f, engine));
            }
            return s_fields[type] = l.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            foreach (KeyValuePair<FieldInfo, bool> f in FieldsOf(src.GetType()))
                f.Key.SetValue(dst, Value(f.Key.GetValue(src), map, depth, f.Value));
        }

        static object Value(object v, Dictionary<object, object> map, int depth, bool engine)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            object m;
            if (v is Object) return map.TryGetValue(v, out m) ? m : v;
            if (depth > 7) return v;
            Type t = v.GetType();
            if (v is Array)
            {
                Array a = (Array)v, r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Value(a.GetValue(i), map, depth + 1, engine), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) l.Add(Value(e, map, depth + 1, engine));
                return l;
            }
            // A struct value is stored as it is, so reference fields inside it keep pointing at
            // the original's objects, and Object references inside it are not remapped to the
            // copies. Unity's Instantiate copies a serialized struct field by field.
            if (t.IsValueType || (!engine && !t.IsSerializable) || typeof(Delegate).IsAssignableFrom(t)) return v;
            // A plain object met twice gives one shared copy, so references that are shared in the
            // original stay shared in the copy. Unity's Instantiate gives each serialized field
            // its own copy of a plain class, except under SerializeReference.
            if (map.TryGetValue(v, out m)) return m;
            object o = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            map[v] = o;
            CopyFields(v, o, map, depth + 1);
            return o;
        }
    }
}
