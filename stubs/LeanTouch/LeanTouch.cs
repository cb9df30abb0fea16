// Stand-in for the Lean Touch input plugin (namespace Lean): each frame turns the engine's touches into fingers and raises the finger and gesture events the game listens to.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public enum SwipeDirection
    {
        None,
        Left,
        Right,
        Up,
        Down
    }

    public class LeanFinger
    {
        internal int Index;
        internal float StartTime;
        internal bool Up;
        internal bool Seen;
        internal Vector2 StartScreenPosition;
        internal Vector2 LastScreenPosition;

        public Vector2 ScreenPosition;

        // The dominant axis of the whole movement since the finger went down
        public SwipeDirection Direction
        {
            get
            {
                Vector2 d = ScreenPosition - StartScreenPosition;
                if (d.x == 0 && d.y == 0)
                {
                    return SwipeDirection.None;
                }
                if (Math.Abs(d.x) >= Math.Abs(d.y))
                {
                    return d.x < 0 ? SwipeDirection.Left : SwipeDirection.Right;
                }
                return d.y < 0 ? SwipeDirection.Down : SwipeDirection.Up;
            }
        }
    }

    public class LeanTouch : MonoBehaviour
    {
        // A swipe is a finger lifted within SwipeTime seconds of going down, having moved SwipeThreshold pixels
        const float SwipeThreshold = 50f;
        const float SwipeTime = 0.5f;

        public static Action<LeanFinger> OnFingerDown;
        public static Action<LeanFinger> OnFingerDrag;
        public static Action<LeanFinger> OnFingerUp;
        public static Action<LeanFinger> OnFingerSwipe;
        public static Action<Vector2> OnSoloDrag;
        public static Action<Vector2> OnMultiDrag;
        public static Action<float> OnPinch;

        // Fingers touching this frame; a finger lifted this frame stays until the next
        public static List<LeanFinger> Fingers = new List<LeanFinger>();

        public static Vector2 GetCenterOfFingers()
        {
            return Center(false);
        }

        // Ratio of the fingers' spread now to their spread last frame: above 1 when they move apart
        public static float PinchScale
        {
            get
            {
                if (Fingers.Count < 2)
                {
                    return 1;
                }
                float now = Spread(false), last = Spread(true);
                return last > 0 ? now / last : 1;
            }
        }

        // Mean turn of the fingers about their center since last frame, clockwise positive
        public static float TwistDegrees
        {
            get
            {
                if (Fingers.Count < 2)
                {
                    return 0;
                }
                Vector2 c = Center(false), lc = Center(true);
                float sum = 0;
                foreach (LeanFinger f in Fingers)
                {
                    float a = Angle(f.ScreenPosition - c), la = Angle(f.LastScreenPosition - lc);
                    float d = (la - a) % 360;
                    sum += d > 180 ? d - 360 : d < -180 ? d + 360 : d;
                }
                return sum / Fingers.Count;
            }
        }

        static float Angle(Vector2 v)
        {
            return (float)(Math.Atan2(v.y, v.x) * 180 / Math.PI);
        }

        static Vector2 Center(bool last)
        {
            Vector2 sum = Vector2.zero;
            foreach (LeanFinger f in Fingers)
            {
                sum += last ? f.LastScreenPosition : f.ScreenPosition;
            }
            return Fingers.Count > 0 ? sum / Fingers.Count : sum;
        }

        static float Spread(bool last)
        {
            Vector2 c = Center(last);
            float sum = 0;
            foreach (LeanFinger f in Fingers)
            {
                sum += Vector2.Distance(last ? f.LastScreenPosition : f.ScreenPosition, c);
            }
            return sum / Fingers.Count;
        }

        void Update()
        {
            Fingers.RemoveAll(f => f.Up);
            foreach (LeanFinger f in Fingers)
            {
                f.LastScreenPosition = f.ScreenPosition;
                f.Seen = false;
            }
            List<LeanFinger> down = new List<LeanFinger>();
            // Only the engine's touches become fingers here. Lean Touch also treats the mouse as a
            // finger when there are no touches, so mouse input raises no events in this stub.
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);
                LeanFinger f = Fingers.Find(x => x.Index == t.fingerId);
                bool ended = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
                if (f == null && ended)
                {
                    continue;
                }
                if (f == null)
                {
                    f = new LeanFinger { Index = t.fingerId, StartTime = Time.time, StartScreenPosition = t.position, LastScreenPosition = t.position };
                    Fingers.Add(f);
                    down.Add(f);
                }
                f.ScreenPosition = t.position;
                f.Seen = true;
                f.Up = ended;
            }

            Vector2 drag = Vector2.zero;
            foreach (LeanFinger f in Fingers.ToArray())
            {
                f.Up |= !f.Seen;
                if (down.Contains(f) && OnFingerDown != null) OnFingerDown(f);
                Vector2 delta = f.ScreenPosition - f.LastScreenPosition;
                drag += delta;
                if (delta != Vector2.zero && OnFingerDrag != null) OnFingerDrag(f);
                if (f.Up)
                {
                    if (OnFingerUp != null) OnFingerUp(f);
                    bool swipe = Time.time - f.StartTime <= SwipeTime && Vector2.Distance(f.ScreenPosition, f.StartScreenPosition) >= SwipeThreshold;
                    if (swipe && OnFingerSwipe != null) OnFingerSwipe(f);
                }
            }

            if (Fingers.Count == 0)
            {
                return;
            }
            drag /= Fingers.Count;
            if (drag != Vector2.zero)
            {
                if (Fingers.Count == 1 && OnSoloDrag != null) OnSoloDrag(drag);
                if (Fingers.Count > 1 && OnMultiDrag != null) OnMultiDrag(drag);
            }
            float pinch = PinchScale;
            if (pinch != 1 && OnPinch != null) OnPinch(pinch);
        }
    }
}
