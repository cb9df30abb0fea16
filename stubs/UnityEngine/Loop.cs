// Stand-in for the Unity engine's core (UnityEngine): the frame loop (EngineLoop, stand-in only), Time, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 60f;
        static double s_time;
        public static float time { get { return (float)s_time; } }
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - LevelLoadTime; } }
        internal static float LevelLoadTime;
        public static int frameCount { get; internal set; }
        internal static void Reset() { s_time = LevelLoadTime = 0; deltaTime = 0; frameCount = 0; }
        internal static void Advance()
        {
            frameCount++;
            // Each frame adds exactly 1/60 s to deltaTime and to time, whereas in Unity both
            // follow the real clock. WaitForSeconds(1) here resumes after about 60 RunFrame calls,
            // however long they take.
            deltaTime = Step;
            s_time += 1 / 60.0;
        }
        static Time() { Reset(); }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        Func<bool> m_p;
        public WaitUntil(Func<bool> predicate) { m_p = predicate; }
        public override bool keepWaiting { get { return !m_p(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        Func<bool> m_p;
        public WaitWhile(Func<bool> predicate) { m_p = predicate; }
        public override bool keepWaiting { get { return m_p(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> m_done;
        internal float m_progress;
        public bool isDone { get { return m_done == null || m_done(); } }
        public float progress { get { return isDone ? 1 : m_progress; } }
        public int priority { get; set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_name;
        internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_waitFrame;
        internal float m_waitUntil;
        internal bool m_done;

        // Runs the routine until its next yield; nested enumerators run in place
        internal void Step()
        {
            while (!m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); m_done = true; return; }
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) m_done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { m_stack.Push((IEnumerator)y); continue; }
                m_wait = y;
                m_waitFrame = Time.frameCount;
                if (y is WaitForSeconds) m_waitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
                return;
            }
        }

        internal bool Ready(bool endOfFrame)
        {
            if (m_wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (m_wait is Coroutine) return ((Coroutine)m_wait).m_done;
            if (Time.frameCount <= m_waitFrame) return false;
            if (m_wait is AsyncOperation) return ((AsyncOperation)m_wait).isDone;
            if (m_wait is WaitForSeconds) return Time.time >= m_waitUntil;
            // WaitForFixedUpdate falls through to here and resumes like null, in the next frame's
            // pass after Update. Unity resumes it after the physics step, and this loop sends no
            // FixedUpdate.
            return true;
        }
    }

    // Stand-in only: drives the engine's frame (used by the console start and the tests)
    public static class EngineLoop
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<AsyncOperation> s_ops = new List<AsyncOperation>();
        static readonly List<KeyValuePair<Object, float>> s_destroy = new List<KeyValuePair<Object, float>>();
        class Inv { public MonoBehaviour b; public string name; public float at; }
        static readonly List<Inv> s_invokes = new List<Inv>();
        internal static event Action FrameStart;

        internal static void Register(GameObject g) { s_objects.Add(g); }
        internal static void Register(MonoBehaviour b) { s_behaviours.Add(b); }
        internal static List<GameObject> AllObjects() { return s_objects.FindAll(g => !g.m_destroyed); }
        // A scene load happens when its operation is polled, so those are polled once a frame even with no waiter
        internal static void Track(AsyncOperation op) { s_ops.Add(op); }

        public static void RunFrame()
        {
            HttpJob.WaitPending(30000);
            Time.Advance();
            if (FrameStart != null) FrameStart();
            MonoBehaviour[] bs = s_behaviours.ToArray();
            // Each frame sends only Start, Update and LateUpdate, plus the invoke and coroutine
            // passes. There is no FixedUpdate, OnGUI or rendering step as in Unity's player loop.
            foreach (MonoBehaviour b in bs)
                if (b.m_on && !b.m_started && !b.m_destroyed) { b.m_started = true; Messages.Send(b, "Start"); }
            foreach (MonoBehaviour b in bs)
                if (b.m_on && b.m_started && !b.m_destroyed) Messages.Send(b, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour b in bs)
                if (b.m_on && b.m_started && !b.m_destroyed) Messages.Send(b, "LateUpdate");
            RunCoroutines(true);
            foreach (AsyncOperation op in s_ops.ToArray())
                if (op.isDone) s_ops.Remove(op);
            foreach (KeyValuePair<Object, float> d in s_destroy.ToArray())
                if (d.Value <= Time.time) { s_destroy.Remove(d); DestroyNow(d.Key); }
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_objects.RemoveAll(g => g.m_destroyed);
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                RunFrame();
            }
            return done();
        }

        public static void Reset()
        {
            foreach (GameObject g in s_objects.ToArray()) if (g.transform.m_parent == null) DestroyNow(g);
            foreach (GameObject g in s_objects.ToArray()) DestroyNow(g);
            s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_ops.Clear(); s_destroy.Clear(); s_invokes.Clear();
            Time.Reset();
            Random.InitState(0);
            Input.SetTouches();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done) continue;
                if (c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy) { c.m_done = true; continue; }
                if (c.Ready(endOfFrame)) c.Step();
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // The routines each running coroutine of a behaviour is in, innermost first (for the console start's last line)
        public static List<IEnumerator[]> RunningRoutines(MonoBehaviour b)
        {
            return s_coroutines.FindAll(c => c.m_owner == b && !c.m_done).ConvertAll(c => c.m_stack.ToArray());
        }

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string name)
        {
            if (routine == null) { Debug.LogError("routine is null"); return null; }
            if (!b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_owner = b, m_root = routine, m_name = name };
            c.m_stack.Push(routine);
            s_coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour b, object which)
        {
            foreach (Coroutine c in s_coroutines)
                if (c.m_owner == b && (which == null || which == c || which == c.m_root || (which is string && (string)which == c.m_name)))
                    c.m_done = true;
        }

        internal static void AddInvoke(MonoBehaviour b, string name, float time)
        {
            s_invokes.Add(new Inv { b = b, name = name, at = Time.time + time });
        }
        static void RunInvokes()
        {
            foreach (Inv i in s_invokes.ToArray())
            {
                if (i.b.m_destroyed) { s_invokes.Remove(i); continue; }
                if (i.at > Time.time || !i.b.gameObject.activeInHierarchy) continue;
                s_invokes.Remove(i);
                Messages.Send(i.b, i.name);
            }
        }

        internal static void ScheduleDestroy(Object o, float t)
        {
            if (o == null) return;
            s_destroy.Add(new KeyValuePair<Object, float>(o, Time.time + t));
        }

        // Destroys now: OnDisable then OnDestroy for the scripts that woke, children with their parent
        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            GameObject g = o as GameObject;
            if (g != null)
            {
                bool was = g.activeInHierarchy;
                g.m_dying = true;
                if (was) g.RefreshTree();
                DestroyTree(g);
                g.transform.SetParent(null, false);
                return;
            }
            Component c = o as Component;
            if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead."); return; }
            if (c != null) DestroyComponent(c);
            else o.m_destroyed = true;
        }

        static void DestroyTree(GameObject g)
        {
            foreach (Transform t in g.transform.m_children.ToArray()) { t.m_gameObject.m_dying = true; DestroyTree(t.m_gameObject); }
            foreach (Component c in g.m_components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
            g.transform.m_destroyed = true;
            g.m_destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.m_on) { b.m_on = false; if (b is MonoBehaviour) Messages.Send(b, "OnDisable"); }
            if (b is MonoBehaviour)
            {
                StopCoroutines((MonoBehaviour)b, null);
                if (b.m_awoken) Messages.Send(b, "OnDestroy");
            }
            c.m_destroyed = true;
            c.gameObject.m_components.Remove(c);
        }
    }
}
