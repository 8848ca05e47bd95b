// Stands in for Unity's Input, KeyCode, Touch and TouchPhase. The host sets the state for the next frame through
// EngineHost (KeyDown/KeyUp, MouseDown/MouseUp, MousePosition, MouseScrollDelta, SetAxis); the "down"/"up" flags,
// the scroll delta and the axes last one frame. There are no touches on this host.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        internal static readonly bool[] s_MouseHeld = new bool[3];
        internal static readonly bool[] s_MouseDown = new bool[3];
        internal static readonly bool[] s_MouseUp = new bool[3];
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static Vector3 s_MousePosition;
        internal static Vector2 s_MouseScrollDelta;

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static Vector2 mouseScrollDelta { get { return s_MouseScrollDelta; } }

        /// <summary>
        /// Fixed at 0 in this stub, so GetTouch has no valid index, whereas Unity reports the
        /// touches actually on the device.
        /// </summary>
        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index)
        {
            throw new System.ArgumentException("Index out of bounds.");
        }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_MouseHeld[button]; }

        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_MouseDown[button]; }

        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_MouseUp[button]; }

        public static float GetAxis(string axisName)
        {
            float v;
            // An axis name the host hasn't set this frame gives 0 in this stub, whereas Unity
            // throws an ArgumentException for an axis that isn't set up in its Input Manager.
            return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        /// <summary>
        /// Gives the same value as GetAxis in this stub, whereas Unity smooths keyboard and
        /// joystick input in GetAxis and leaves it unsmoothed in GetAxisRaw.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        // Ends a frame: what lasts one frame is cleared.
        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            for (int i = 0; i < 3; i++)
            {
                s_MouseDown[i] = false;
                s_MouseUp[i] = false;
            }
            s_Axes.Clear();
            s_MouseScrollDelta = Vector2.zero;
        }

        internal static void Clear()
        {
            EndFrame();
            s_Held.Clear();
            for (int i = 0; i < 3; i++)
                s_MouseHeld[i] = false;
            s_MousePosition = Vector3.zero;
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Unity's TouchPhase also has Stationary (2) and Canceled (4), which have no member in this
    /// stub.
    /// </summary>
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3
    }

    public enum KeyCode
    {
        None = 0,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Y = 121,
        Z = 122,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        LeftCommand = 310,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }
}
