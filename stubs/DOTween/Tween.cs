// Stand-in for DOTween's tween types (DG.Tweening: Tween, Tweener, Sequence, enums, callbacks): tweens run on the engine clock.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallbackWithParam(object param);

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }

    /// <summary>
    /// Lacks Incremental, the third loop type of real DOTween.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// Lacks WorldAxisAdd and LocalAxisAdd, which real DOTween's RotateMode also has.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        public float timeScale = 1f;
        internal object target;

        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool isPlaying = true, isComplete, isActive = true, started;
        internal Sequence sequence;
        internal TweenCallback onStart, onUpdate, onComplete, onKill;

        internal abstract void Startup();
        internal abstract void Apply(float loopTime);

        internal float EasedPart(float loopTime)
        {
            return duration > 0f ? EaseMath.Evaluate((int)(ease == Ease.Unset ? Ease.OutQuad : ease) - 1, loopTime / duration) : 1f;
        }

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        // Called once a frame by the update component for tweens outside a Sequence.
        internal void Tick(float dt)
        {
            if (!isActive || !isPlaying) return;
            dt *= timeScale;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
            }
            Goto(position + dt);
        }

        internal void Goto(float pos)
        {
            if (!started)
            {
                started = true;
                Startup();
                if (onStart != null) onStart();
            }
            bool done = pos >= FullDuration;
            position = done ? FullDuration : pos;
            if (loops < 0 && duration > 0f) position %= duration * 2f;
            int loop = 0;
            float t = duration;
            if (done) loop = loops - 1;
            else if (duration > 0f)
            {
                loop = (int)(position / duration);
                t = position - loop * duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = duration - t;
            Apply(t);
            if (onUpdate != null) onUpdate();
            if (!done || isComplete) return;
            isComplete = true;
            isPlaying = false;
            if (onComplete != null) onComplete();
            if (sequence == null) DoKill(false);
        }

        internal void DoKill(bool complete)
        {
            if (!isActive) return;
            if (complete) DoComplete();
            if (!isActive) return;
            isActive = false;
            isPlaying = false;
            DOTween.active.Remove(this);
            if (onKill != null) onKill();
            Sequence s = this as Sequence;
            if (s != null) foreach (Sequence.Part p in s.parts) p.tween.DoKill(false);
        }

        internal void DoComplete()
        {
            if (!isActive || isComplete) return;
            if (loops < 0) loops = 1;
            elapsedDelay = delay;
            Goto(FullDuration);
        }
    }

    public abstract class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
        internal struct Part { public Tween tween; public float start; }
        internal readonly List<Part> parts = new List<Part>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Insert(float at, Tween t)
        {
            t.sequence = this;
            DOTween.active.Remove(t);
            if (t.loops < 0) t.loops = 1;
            at += t.delay;
            t.delay = t.elapsedDelay = 0f;
            parts.Add(new Part { tween = t, start = at });
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }

        public Sequence Append(Tween t) { return Insert(duration, t); }

        internal override void Startup() { }

        internal override void Apply(float loopTime)
        {
            float time = EasedPart(loopTime) * duration;
            foreach (Part p in parts.ToArray())
            {
                if (time >= p.start && !p.tween.isComplete && p.tween.isActive) p.tween.Goto(time - p.start);
            }
        }
    }
}
