// Stand-in for Unity's Input, KeyCode and Touch (engine stand-in, written for this project; not
// Unity's code). The host sets the state before a frame; the down and up edges last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, RightShift = 303, LeftShift, RightControl, LeftControl,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static float scroll;
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Every other axis name gives 0 here; Unity throws for an axis missing from the input
        /// settings.
        /// </summary>
        public static float GetAxis(string axis) { return axis == "Mouse ScrollWheel" ? scroll : 0f; }

        // What the host sets before a frame.
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && !held[button]) down[button] = true;
            if (!pressed && held[button]) up[button] = true;
            held[button] = pressed;
        }
        public static void SetScroll(float delta) { scroll = delta; }
        /// <summary>Presses a key for one frame: down and held in this frame, up in the next.</summary>
        public static void PressKey(KeyCode key) { keys.Add(key); keysDown.Add(key); }
        public static void SetTouches(params Touch[] list) { touchList = list ?? new Touch[0]; }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) down[i] = up[i] = false;
            foreach (KeyCode k in keysDown) keys.Remove(k);
            keysDown.Clear();
            scroll = 0;
        }

        internal static void Reset()
        {
            EndFrame();
            keys.Clear();
            for (int i = 0; i < 3; i++) held[i] = false;
            touchList = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
