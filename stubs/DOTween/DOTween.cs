// Stand-in for DOTween's entry points (DG.Tweening.DOTween, DG.Tweening.Core getters/setters and update component).
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // A tween from the value read at start to endValue, written through the setter each frame.
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        internal T startValue, endValue;
        private readonly bool fixedStart;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, bool fixedStart = false, T startValue = default(T))
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.fixedStart = fixedStart;
            this.startValue = startValue;
        }

        internal override void Startup()
        {
            if (!fixedStart) startValue = getter();
        }

        internal override void Apply(float loopTime)
        {
            setter(lerp(startValue, endValue, EasedPart(loopTime)));
        }
    }

    // The hidden object that advances every tween once a frame.
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            foreach (Tween t in DOTween.active.ToArray())
            {
                if (t.sequence != null) continue;
                try
                {
                    // Advances by Time.deltaTime alone, while real DOTween also scales by the
                    // global DOTween.timeScale and can run tweens on unscaled time.
                    t.Tick(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: tween killed after an error in its update: " + e);
                    t.DoKill(false);
                }
            }
        }
    }
}

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        private static DOTweenComponent component;

        internal static DOTweenComponent Component
        {
            get
            {
                if (component == null)
                {
                    GameObject go = new GameObject("[DOTween]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    component = go.AddComponent<DOTweenComponent>();
                }
                return component;
            }
        }

        /// <summary>
        /// Only creates the update object, while real DOTween.Init also takes recycling, safe-mode
        /// and log settings and returns an IDOTweenInit.
        /// </summary>
        public static void Init()
        {
            DOTweenComponent c = Component;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            DOTweenComponent c = Component;
            active.Add(t);
            return t;
        }

        internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            return Add(new ValueTweener<T>(getter, setter, endValue, duration, lerp));
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t));
        }

        public static Tweener To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, t) => (long)Math.Round(a + (b - a) * (double)t));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, Vector3.LerpUnclamped);
        }

        internal static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, Vector2.LerpUnclamped);
        }

        internal static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, Color.LerpUnclamped);
        }

        // A "virtual" tween: calls the setter with values from startValue to endValue.
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(null, setter, endValue, duration, Mathf.LerpUnclamped, true, startValue));
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        // Kills the tweens whose target is targetOrId (complete: jump to the end first).
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in active.ToArray())
            {
                // Matches only a tween's target, as these tweens carry no id, while real DOTween
                // also kills tweens whose id equals targetOrId.
                if (t.isActive && Equals(t.target, targetOrId))
                {
                    t.DoKill(complete);
                    n++;
                }
            }
            return n;
        }
    }
}
