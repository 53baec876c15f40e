// Stand-in for Unity's input and camera: touches, mouse buttons and keys set by the host for each frame,
// and a camera that maps screen to world one to one.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static Touch[] touches { get; set; } = new Touch[0];
        public static bool[] mouseButtons = new bool[3];
        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button) => mouseButtons[button];
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        /// <summary>The key goes down during the next frame.</summary>
        public static void PressKey(KeyCode key) => down.Add(key);
        /// <summary>The key comes up during the next frame.</summary>
        public static void ReleaseKey(KeyCode key) => up.Add(key);

        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Clear() { EndFrame(); touches = new Touch[0]; mouseButtons = new bool[3]; }
    }

    public class Camera : Behaviour
    {
        internal static Camera current;
        public Camera() { current ??= this; }

        public static Camera main => current;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }
}
