// Stand-in for UnityEngine.Input: fed by the host's commands. A tap is a touch that begins in the
// next frame and is gone the frame after; there is no keyboard.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began }

    public enum KeyCode { U = 117, RightShift = 303 }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly Queue<Vector2> s_taps = new Queue<Vector2>();
        static Touch[] s_touches = new Touch[0];
        static Vector3 s_mousePosition;

        static Input()
        {
            EngineLoop.OnReset += () => { s_taps.Clear(); s_touches = new Touch[0]; s_mousePosition = Vector3.zero; };
        }

        /// <summary>Queues a touch at a screen point ((0,0) is bottom-left); it begins in the next frame.</summary>
        public static void Tap(Vector2 screenPoint) { s_taps.Enqueue(screenPoint); }

        public static int touchCount => s_touches.Length;
        public static Touch[] touches => (Touch[])s_touches.Clone();
        public static Vector3 mousePosition => s_mousePosition;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_touches.Length > 0;
        public static bool GetKeyDown(KeyCode key) => false;

        internal static void BeginFrame()
        {
            if (s_taps.Count == 0) return;
            Vector2 p = s_taps.Dequeue();
            s_touches = new[] { new Touch { position = p, phase = TouchPhase.Began } };
            s_mousePosition = p;
        }

        internal static void EndFrame() { s_touches = new Touch[0]; }
    }
}
