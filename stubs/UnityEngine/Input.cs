// Stand-in for the Unity engine's touch input, keys and on-screen keyboard; the driver sets them.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        /// <summary>In pixels from the bottom-left corner.</summary>
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Touch? touch;
        internal static bool escape;
        /// <summary>Where the current touch began.</summary>
        internal static Vector2 began;

        public static int touchCount => touch.HasValue ? 1 : 0;

        /// <summary>
        /// This stub gives the one touch for any index, where Unity throws for an index at or past
        /// touchCount; with no touch, reading Value throws.
        /// </summary>
        public static Touch GetTouch(int index) => touch.Value;

        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && escape;

        internal static Vector2 GuiPoint(Vector2 p) => new Vector2(p.x, Screen.height - p.y);
    }

    public class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard current;

        public string text;
        public bool active;

        public static bool visible => current != null && current.active;

        public static Rect area => visible ? new Rect(0, Screen.height / 2f, Screen.width, Screen.height / 2f) : new Rect();

        public static TouchScreenKeyboard Open(string text)
        {
            current = new TouchScreenKeyboard { text = text, active = true };
            Driver.Print("keyboard open: " + text);
            return current;
        }
    }
}
