// Stand-in for DOTween's settings and control calls on tweens (TweenSettingsExtensions, TweenExtensions).
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Chainable setters write a tween's fields and return it; delay and loops are kept only before
    /// it starts, and the control calls hand off to the tween or poll its flags.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.started) t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (!t.started)
            {
                t.loops = loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { t.DoKill(complete); }
        public static T Play<T>(this T t) where T : Tween { if (t.isActive && !t.isComplete) t.isPlaying = true; return t; }
        public static bool IsPlaying(this Tween t) { return t.isActive && t.isPlaying; }
        public static bool IsComplete(this Tween t) { return t.isComplete; }

        // Yieldable in a coroutine until the tween completes or is killed.
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return DOTween.Component.StartCoroutine(new WaitWhile(() => t.isActive && !t.isComplete));
        }
    }
}
