// Stand-in for the Unity engine's Input, Time and Screen (not the engine): values the host sets each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        A = 97,
        S = 115
    }

    public enum TouchPhase
    {
        Began = 0,
        Ended = 3
    }

    public struct Touch
    {
        public Vector2 position { get; }
        public TouchPhase phase { get; }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> kPending = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> kDown = new HashSet<KeyCode>();
        internal static int kMouse = -1;
        internal static int kMouseNow = -1;
        internal static bool kMouseHeld;

        public static Vector3 mousePosition { get; internal set; }

        public static Touch[] touches
        {
            // This is always empty here, so GetTouch throws for any index, while Unity returns the
            // touches now on the screen.
            get { return new Touch[0]; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return kDown.Contains(key);
        }

        // The host's mouse is the left button (0), the only one src/ asks for.
        public static bool GetMouseButtonDown(int button)
        {
            return kMouseNow == 0;
        }

        /// <summary>
        /// This and the two other button methods ignore the button argument, while Unity answers
        /// only for the button asked for.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return kMouseHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return kMouseNow == 2;
        }

        // Frame start: the host's pending key and button changes take effect for this frame.
        internal static void BeginFrame()
        {
            kDown = kPending;
            kPending = new HashSet<KeyCode>();
            kMouseNow = kMouse;
            kMouse = -1;
            if (kMouseNow >= 0)
            {
                kMouseHeld = kMouseNow != 2;
            }
        }

        internal static void EndFrame()
        {
            kDown = new HashSet<KeyCode>();
            kMouseNow = -1;
        }

        internal static void Clear()
        {
            kPending.Clear();
            kDown.Clear();
            kMouse = kMouseNow = -1;
            kMouseHeld = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        public static float dpi
        {
            get { return 96f; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The size changes at once here, while Unity applies a resolution switch when the
            // current frame ends.
            Screen.width = width;
            Screen.height = height;
        }
    }
}
