// Stand-in for the Unity engine's core (UnityEngine): Animator, its state info and controller, the legacy Animation, AnimationClip with its AnimationEvents, and AnimationCurve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_hash;
        internal float m_time, m_length;
        public float normalizedTime { get { return m_length > 0 ? m_time / m_length : 0; } }
        public float length { get { return m_length; } }
        /// <summary>
        /// Speed is fixed at 1 and loop at false in this stub, where Unity reports the current
        /// state's own speed and whether its clip loops.
        /// </summary>
        public float speed { get { return 1; } }
        public bool loop { get { return false; } }
        public int shortNameHash { get { return m_hash; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == m_hash; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60;
        readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
        public AnimationEvent[] events { get { return m_events.ToArray(); } }
        public void AddEvent(AnimationEvent evt) { m_events.Add(evt); }
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public float time { get; set; }
        public SendMessageOptions messageOptions { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// Always empty in this stub, whereas Unity lists the clips the controller uses.
        /// </summary>
        public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
    }

    // Legacy clip player; no clip asset ships, so it keeps the name of the clip playing until Stop
    public class Animation : Behaviour
    {
        string m_clip;
        /// <summary>
        /// Always returns true and only records the name, while Unity's Animation.Play returns
        /// false when no clip of that name can be played.
        /// </summary>
        public bool Play(string animation) { m_clip = animation; return true; }
        public void Stop() { m_clip = null; }
    }

    // No controller asset ships: every state runs a nominal one-second clip on the frame clock
    public class Animator : Behaviour
    {
        const float StateLength = 1;
        static readonly List<Animator> s_all = new List<Animator>();
        readonly Dictionary<int, object> m_params = new Dictionary<int, object>();
        int m_state;
        float m_time;

        static Animator() { EngineLoop.FrameStart += Tick; }
        public Animator() { s_all.Add(this); }
        static void Tick()
        {
            s_all.RemoveAll(a => a.m_destroyed);
            foreach (Animator a in s_all.ToArray()) if (a.isActiveAndEnabled) a.Update(Time.deltaTime);
        }

        RuntimeAnimatorController m_controller;
        // A placeholder's animator has the blank controller its prefab's would be
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { if (m_controller == null && m_gameObject.m_placeholder != null) m_controller = new RuntimeAnimatorController { name = name }; return m_controller; }
            set { m_controller = value; }
        }
        public float speed { get; set; } = 1;
        public bool isInitialized { get { return true; } }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            return (int)~crc;
        }

        public void Update(float deltaTime) { m_time += deltaTime * speed; }
        public void Rebind() { m_state = 0; m_time = 0; m_params.Clear(); }
        /// <summary>
        /// The layer index is ignored here: one state is kept for the whole animator, while Unity
        /// keeps a separate state per layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_hash = m_state, m_time = m_time, m_length = StateLength }; }
        // No state runs a transition here: Play and CrossFade switch at once
        public bool IsInTransition(int layerIndex) { return false; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            m_state = stateNameHash;
            m_time = float.IsInfinity(normalizedTime) ? 0 : normalizedTime * StateLength;
        }
        public void CrossFade(string stateName, float duration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(stateName, layer, normalizedTime); }
        public void CrossFade(int stateHash, float duration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(stateHash, layer, normalizedTime); }

        T Get<T>(int id) { object v; return m_params.TryGetValue(id, out v) && v is T ? (T)v : default(T); }
        public void SetTrigger(string name) { m_params[StringToHash(name)] = true; }
        public void SetTrigger(int id) { m_params[id] = true; }
        public void SetBool(string name, bool value) { m_params[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_params[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetInteger(string name, int value) { m_params[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_params[id] = value; }
        public void SetFloat(string name, float value) { m_params[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_params[id] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
    }

    // No curve data ships and the game makes only empty curves, which evaluate to 0 everywhere
    [Serializable]
    public class AnimationCurve
    {
        public float Evaluate(float t) { return 0; }
    }
}
