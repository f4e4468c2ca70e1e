// Stand-in for UnityEngine (Input, Touch, TouchPhase, KeyCode): the host feeds keys and mouse buttons through SetKey and
// SetMouseButton; each frame's PreUpdate turns what was fed since the last frame into that frame's Down/Up events. Nothing
// feeds touches, axes or the pointer position: there are no touches, axes read 0 and the mouse stays at the origin.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, Space = 32, R = 114, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

    public enum TouchPhase { Began = 0, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; }
        public Vector2 position { get; }
        public Vector2 deltaPosition { get; }
        public TouchPhase phase { get; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        private static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        static Input()
        {
            EngineLoop.PreUpdate += NextFrame;
            EngineLoop.Resetting += () => { held.Clear(); pressed.Clear(); released.Clear(); down.Clear(); up.Clear(); };
        }

        // ---- host side ----
        /// <summary>Presses (true) or releases (false) a key; GetKeyDown/GetKeyUp see it during the next frame.</summary>
        public static void SetKey(KeyCode key, bool isDown)
        {
            if (isDown) { held.Add(key); pressed.Add(key); }
            else if (held.Remove(key) || pressed.Contains(key))
            {
                released.Add(key);
            }
        }
        /// <summary>Mouse button 0 (left), 1 (right), 2 (middle).</summary>
        public static void SetMouseButton(int button, bool isDown) => SetKey(KeyCode.Mouse0 + button, isDown);

        private static void NextFrame()
        {
            down = new HashSet<KeyCode>(pressed);
            up = new HashSet<KeyCode>(released);
            pressed.Clear();
            released.Clear();
        }

        // ---- game side ----
        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button) || down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => touches[index];
    }
}
