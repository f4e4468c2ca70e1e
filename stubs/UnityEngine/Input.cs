// Stand-in for UnityEngine (Input, Touch, TouchPhase, KeyCode): the host feeds keys, mouse buttons, the pointer position,
// axes and touches through the static Set*/EndTouch methods below (a user gives the last three with `call`); each frame's
// PreUpdate turns what was fed since the last frame into that frame's Down/Up events and touch phases.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, Space = 32, R = 114, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private sealed class Finger { public int id; public Vector2 pos, last; public bool began, ended, canceled, reported; }

        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        private static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly List<Finger> fingers = new List<Finger>();
        private static Touch[] frameTouches = new Touch[0];

        static Input()
        {
            EngineLoop.PreUpdate += NextFrame;
            EngineLoop.Resetting += () =>
            {
                held.Clear(); pressed.Clear(); released.Clear(); down.Clear(); up.Clear(); axes.Clear(); fingers.Clear();
                frameTouches = new Touch[0]; mousePosition = Vector3.zero;
            };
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
        /// <summary>The pointer's screen position, in pixels.</summary>
        public static void SetMousePosition(Vector3 position) => mousePosition = position;
        /// <summary>Value of a virtual axis ("Horizontal", "Vertical"), returned by GetAxis and GetAxisRaw until changed.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        /// <summary>Puts a finger down at a screen position (Began next frame) or moves it (Moved).</summary>
        public static void SetTouch(int fingerId, Vector2 position)
        {
            Finger finger = fingers.Find(x => x.id == fingerId && !x.ended);
            if (finger == null)
            {
                finger = new Finger { id = fingerId, pos = position, last = position, began = true };
                fingers.Add(finger);
            }
            finger.pos = position;
        }
        /// <summary>Lifts a finger (Ended, or Canceled) in the next frame, after its Began if that is still to come.</summary>
        public static void EndTouch(int fingerId, bool canceled = false)
        {
            Finger finger = fingers.Find(x => x.id == fingerId && !x.ended);
            if (finger != null) { finger.ended = true; finger.canceled = canceled; }
        }

        private static void NextFrame()
        {
            down = new HashSet<KeyCode>(pressed);
            up = new HashSet<KeyCode>(released);
            pressed.Clear();
            released.Clear();
            fingers.RemoveAll(f => f.reported);
            var list = new List<Touch>();
            foreach (var f in fingers)
            {
                var phase = f.began ? TouchPhase.Began : f.ended ? (f.canceled ? TouchPhase.Canceled : TouchPhase.Ended) : f.pos != f.last ? TouchPhase.Moved : TouchPhase.Stationary;
                list.Add(new Touch { fingerId = f.id, position = f.pos, deltaPosition = f.began ? Vector2.zero : f.pos - f.last, phase = phase });
                if (!f.began && f.ended)
                {
                    f.reported = true;
                }
                f.began = false;
                f.last = f.pos;
            }
            frameTouches = list.ToArray();
        }

        // ---- game side ----
        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button) || down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }
        public static float GetAxisRaw(string axisName) => Math.Sign(GetAxis(axisName));
        public static int touchCount => frameTouches.Length;
        public static Touch[] touches => (Touch[])frameTouches.Clone();
        public static Touch GetTouch(int index) => frameTouches[index];
    }
}
