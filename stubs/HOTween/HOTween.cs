// Stand-in for the HOTween tween library (Holoville.HOTween): tweens named properties/fields by reflection on the engine clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear, EaseInSine, EaseOutSine, EaseInOutSine, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic, EaseInOutCubic,
        EaseInQuart, EaseOutQuart, EaseInOutQuart, EaseInQuint, EaseOutQuint, EaseInOutQuint, EaseInExpo, EaseOutExpo, EaseInOutExpo,
        EaseInCirc, EaseOutCirc, EaseInOutCirc, EaseInElastic, EaseOutElastic, EaseInOutElastic, EaseInBack, EaseOutBack, EaseInOutBack,
        EaseInBounce, EaseOutBounce, EaseInOutBounce
    }

    public class TweenEvent
    {
        public readonly object[] parms;
        internal TweenEvent(object[] parms) { this.parms = parms; }
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal float delay;
        internal TweenDelegate.TweenCallback onComplete, onUpdate;
        internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
        internal object[] onCompleteParms;

        public TweenParms Prop(string propName, object endVal) { props.Add(new KeyValuePair<string, object>(propName, endVal)); return this; }
        public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
        public TweenParms Delay(float delay) { this.delay = delay; return this; }
        public TweenParms OnComplete(TweenDelegate.TweenCallback function) { onComplete = function; return this; }
        // One fixed parameter: a params array here would make "OnComplete(delegate { ... })" ambiguous.
        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms function, object funcParm)
        {
            onCompleteWParms = function;
            onCompleteParms = new[] { funcParm };
            return this;
        }
        public TweenParms OnUpdate(TweenDelegate.TweenCallback function) { onUpdate = function; return this; }
    }

    public class Tweener
    {
        private class PropTween { public MemberInfo member; public Type type; public object start, end; }

        internal readonly object target;
        private readonly float duration;
        private readonly TweenParms parms;
        private readonly List<PropTween> props = new List<PropTween>();
        private float elapsed;
        private bool started;
        internal bool isKilled;
        public bool isComplete { get; private set; }

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
            foreach (KeyValuePair<string, object> p in parms.props)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                PropertyInfo pi = target == null ? null : target.GetType().GetProperty(p.Key, flags);
                FieldInfo fi = pi != null || target == null ? null : target.GetType().GetField(p.Key, flags);
                if (pi == null && fi == null)
                {
                    Debug.LogWarning("HOTween: " + (target == null ? "null" : target.GetType().Name) + " has no property or field " + p.Key);
                    continue;
                }
                Type type = pi != null ? pi.PropertyType : fi.FieldType;
                props.Add(new PropTween { member = (MemberInfo)pi ?? fi, type = type, end = ConvertTo(p.Value, type) });
            }
        }

        private static object ConvertTo(object v, Type type)
        {
            if (v == null || v.GetType() == type) return v;
            if (v is Vector3 && type == typeof(Vector2)) return (Vector2)(Vector3)v;
            if (v is Vector2 && type == typeof(Vector3)) return (Vector3)(Vector2)v;
            return Convert.ChangeType(v, type);
        }

        private object Get(PropTween p)
        {
            PropertyInfo pi = p.member as PropertyInfo;
            return pi != null ? pi.GetValue(target, null) : ((FieldInfo)p.member).GetValue(target);
        }

        private void Set(PropTween p, object v)
        {
            PropertyInfo pi = p.member as PropertyInfo;
            if (pi != null) pi.SetValue(target, v, null);
            else ((FieldInfo)p.member).SetValue(target, v);
        }

        /// <summary>
        /// Only vectors, colours and numbers are interpolated here. HOTween's plugins also tween
        /// other types, such as quaternions and rects. Integer members are rounded to the nearest
        /// whole value on each step.
        /// </summary>
        private static object Lerp(object a, object b, float t)
        {
            if (a is Vector3) return (Vector3)a + ((Vector3)b - (Vector3)a) * t;
            if (a is Vector2) return (Vector2)a + ((Vector2)b - (Vector2)a) * t;
            if (a is Color) return (Color)a + ((Color)b - (Color)a) * t;
            double da = Convert.ToDouble(a), v = da + (Convert.ToDouble(b) - da) * t;
            if (a is float || a is double) return Convert.ChangeType(v, a.GetType());
            return Convert.ChangeType(Math.Round(v), a.GetType());
        }

        // Advances by dt seconds; false once the tween is done.
        internal bool Update(float dt)
        {
            if (isKilled) return false;
            elapsed += dt;
            if (elapsed < parms.delay) return true;
            if (!started)
            {
                started = true;
                foreach (PropTween p in props) p.start = Get(p);
            }
            float time = Math.Min(elapsed - parms.delay, duration);
            float k = duration > 0f ? EaseMath.Evaluate((int)parms.ease, time / duration) : 1f;
            foreach (PropTween p in props) Set(p, Lerp(p.start, p.end, k));
            if (parms.onUpdate != null) parms.onUpdate();
            if (time < duration) return true;
            isComplete = true;
            if (parms.onComplete != null) parms.onComplete();
            if (parms.onCompleteWParms != null) parms.onCompleteWParms(new TweenEvent(parms.onCompleteParms));
            return false;
        }

        // Yieldable in a coroutine until the tween completes or is killed.
        public IEnumerator WaitForCompletion()
        {
            return new WaitWhile(() => !isComplete && !isKilled);
        }
    }

    public static class HOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();
        private static HOTweenComponent component;

        public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
        {
            if (component == null)
            {
                GameObject go = new GameObject("HOTween");
                UnityEngine.Object.DontDestroyOnLoad(go);
                component = go.AddComponent<HOTweenComponent>();
            }
            Tweener t = new Tweener(p_target, p_duration, p_parms);
            tweens.Add(t);
            return t;
        }

        public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
        {
            return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
        }

        // Kills the tweens of the given target, or the given Tweener itself.
        public static int Kill(object p_target)
        {
            int n = 0;
            foreach (Tweener t in tweens.ToArray())
            {
                if (t == p_target || Equals(t.target, p_target))
                {
                    t.isKilled = true;
                    tweens.Remove(t);
                    n++;
                }
            }
            return n;
        }
    }
}

namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();
        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }

    // The hidden object that advances every tween once a frame.
    public class HOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            foreach (Tweener t in HOTween.tweens.ToArray())
            {
                bool running;
                try
                {
                    running = t.Update(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("HOTween: tween killed after an error in its update: " + e);
                    running = false;
                }
                if (!running) HOTween.tweens.Remove(t);
            }
        }
    }
}
