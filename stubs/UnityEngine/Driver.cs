// Not Unity API: the small driver through which the host program (player/) and the tests play the
// engine's part. It holds the scene table and the loaded scene, runs frames of 1/30 s of game time
// with the given input, and keeps the last frame's draws and everything printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Driver
    {
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static string pendingLevel;
        internal static List<Draw> draws = new List<Draw>();

        /// <summary>Builds each scene by name, as Unity loads a scene file.</summary>
        public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<string> printed = new List<string>();
        public static string LoadedLevel { get; private set; }
        public static IReadOnlyList<Draw> Draws => draws;

        /// <summary>Everything printed since the last reset.</summary>
        public static IReadOnlyList<string> Printed => printed;

        public static void Print(string line)
        {
            Console.WriteLine(line);
            printed.Add(line);
        }

        /// <summary>Sets the screen size; only before the game's classes load.</summary>
        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        /// <summary>Starts afresh for a test: no scene, time 0, prefs read again from their file, nothing printed.</summary>
        public static void Reset(int seed)
        {
            Objects.Clear();
            routines.Clear();
            draws.Clear();
            printed.Clear();
            AndroidPhone.StartedIntents.Clear();
            pendingLevel = LoadedLevel = null;
            Time.frame = 0;
            PlayerPrefs.values = null;
            TouchScreenKeyboard.current = null;
            Random.source = new System.Random(seed);
        }

        /// <summary>Drops the old scene's objects and coroutines and builds the named one.</summary>
        public static void Load(string name)
        {
            Objects.Clear();
            routines.Clear();
            Scenes[name]();
            LoadedLevel = name;
            Print("scene " + name);
        }

        internal static void RequestLevel(string name)
        {
            if (Scenes.ContainsKey(name))
                pendingLevel = name;
            else
                Print($"Level '{name}' couldn't be loaded because it has not been added to the build settings.");
        }

        /// <summary>Runs one frame: Start where due, Update, coroutines, OnGUI, end-of-frame coroutines, then a requested level load.</summary>
        public static void Frame(Touch? touch = null, bool escape = false)
        {
            Time.frame++;
            Input.touch = touch;
            Input.escape = escape;
            if (touch?.phase == TouchPhase.Began)
                Input.began = touch.Value.position;
            var behaviours = Objects.SelectMany(o => o.Behaviours).ToList();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in behaviours)
                Send(b, "Update");
            Resume(false);
            draws = new List<Draw>();
            GUI.BeginFrame();
            foreach (var b in behaviours)
                Send(b, "OnGUI");
            Resume(true);
            Input.touch = null;
            Input.escape = false;
            if (pendingLevel != null)
            {
                var level = pendingLevel;
                pendingLevel = null;
                Load(level);
            }
        }

        /// <summary>Sets the open on-screen keyboard's text and closes it.</summary>
        public static void Type(string text)
        {
            if (TouchScreenKeyboard.current == null)
                return;
            TouchScreenKeyboard.current.text = text;
            TouchScreenKeyboard.current.active = false;
        }

        static void Send(MonoBehaviour b, string message)
        {
            var method = b.GetType().GetMethod(message, AnyInstance, System.Type.EmptyTypes);
            if (method == null)
                return;
            try
            {
                method.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Print(e.InnerException.ToString());
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, string name, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, methodName = name, routine = routine };
            routines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour owner, string name)
        {
            foreach (var c in routines.Where(c => c.owner == owner && c.methodName == name))
                c.stopped = true;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var c in routines.ToList())
            {
                if (c.stopped || (c.waitingFor is WaitForEndOfFrame) != endOfFrame)
                    continue;
                bool due = c.waitingFor is WaitForSeconds ? Time.time >= c.resumeAt
                    : c.waitingFor is WWW www ? www.isDone && c.yieldedInFrame < Time.frame
                    : endOfFrame || c.yieldedInFrame < Time.frame;
                if (due)
                    Step(c);
            }
            routines.RemoveAll(c => c.stopped);
        }

        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Print(e.ToString());
                more = false;
            }
            if (!more)
            {
                c.stopped = true;
                return;
            }
            c.waitingFor = c.routine.Current;
            c.yieldedInFrame = Time.frame;
            if (c.waitingFor is WaitForSeconds wait)
                c.resumeAt = Time.time + wait.seconds;
        }
    }
}
