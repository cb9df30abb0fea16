// Stand-in for the Unity engine's core (UnityEngine): Input with no touch and no mouse press unless a test puts touches in
// (SetTouches, stand-in only) or the start presses the mouse (Press, stand-in only).
using System;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
        public float radius { get; set; }
    }

    public static class Input
    {
        static Touch[] s_touches = new Touch[0];

        // Stand-in only: the touches the next reads answer (none by default)
        public static void SetTouches(params Touch[] touches) { s_touches = touches ?? new Touch[0]; }

        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
        static Vector3 s_mouse;
        static int s_pressFrame = -1;

        // Stand-in only: the left button goes down at that screen point on the next frame and up on the one after
        public static void Press(Vector3 screenPosition) { s_mouse = screenPosition; s_pressFrame = Time.frameCount + 1; }

        public static Vector3 mousePosition { get { return s_mouse; } }
        public static bool GetMouseButton(int button) { return button == 0 && Time.frameCount == s_pressFrame; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Time.frameCount == s_pressFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Time.frameCount == s_pressFrame + 1; }
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKey(string name) { return false; }
        public static bool GetKeyDown(string name) { return false; }
        public static float GetAxis(string name) { return 0; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
