// Stand-in for the Unity engine's immediate-mode GUI, textures and resources: draws are recorded
// for the driver to print, and resources are read from the Resources folder beside the build.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class GUISkin : Object
    {
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        public int fontSize;

        public Vector2 CalcSize(GUIContent content) =>
            new Vector2((content.text ?? "").Length * fontSize * 0.5f, fontSize * 1.2f);
    }

    /// <summary>One thing drawn in a frame: a texture (by name), a label or a button (by text).</summary>
    public class Draw
    {
        public string kind, text;
        public Rect rect;
        public override string ToString() => kind == "texture" ? $"texture {text} {rect}" : $"{kind} \"{text}\" {rect}";
    }

    public static class GUI
    {
        static readonly Stack<(Rect clip, Vector2 offset)> scrollViews = new Stack<(Rect, Vector2)>();

        public static GUISkin skin;
        public static Color color = Color.white;
        public static int depth;

        public static void DrawTexture(Rect position, Texture image)
        {
            if (image == null)
            {
                Debug.Log("null texture passed to GUI.DrawTexture");
                return;
            }
            Record("texture", image.name, position);
        }

        public static void Label(Rect position, string text, GUIStyle style) => Record("label", text, position);

        /// <summary>True in the frame in which a touch that began inside the button ends inside it.</summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            var shown = Record("button", text, position);
            if (shown == null || Input.touchCount == 0 || Input.GetTouch(0).phase != TouchPhase.Ended)
                return false;
            return shown.Value.Contains(Input.GuiPoint(Input.GetTouch(0).position)) && shown.Value.Contains(Input.GuiPoint(Input.began));
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) =>
            BeginScrollView(position, scrollPosition, viewRect, false, false);

        /// <summary>The scroll position is kept within the content; what follows is drawn shifted by it.</summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            scrollPosition.x = Math.Clamp(scrollPosition.x, 0, Math.Max(0, viewRect.width - position.width));
            scrollPosition.y = Math.Clamp(scrollPosition.y, 0, Math.Max(0, viewRect.height - position.height));
            scrollViews.Push((position, new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y)));
            return scrollPosition;
        }

        public static void EndScrollView() => scrollViews.Pop();

        /// <summary>Records a draw on screen; one that a scroll view clips away is not recorded.</summary>
        static Rect? Record(string kind, string text, Rect rect)
        {
            if (scrollViews.Count > 0)
            {
                var (clip, offset) = scrollViews.Peek();
                rect.x += offset.x;
                rect.y += offset.y;
                if (rect.yMax <= clip.y || rect.y >= clip.yMax)
                    return null;
            }
            Driver.draws.Add(new Draw { kind = kind, text = Regex.Replace(text ?? "", "<[^>]*>", ""), rect = rect });
            return rect;
        }

        internal static void BeginFrame()
        {
            scrollViews.Clear();
            color = Color.white;
        }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public void SetPixel(int x, int y, Color color) { }

        public void Apply() { }

        /// <summary>Takes the size from a PNG's header; other data gives Unity's 8x8 error texture.</summary>
        internal void LoadPng(byte[] data, string name)
        {
            bool png = data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            width = png ? BigEndian(data, 16) : 8;
            height = png ? BigEndian(data, 20) : 8;
            this.name = name;
        }

        static int BigEndian(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static Dictionary<string, string> files;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>A PNG as a Texture2D or a .txt as a TextAsset, the path matched without regard to case; missing gives null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            files ??= Index(Path.Combine(AppContext.BaseDirectory, "Resources"));
            if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) && files.TryGetValue(path.ToLowerInvariant() + ".png", out var png))
            {
                var texture = new Texture2D(0, 0);
                texture.LoadPng(File.ReadAllBytes(png), path);
                return texture;
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && files.TryGetValue(path.ToLowerInvariant() + ".txt", out var txt))
                return new TextAsset { name = path, text = File.ReadAllText(txt) };
            return null;
        }

        static Dictionary<string, string> Index(string root) =>
            !Directory.Exists(root) ? new Dictionary<string, string>() :
            Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories)
                .ToDictionary(f => Path.GetRelativePath(root, f).Replace('\\', '/').ToLowerInvariant());
    }
}
