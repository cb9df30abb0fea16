// Stand-in for the Unity engine's events (UnityEngine.Events): UnityAction delegates and UnityEvent, which calls its listeners in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added at run time; a copy made by Instantiate starts without them, as in the engine.
        [NonSerialized] private List<Delegate> m_Calls;

        private List<Delegate> calls
        {
            get { return m_Calls ?? (m_Calls = new List<Delegate>()); }
        }

        protected void AddCall(Delegate call)
        {
            calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            calls.RemoveAll(c => Equals(c, call));
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        // A copy, so listeners added or removed while invoking take effect next time; as in the engine,
        // a listener whose target object was destroyed is skipped.
        protected List<Delegate> LiveCalls()
        {
            return calls.FindAll(c => !(c != null && c.Target is Object && (Object)c.Target == null));
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }

        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            foreach (Delegate call in LiveCalls())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in LiveCalls())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
