// Stand-in for DOTween's shortcut tweens on engine and UI objects (ShortcutExtensions, DOTweenModuleUI).
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static Tweener On(object target, Tweener t) { t.target = target; return t; }

        // Transform
        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false)
        {
            // snapping is ignored here and in every shortcut below that takes it, while real
            // DOTween rounds the tweened values to whole numbers when it is true.
            return On(t, DOTween.To(() => t.position, x => t.position = x, end, duration));
        }
        public static Tweener DOMoveY(this Transform t, float end, float duration, bool snapping = false)
        {
            return On(t, DOTween.To(() => t.position.y, y => { Vector3 p = t.position; p.y = y; t.position = p; }, end, duration));
        }
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false)
        {
            return On(t, DOTween.To(() => t.localPosition, x => t.localPosition = x, end, duration));
        }
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false)
        {
            return On(t, DOTween.To(() => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, end, duration));
        }
        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            return On(t, DOTween.To(() => t.localScale, x => t.localScale = x, end, duration));
        }
        public static Tweener DOScale(this Transform t, float end, float duration)
        {
            return t.DOScale(new Vector3(end, end, end), duration);
        }
        public static Tweener DOScaleX(this Transform t, float end, float duration)
        {
            return On(t, DOTween.To(() => t.localScale.x, x => { Vector3 s = t.localScale; s.x = x; t.localScale = s; }, end, duration));
        }
        public static Tweener DOScaleY(this Transform t, float end, float duration)
        {
            return On(t, DOTween.To(() => t.localScale.y, y => { Vector3 s = t.localScale; s.y = y; t.localScale = s; }, end, duration));
        }

        // Euler tween: Fast takes the shortest way on each axis, FastBeyond360 turns by the full difference.
        private static Tweener Rotate(Transform t, bool local, Vector3 end, float duration, RotateMode mode)
        {
            DOGetter<Vector3> get = () => local ? t.localEulerAngles : t.eulerAngles;
            Func<Vector3, Vector3, float, Vector3> lerp = (a, b, k) =>
            {
                Vector3 d = b - a;
                if (mode == RotateMode.Fast) d = new Vector3(Mathf.DeltaAngle(a.x, b.x), Mathf.DeltaAngle(a.y, b.y), Mathf.DeltaAngle(a.z, b.z));
                return a + d * k;
            };
            DOSetter<Vector3> set = x => { if (local) t.localEulerAngles = x; else t.eulerAngles = x; };
            return On(t, DOTween.Make(get, set, end, duration, lerp));
        }
        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(t, false, end, duration, mode);
        }
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(t, true, end, duration, mode);
        }

        // Swings the local rotation by punch, back and forth with vibrato half-swings that die out, ending where it began.
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Func<Vector3, Vector3, float, Vector3> lerp = (a, b, k) =>
            {
                float s = Mathf.Sin(k * Mathf.PI * Math.Max(1, vibrato));
                if (s < 0f) s *= Mathf.Clamp01(elasticity);
                return a + b * (s * (1f - k));
            };
            return On(t, DOTween.Make(() => t.localEulerAngles, x => t.localEulerAngles = x, punch, duration, lerp).SetEase(Ease.Linear));
        }

        // Shakes the scale by up to strength per axis, vibrato times a second, dying out when fadeOut; randomness (0-180) jitters each shake.
        public static Tweener DOShakeScale(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            int steps = Math.Max(2, (int)(vibrato * duration));
            Vector3[] points = new Vector3[steps + 1];
            System.Random rnd = new System.Random();
            for (int i = 1; i < steps; i++)
            {
                float amount = (fadeOut ? 1f - (float)i / steps : 1f) * (i % 2 == 0 ? -1f : 1f);
                float jitter = 1f - (float)rnd.NextDouble() * Mathf.Clamp(randomness, 0f, 180f) / 180f;
                points[i] = strength * (amount * jitter);
            }
            Func<Vector3, Vector3, float, Vector3> lerp = (a, b, k) =>
            {
                float f = Mathf.Clamp01(k) * steps;
                int i = Math.Min((int)f, steps - 1);
                return a + Vector3.Lerp(points[i], points[i + 1], f - i);
            };
            return On(t, DOTween.Make(() => t.localScale, x => t.localScale = x, strength, duration, lerp).SetEase(Ease.Linear));
        }

        // Moves to end in numJumps hops of jumpPower height (local Y).
        public static Sequence DOLocalJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int n = Math.Max(1, numJumps);
            Func<Vector3, Vector3, float, Vector3> lerp = (a, b, k) =>
            {
                float f = k * n - Mathf.Floor(k * n);
                if (k >= 1f) f = 0f;
                return a + (b - a) * k + Vector3.up * (jumpPower * 4f * f * (1f - f));
            };
            Tweener jump = On(t, DOTween.Make(() => t.localPosition, x => t.localPosition = x, end, duration, lerp).SetEase(Ease.Linear));
            Sequence s = DOTween.Sequence().Append(jump);
            s.target = t;
            return s;
        }

        // RectTransform
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration, bool snapping = false)
        {
            return On(t, DOTween.To(() => t.anchoredPosition, x => t.anchoredPosition = x, end, duration));
        }
        public static Tweener DOAnchorPos3D(this RectTransform t, Vector3 end, float duration, bool snapping = false)
        {
            return On(t, DOTween.To(() => t.anchoredPosition3D, x => t.anchoredPosition3D = x, end, duration));
        }
        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration, bool snapping = false)
        {
            return On(t, DOTween.To(() => t.anchoredPosition.x, x => { Vector2 p = t.anchoredPosition; p.x = x; t.anchoredPosition = p; }, end, duration));
        }
        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration, bool snapping = false)
        {
            return On(t, DOTween.To(() => t.anchoredPosition.y, y => { Vector2 p = t.anchoredPosition; p.y = y; t.anchoredPosition = p; }, end, duration));
        }
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 end, float duration, bool snapping = false)
        {
            return On(t, DOTween.To(() => t.sizeDelta, x => t.sizeDelta = x, end, duration));
        }

        // UI
        public static Tweener DOFade(this CanvasGroup g, float end, float duration)
        {
            return On(g, DOTween.To(() => g.alpha, x => g.alpha = x, end, duration));
        }
        public static Tweener DOFade(this Graphic g, float end, float duration)
        {
            return On(g, DOTween.To(() => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, end, duration));
        }
        public static Tweener DOColor(this Graphic g, Color end, float duration)
        {
            return On(g, DOTween.To(() => g.color, x => g.color = x, end, duration));
        }
        public static Tweener DOPreferredSize(this LayoutElement e, Vector2 end, float duration, bool snapping = false)
        {
            return On(e, DOTween.To(() => new Vector2(e.preferredWidth, e.preferredHeight), x => { e.preferredWidth = x.x; e.preferredHeight = x.y; }, end, duration));
        }
        public static Tweener DOHorizontalNormalizedPos(this ScrollRect s, float end, float duration, bool snapping = false)
        {
            return On(s, DOTween.To(() => s.horizontalNormalizedPosition, x => s.horizontalNormalizedPosition = x, end, duration));
        }

        // Material
        public static Tweener DOColor(this Material m, Color end, float duration)
        {
            return On(m, DOTween.To(() => m.color, x => m.color = x, end, duration));
        }
        public static Tweener DOFloat(this Material m, float end, string property, float duration)
        {
            return On(m, DOTween.To(() => m.GetFloat(property), x => m.SetFloat(property, x), end, duration));
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
        public static int DOKill(this Material target, bool complete = false) { return DOTween.Kill(target, complete); }
    }
}
