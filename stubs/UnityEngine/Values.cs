// Stand-in for the Unity engine's value types and static services: only what the game calls.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
        public override string ToString() => $"({x}, {y})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float xMax => x + width;
        public float yMax => y + height;
        public Vector2 center => new Vector2(x + width / 2, y + height / 2);
        public bool Contains(Vector2 p) => p.x >= x && p.x < xMax && p.y >= y && p.y < yMax;
        public override string ToString() => $"({x:0.#}, {y:0.#}, {width:0.#}, {height:0.#})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color cyan => new Color(0, 1, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
    }

    public static class Mathf
    {
        public static int Min(int a, int b) => Math.Min(a, b);
    }

    public static class Random
    {
        internal static System.Random source = new System.Random();

        /// <summary>min inclusive, max exclusive; with min above max a value in (max, min].</summary>
        public static int Range(int min, int max)
        {
            if (min == max)
                return min;
            return min < max ? source.Next(min, max) : source.Next(max + 1, min + 1);
        }
    }

    public static class Time
    {
        public const float FrameTime = 1f / 30;
        internal static int frame;
        /// <summary>
        /// deltaTime is fixed at one thirtieth of a second and time counts frames, unlike Unity,
        /// where both follow measured frame times.
        /// </summary>
        public static float deltaTime => FrameTime;
        public static float time => frame * FrameTime;
        public static float fixedTime => time;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 480 by 800 unless the driver sets it, unlike Unity, which reports
        /// the device's size.
        /// </summary>
        public static int width { get; internal set; } = 480;
        public static int height { get; internal set; } = 800;
    }

    public static class Debug
    {
        public static void Log(object message) => Driver.Print(message?.ToString());
    }

    public static class Application
    {
        public static bool isEditor => false;

        /// <summary>Takes effect after the current frame.</summary>
        public static void LoadLevel(string name) => Driver.RequestLevel(name);

        public static void OpenURL(string url) => Driver.Print("OpenURL " + url);
    }
}
