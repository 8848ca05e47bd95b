// EngineHost: a stand-in-only class (Unity has no such type) through which the host and the tests do the engine's part.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string PersistentDataPath { get; set; } = "";
        public static string DataPath { get; set; } = "";
        public static string ResourcesPath { get; set; } = "";
        public static string ProductName { get; set; } = "Jalnolin";
        public static int ScreenWidth { get; set; } = 1920;
        public static int ScreenHeight { get; set; } = 1080;
        public static float FrameTime { get; set; } = 1f / 60f;
        public static bool EchoLog { get; set; } = true;

        public static bool QuitRequested { get; internal set; }

        public static int FrameCount { get { return Time.s_FrameCount; } }

        public static void RegisterScene(string name, Action builder)
        {
            Engine.s_Builders[name] = builder;
        }

        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            return Engine.BuildPrefab(name, build);
        }

        public static void Frame()
        {
            Engine.Frame();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
                Engine.Frame();
        }

        public static void RunFor(float seconds)
        {
            RunFrames((int)Math.Ceiling(seconds / FrameTime - 0.001f));
        }

        public static bool RunUntil(Func<bool> done, float realSeconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            for (int frames = 1; watch.Elapsed.TotalSeconds < realSeconds; frames++)
            {
                Engine.Frame();
                if (done())
                    return true;
                // Game time keeps to the wall clock, as in Unity: a web request lets as much game
                // time pass as it takes.
                Thread.Sleep(Math.Max(1, (int)(frames * FrameTime * 1000 - watch.Elapsed.TotalMilliseconds)));
            }
            return false;
        }

        public static void Reset()
        {
            Engine.Reset();
            QuitRequested = false;
        }

        public static Vector3 MousePosition
        {
            get { return Input.s_MousePosition; }
            set { Input.s_MousePosition = value; }
        }

        public static Vector2 MouseScrollDelta
        {
            get { return Input.s_MouseScrollDelta; }
            set { Input.s_MouseScrollDelta = value; }
        }

        public static void KeyDown(KeyCode key)
        {
            Input.s_Held.Add(key);
            Input.s_Down.Add(key);
            if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2)
                MouseDown(key - KeyCode.Mouse0);
        }

        public static void KeyUp(KeyCode key)
        {
            Input.s_Held.Remove(key);
            Input.s_Up.Add(key);
            if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2)
                MouseUp(key - KeyCode.Mouse0);
        }

        public static void MouseDown(int button)
        {
            Input.s_MouseHeld[button] = true;
            Input.s_MouseDown[button] = true;
        }

        public static void MouseUp(int button)
        {
            Input.s_MouseHeld[button] = false;
            Input.s_MouseUp[button] = true;
        }

        public static void SetAxis(string name, float value)
        {
            Input.s_Axes[name] = value;
        }

        public static List<GameObject> Roots()
        {
            return Engine.Roots();
        }

        // Whether Unity serializes the field (what the inspector shows).
        public static bool IsSerialized(System.Reflection.FieldInfo field)
        {
            return Engine.IsSerialized(field);
        }

        public static GameObject Find(string path)
        {
            string[] names = path.Trim('/').Split('/');
            List<GameObject> matches = new List<GameObject>();
            Match(Engine.Roots(), names, 0, matches);
            foreach (GameObject go in matches)
                if (go.activeInHierarchy)
                    return go;
            return matches.Count > 0 ? matches[0] : null;
        }

        static void Match(List<GameObject> siblings, string[] names, int index, List<GameObject> matches)
        {
            string name = names[index];
            int k = 0;
            int open = name.LastIndexOf('[');
            if (open > 0 && name.EndsWith("]") && !siblings.Exists(go => go.name == name)
                && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out k) && k > 0)
                name = name.Substring(0, open);
            else
                k = 0;
            int seen = 0;
            foreach (GameObject go in siblings)
            {
                if (go.name != name || (k > 0 && ++seen != k))
                    continue;
                if (index == names.Length - 1)
                    matches.Add(go);
                else
                    Match(go.transform.m_Children.ConvertAll(child => child.m_GameObject), names, index + 1, matches);
            }
        }

        public static List<string> Log
        {
            get
            {
                lock (Engine.s_Log)
                    return new List<string>(Engine.s_Log);
            }
        }

        public static List<string> OpenedUrls { get { return new List<string>(Engine.s_OpenedUrls); } }
    }
}
