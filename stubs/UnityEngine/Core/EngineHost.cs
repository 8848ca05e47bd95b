// EngineHost: a stand-in-only class (Unity has no such type). It is what the host and the tests use to do the
// engine's part: settings, scene builders, prefabs, the frame loop, input, and a look at the objects.
//
// Settings
//   string PersistentDataPath, DataPath    Application.persistentDataPath / dataPath
//   string ResourcesPath                   folder Resources.Load reads (src/Resources copied next to the program)
//   string ProductName                     Application.productName
//   int ScreenWidth, ScreenHeight          Screen.width / height (default 1920 x 1080)
//   float FrameTime                        game seconds per frame (default 1/60): Time.deltaTime
//   bool EchoLog                           Debug.Log* also write to the console (default true)
// Scenes and prefabs
//   void RegisterScene(string name, Action builder)
//       SceneManager.LoadScene(Async)(name) runs builder. Every GameObject created while it runs belongs to the
//       scene; afterwards the serialized references are wired (below), then Awake/OnEnable are sent; Start comes
//       before the first Update. To start, the host calls SceneManager.LoadScene(name, LoadSceneMode.Single) and
//       then Frame(): a load asked for between frames runs at the start of the next frame.
//   GameObject Prefab(string name, Action<GameObject> build)
//       Makes an asset tree: a root named name, filled by build(root). Assets are in no scene, get no messages and
//       are not found by Find/Roots. Object.Instantiate(prefab[, parent]) gives live clones (name + "(Clone)"):
//       fields copied (project components: the fields Unity serializes; engine components: all their state),
//       references inside the tree pointed at the clones, then wiring, Awake/OnEnable at once, Start next frame.
//   Wiring: each null field that Unity would serialize ([SerializeField] or public, not static/readonly/
//       [NonSerialized]) of a project component made by a builder or Instantiate is filled as a scene would have
//       it: a GameObject field gets a new child named after the field; a field of a project component type gets
//       the one component of that type already in the object's own tree (if the tree has none: the one already
//       in the loaded scenes), else a new child named after the field holding a new one (components the wiring
//       made count only on the object's own ancestors); a field of an engine component type (Button, Image,
//       Text, RectTransform, AudioSource, ...) always gets a new child. Children of a RectTransform get one too.
//       Null strings become "", null arrays/lists empty, null [Serializable] classes and UnityEvents new ones.
//       Values set by initializers or by the builder stay. Assets (Sprite, ScriptableObject, ...) stay null.
// Frame loop
//   void Frame()             one frame: Time, due scene loads, Start, Update, Invoke and coroutines (null,
//                            WaitForSeconds, WaitUntil, nested IEnumerator, Coroutine, AsyncOperation), LateUpdate,
//                            WaitForEndOfFrame, Destroy, scene loads, OnApplicationQuit once Quit was asked for
//   void RunFrames(int n)
//   void RunFor(float seconds)                          frames for that much game time
//   bool RunUntil(Func<bool> done, float realSeconds)   frames at the wall clock's pace until done() (checked after
//                                                       each frame), at most realSeconds of wall time (for web
//                                                       requests); false on timeout
//   int FrameCount
//   bool QuitRequested       set by Application.Quit
//   void Reset()             destroys every object (OnDisable/OnDestroy sent), forgets scenes and builders, time,
//                            input, log, opened URLs, quit flag; settings and prefabs stay
// Input for the next frame (down/up flags, scroll and axes last one frame; held keys/buttons until released)
//   void KeyDown(KeyCode key), KeyUp(KeyCode key), MouseDown(int button), MouseUp(int button)
//                            (KeyCode.Mouse0..Mouse2 are the mouse buttons, as in Unity)
//   Vector3 MousePosition; Vector2 MouseScrollDelta; void SetAxis(string name, float value)
// Looking at the objects
//   List<GameObject> Roots()          root objects of the loaded scenes, DontDestroyOnLoad ones last
//   GameObject Find(string path)      "Root/Child/Grandchild" by names from a root; active matches first; or null.
//                                     A step "name[k]" is the k-th (from 1) of the siblings named name.
//   List<string> Log                  last 1000 Debug messages ("text", "Warning: text", "Error: text",
//                                     "Exception: text")
//   List<string> OpenedUrls           addresses given to Application.OpenURL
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
