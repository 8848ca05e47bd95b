using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Jalnolin.Host
{
    /// <summary>
    /// Does Unity's part: the engine settings, the scene builders, the boot scene, the frame loop,
    /// and the person's input lines (click, type, select, key, hold, release, drag, scroll, point, button, pose, axis, wait,
    /// menu, set, tree, show, quit).
    /// </summary>
    public class Host
    {
        public readonly HostSettings Settings;

        public Host(HostSettings settings)
        {
            Settings = settings;
        }

        public void Start()
        {
            EngineHost.Reset();
            EngineHost.PersistentDataPath = Directory.CreateDirectory(Path.Combine(Settings.DataDir, "persistent")).FullName;
            EngineHost.DataPath = Directory.CreateDirectory(Path.Combine(Settings.DataDir, "data")).FullName;
            // The project's Assets folder holds the analytics tool's output folder.
            Directory.CreateDirectory(Path.Combine(EngineHost.DataPath, "CSV Analytics"));
            EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            WebglPage.Open(Settings.DataDir);
            Scenes.Register(Settings);
            SceneManager.LoadScene(Scenes.Boot, LoadSceneMode.Single);
            EngineHost.Frame();
            if (Settings.BookFile != null)
            {
                // The standalone player's entry comes in beside the first scene StateManager loads.
                EngineHost.RunUntil(() => EngineHost.Find("Login") != null, 10f);
                SceneManager.LoadScene(Scenes.PlayerStandalone, LoadSceneMode.Additive);
            }
            if (Settings.Scene != null)
            {
                // Opened once boot has handed over to login, in its place.
                EngineHost.RunUntil(() => EngineHost.Find("Login") != null, 10f);
                SceneManager.LoadScene(Settings.Scene, LoadSceneMode.Single);
                EngineHost.Frame();
            }
        }

        /// <summary>
        /// Runs frames at game pace and takes one input line at a time; "wait" holds the next line
        /// back for that much game time. Ends on "quit", Application.Quit or the end of the input.
        /// </summary>
        public void RunConsole(TextReader input, TextWriter output)
        {
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            float resumeAt = 0f;
            while (!EngineHost.QuitRequested)
            {
                EngineHost.Frame();
                Thread.Sleep((int)(EngineHost.FrameTime * 1000));
                if (Time.time < resumeAt)
                    continue;
                string next;
                if (lines.TryTake(out next))
                {
                    float wait;
                    if (!Execute(next, output, out wait))
                        break;
                    resumeAt = Time.time + wait;
                }
                else if (lines.IsCompleted)
                    break;
            }
        }

        /// <summary>
        /// Applies one input line. Returns false on "quit"; wait is the game time to let pass
        /// before the next line.
        /// </summary>
        public bool Execute(string line, TextWriter output, out float wait)
        {
            wait = 0f;
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            string rest = words.Length > 1 ? words[1] : "";
            try
            {
                switch (words[0])
                {
                    case "click":
                    {
                        // A UI element gets the pointer's events; an object of the 3D scene the mouse
                        // button, at the point where it shows.
                        GameObject target = Target(rest);
                        Report(output, line, Mouse.InWorld(target) ? Mouse.Click(target) : EventSystem.Click(target));
                        break;
                    }
                    case "type":
                    {
                        // PATH TEXT; PATH alone empties the field.
                        string[] parts = rest.Split(new[] { ' ' }, 2);
                        Report(output, line, EventSystem.Type(Target(parts[0]), parts.Length > 1 ? parts[1] : ""));
                        break;
                    }
                    case "key":
                    {
                        var key = Key(rest);
                        EngineHost.KeyDown(key);
                        EngineHost.Frame();
                        EngineHost.KeyUp(key);
                        break;
                    }
                    case "drag":
                    {
                        // PATH DX DY [DROP-PATH]. Names may hold spaces: PATH is the first words that name an
                        // object and are followed by two numbers; DROP-PATH, the place the drag drops on, is
                        // found once the drag has begun.
                        string[] parts = rest.Trim().Split(' ');
                        float number;
                        int i = 1;
                        while (i + 2 < parts.Length && !(float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                            && float.TryParse(parts[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                            && EngineHost.Find(string.Join(" ", parts, 0, i)) != null))
                            i++;
                        var delta = new Vector2(Number(parts[i]), Number(parts[i + 1]));
                        string drop = string.Join(" ", parts, i + 2, parts.Length - i - 2);
                        GameObject target = Target(string.Join(" ", parts, 0, i));
                        Report(output, line, drop.Length > 0 ? EventSystem.Drag(target, delta, () => Target(drop)) : EventSystem.Drag(target, delta));
                        break;
                    }
                    case "select":
                    {
                        // PATH START END: the characters START to END of an input field.
                        string[] parts = rest.Trim().Split(' ');
                        int n = parts.Length;
                        Report(output, line, EventSystem.SelectText(Target(string.Join(" ", parts, 0, n - 2)),
                            int.Parse(parts[n - 2], CultureInfo.InvariantCulture), int.Parse(parts[n - 1], CultureInfo.InvariantCulture)));
                        break;
                    }
                    case "scroll":
                    {
                        // An optional PATH: the pointer is over it while the wheel turns.
                        string[] parts = rest.Trim().Split(' ');
                        if (parts.Length > 1)
                            EventSystem.Hover(Target(parts[1]));
                        EngineHost.MouseScrollDelta = new Vector2(0f, Number(parts[0]));
                        break;
                    }
                    case "point":
                    {
                        // X Y: the mouse moves to that screen point.
                        string[] parts = rest.Trim().Split(' ');
                        EngineHost.MousePosition = new Vector3(Number(parts[0]), Number(parts[1]), 0f);
                        break;
                    }
                    case "hold":
                        EngineHost.KeyDown(Key(rest));
                        break;
                    case "release":
                        EngineHost.KeyUp(Key(rest));
                        break;
                    case "button":
                    {
                        // NAME down|up: a button of the Touch controllers (OVRInput.RawButton).
                        string[] parts = rest.Trim().Split(' ');
                        if (parts.Length != 2 || (parts[1] != "down" && parts[1] != "up"))
                            throw new ArgumentException("button NAME down|up");
                        OVRInput.SetButton((OVRInput.RawButton)Enum.Parse(typeof(OVRInput.RawButton), parts[0], true), parts[1] == "down");
                        break;
                    }
                    case "pose":
                    {
                        // LTouch|RTouch X Y Z [PITCH YAW ROLL]: a Touch controller's place in the camera
                        // rig, and its turn in degrees.
                        string[] parts = rest.Trim().Split(' ');
                        var position = new Vector3(Number(parts[1]), Number(parts[2]), Number(parts[3]));
                        OVRInput.SetPose((OVRInput.Controller)Enum.Parse(typeof(OVRInput.Controller), parts[0], true), position,
                            parts.Length > 4 ? Quaternion.Euler(Number(parts[4]), Number(parts[5]), Number(parts[6])) : Quaternion.Euler(0f, 0f, 0f));
                        break;
                    }
                    case "axis":
                    {
                        // NAME VALUE: an input axis for the next frame (a stick pushed, a mouse moved);
                        // NAME may hold a space, as "Mouse X".
                        int last = rest.Trim().LastIndexOf(' ');
                        EngineHost.SetAxis(rest.Trim().Substring(0, last), Number(rest.Trim().Substring(last + 1)));
                        break;
                    }
                    case "wait":
                        wait = Number(rest);
                        break;
                    case "menu":
                    {
                        string[] parts = rest.Split(new[] { ' ' }, 2);
                        Menu(Target(parts[0]), parts.Length > 1 ? parts[1].Trim() : "");
                        break;
                    }
                    case "set":
                    {
                        // PATH FIELD VALUE. Names may hold spaces: PATH is the first words that name an
                        // object with a component whose serialized field the next word names; VALUE is
                        // the rest (empty: an empty text).
                        string[] parts = rest.Trim().Split(' ');
                        for (int i = 1; ; i++)
                        {
                            if (i >= parts.Length)
                                throw new ArgumentException("no object with a field at " + rest.Trim());
                            GameObject target = EngineHost.Find(string.Join(" ", parts, 0, i));
                            if (target != null && Set(target, parts[i], string.Join(" ", parts, i + 1, parts.Length - i - 1)))
                                break;
                        }
                        break;
                    }
                    case "tree":
                        output.Write(Tree(rest.Trim()));
                        break;
                    case "show":
                        output.Write(Show(Target(rest), 0, new StringBuilder()));
                        break;
                    case "quit":
                        return false;
                    default:
                        output.WriteLine("unknown input: " + line);
                        break;
                }
            }
            catch (Exception e)
            {
                output.WriteLine(line + ": " + e.Message);
            }
            return true;
        }

        private static KeyCode Key(string text)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), text.Trim(), true);
        }

        private static float Number(string text)
        {
            return float.Parse(text.Trim(), CultureInfo.InvariantCulture);
        }

        private static GameObject Target(string path)
        {
            GameObject target = EngineHost.Find(path.Trim());
            if (target == null)
                throw new ArgumentException("no object at " + path.Trim());
            return target;
        }

        /// <summary>
        /// Runs the [ContextMenu] method titled item on a component of the object, as the
        /// inspector's context menu does.
        /// </summary>
        private static void Menu(GameObject target, string item)
        {
            foreach (Component component in target.transform.GetComponentsInChildren<Component>(true).Where(x => x.gameObject == target))
            {
                for (Type type = component.GetType(); type != null; type = type.BaseType)
                {
                    foreach (var method in type.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        if (method.GetCustomAttributes(typeof(ContextMenu), true).Cast<ContextMenu>().Any(x => x.menuItem == item))
                        {
                            try
                            {
                                method.Invoke(component, null);
                            }
                            catch (System.Reflection.TargetInvocationException e)
                            {
                                throw e.InnerException;
                            }
                            return;
                        }
                    }
                }
            }
            throw new ArgumentException("no menu item " + item + " on " + target.name);
        }

        /// <summary>
        /// Sets the serialized field (public or [SerializeField]) of that name on a component of the
        /// object, as the inspector does, from the typed value: text, number, true/false or an enum
        /// member. False when no component has such a field.
        /// </summary>
        private static bool Set(GameObject target, string field, string value)
        {
            foreach (Component component in target.transform.GetComponentsInChildren<Component>(true).Where(x => x.gameObject == target))
            {
                var info = Build.Find(component, field);
                if (info == null || !EngineHost.IsSerialized(info))
                    continue;
                Type kind = info.FieldType;
                info.SetValue(component, kind == typeof(string) ? value
                    : kind.IsEnum ? Enum.Parse(kind, value.Trim(), true)
                    : Convert.ChangeType(value.Trim(), kind, CultureInfo.InvariantCulture));
                return true;
            }
            return false;
        }

        private static void Report(TextWriter output, string line, bool taken)
        {
            if (!taken)
                output.WriteLine(line + ": not taken (inactive, not shown or not interactable)");
        }

        /// <summary>
        /// The screen as text: whether it fills the display, the active objects, their visible texts
        /// and states; a closed menu or dialog is marked, its contents left out.
        /// </summary>
        public static string Tree(string path = "")
        {
            var text = new StringBuilder();
            if (path.Length == 0)
                text.AppendLine(Screen.fullScreen ? "(screen: full screen)" : "(screen: window)");
            if (path.Length > 0)
            {
                GameObject root = EngineHost.Find(path);
                if (root != null)
                    Print(root, 0, text);
            }
            else
            {
                foreach (GameObject root in EngineHost.Roots())
                    Print(root, 0, text);
            }
            return text.ToString();
        }

        private static void Print(GameObject go, int depth, StringBuilder text)
        {
            if (!go.activeInHierarchy)
                return;
            text.Append(' ', depth * 2).Append(Step(go));
            var menu = go.GetComponent<Jalnolin.Common.Ui.MenuBehaviour>();
            if (menu != null && !menu.IsOpen)
            {
                text.AppendLine(" [closed]");
                return;
            }
            foreach (Component component in new Component[] { go.GetComponent<UnityEngine.UI.Text>(),
                go.GetComponent<TMPro.TMP_Text>(), go.GetComponent<UnityEngine.UI.InputField>(), go.GetComponent<UnityEngine.UI.Toggle>(),
                go.GetComponent<UnityEngine.UI.Dropdown>(), go.GetComponent<UnityEngine.UI.Slider>(), go.GetComponent<UnityEngine.UI.Button>() })
            {
                if (component != null)
                    text.Append(" [").Append(State(component)).Append(']');
            }
            text.AppendLine();
            foreach (Transform child in go.transform)
                Print(child.gameObject, depth + 1, text);
        }

        /// <summary>
        /// The object's step in a path: its name, and "[k]" (from 1) where siblings share the name.
        /// </summary>
        private static string Step(GameObject go)
        {
            var siblings = go.transform.parent != null ? go.transform.parent.Cast<Transform>().Select(x => x.gameObject).ToList() : EngineHost.Roots();
            var named = siblings.Where(x => x.name == go.name).ToList();
            return named.Count > 1 ? go.name + "[" + (named.IndexOf(go) + 1) + "]" : go.name;
        }

        /// <summary>
        /// What a screen and speakers give of the object and its active children, one line each: place,
        /// turn (degrees) and scale in the world, the colour of a UI graphic or a drawn renderer, a sound
        /// and a video playing or not.
        /// </summary>
        private static StringBuilder Show(GameObject go, int depth, StringBuilder text)
        {
            if (!go.activeInHierarchy)
                return text;
            Transform t = go.transform;
            text.Append(' ', depth * 2).Append(Step(go)).Append(" [position ").Append(Vector(t.position))
                .Append("] [rotation ").Append(Vector(Angles(t.rotation.eulerAngles))).Append("] [scale ").Append(Vector(t.localScale)).Append(']');
            var graphic = go.GetComponent<UnityEngine.UI.Graphic>();
            var renderer = go.GetComponent<Renderer>();
            if (graphic != null || (renderer != null && renderer.enabled))
                text.Append(" [colour ").Append(Hex(graphic != null ? graphic.color : renderer.material.color)).Append(']');
            var audio = go.GetComponent<AudioSource>();
            if (audio != null)
                text.Append(audio.isPlaying ? " [sound playing " : " [sound stopped ")
                    .Append(audio.clip != null ? audio.clip.name + " " + audio.clip.length.ToString("F1", CultureInfo.InvariantCulture) + " s" : "no clip").Append(']');
            var video = go.GetComponent<UniversalMediaPlayer>();
            if (video != null)
                text.Append(video.IsPlaying ? " [video playing " : " [video stopped ").Append(video.Path).Append(']');
            text.AppendLine();
            foreach (Transform child in t)
                Show(child.gameObject, depth + 1, text);
            return text;
        }

        private static string Vector(Vector3 v)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", v.x, v.y, v.z);
        }

        // Degrees as printed, 359.97 as 0.0 rather than 360.0.
        private static Vector3 Angles(Vector3 e)
        {
            return new Vector3((float)Math.Round(e.x, 1) % 360f, (float)Math.Round(e.y, 1) % 360f, (float)Math.Round(e.z, 1) % 360f);
        }

        private static string Hex(Color colour)
        {
            Color32 c = colour;
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
        }

        private static string State(Component component)
        {
            if (component is UnityEngine.UI.Text)
                return "text: " + ((UnityEngine.UI.Text)component).text;
            if (component is TMPro.TMP_Text)
                return "text: " + ((TMPro.TMP_Text)component).text;
            if (component is UnityEngine.UI.InputField)
                return "input: " + ((UnityEngine.UI.InputField)component).text;
            if (component is UnityEngine.UI.Toggle)
                return ((UnityEngine.UI.Toggle)component).isOn ? "on" : "off";
            if (component is UnityEngine.UI.Dropdown)
            {
                var dropdown = (UnityEngine.UI.Dropdown)component;
                return "choice: " + (dropdown.options.Count > dropdown.value ? dropdown.options[dropdown.value].text : "");
            }
            if (component is UnityEngine.UI.Slider)
                return "value: " + ((UnityEngine.UI.Slider)component).value.ToString(CultureInfo.InvariantCulture);
            return ((UnityEngine.UI.Button)component).interactable ? "button" : "button, disabled";
        }
    }
}
