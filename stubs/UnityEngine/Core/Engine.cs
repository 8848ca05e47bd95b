// Stands in for the Unity engine's own runtime (no Unity type): the loaded scenes and their objects, the messages
// sent to MonoBehaviours, coroutines, Invoke, deferred destruction, scene loading, Instantiate's cloning and the
// wiring of serialized references. EngineHost is its public face for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

        // Scenes
        static readonly List<SceneData> s_Scenes = new List<SceneData>();
        static SceneData s_Active;
        static SceneData s_DontDestroy;
        internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<PendingLoad> s_Loads = new List<PendingLoad>();

        // Creation: while s_Deferred is set (a scene builder or an Instantiate is running), new MonoBehaviours wait
        // in it for the wiring before they get their messages; while s_AssetDepth > 0, new GameObjects are assets.
        static int s_AssetDepth;
        static List<MonoBehaviour> s_Deferred;
        static SceneData s_Building;

        // Frame loop
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static bool s_QuitSent;

        internal static readonly List<string> s_Log = new List<string>();
        internal static readonly List<string> s_OpenedUrls = new List<string>();

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        sealed class PendingLoad
        {
            internal string m_Name;
            internal LoadSceneMode m_Mode;
            internal AsyncOperation m_Operation;
            internal int m_DueFrame;
        }

        sealed class InvokeCall
        {
            internal MonoBehaviour m_Owner;
            internal string m_Method;
            internal double m_Time;
        }

        static Engine()
        {
            s_Active = new SceneData("");
            s_Scenes.Add(s_Active);
        }

        // ---------------------------------------------------------------- objects

        internal static void Register(GameObject go)
        {
            if (s_AssetDepth > 0)
            {
                go.m_IsAsset = true;
                return;
            }
            go.m_Scene = s_Building ?? s_Active;
            go.m_Scene.m_Roots.Add(go);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || go.m_IsAsset)
                return;
            if (s_Deferred != null)
            {
                mb.m_Pending = true;
                s_Deferred.Add(mb);
            }
            else if (go.activeInHierarchy)
                Awaken(mb);
        }

        internal static RectTransform MakeRectTransform(GameObject go)
        {
            RectTransform rt = go.m_Transform as RectTransform;
            if (rt != null)
                return rt;
            Transform old = go.m_Transform;
            rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = rt;
                rt.m_Children.Add(child);
            }
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.SetLocalPosition(old.m_LocalPosition);
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        internal static void Reparent(Transform t, Transform parent)
        {
            GameObject go = t.m_GameObject;
            if (t.m_Parent != null)
                t.m_Parent.m_Children.Remove(t);
            else if (go.m_Scene != null)
                go.m_Scene.m_Roots.Remove(go);
            t.m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(t);
                SetScene(go, parent.m_GameObject.m_Scene, parent.m_GameObject.m_IsAsset);
            }
            else if (go.m_Scene != null)
                go.m_Scene.m_Roots.Add(go);
        }

        static void SetScene(GameObject go, SceneData scene, bool asset)
        {
            go.m_Scene = scene;
            go.m_IsAsset = asset;
            foreach (Transform child in go.m_Transform.m_Children)
                SetScene(child.m_GameObject, scene, asset);
        }

        internal static List<GameObject> Siblings(Transform t)
        {
            SceneData scene = t.m_GameObject.m_Scene;
            return scene != null ? scene.m_Roots : new List<GameObject> { t.m_GameObject };
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
                go = ((Component)target).gameObject;
            if (go == null || go.m_IsAsset || go.m_Destroyed)
                return;
            if (go.m_Transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            if (s_DontDestroy == null)
                s_DontDestroy = new SceneData("DontDestroyOnLoad");
            go.m_Scene.m_Roots.Remove(go);
            s_DontDestroy.m_Roots.Add(go);
            SetScene(go, s_DontDestroy, false);
        }

        // The roots of the loaded scenes (DontDestroyOnLoad last), as Unity's hierarchy lists them.
        internal static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (SceneData scene in s_Scenes)
                roots.AddRange(scene.m_Roots);
            if (s_DontDestroy != null)
                roots.AddRange(s_DontDestroy.m_Roots);
            return roots;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in Roots())
                Collect(root, all);
            return all;
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
                Collect(child.m_GameObject, all);
        }

        // ---------------------------------------------------------------- messages

        static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_Methods.TryGetValue(type, out methods))
                s_Methods[type] = methods = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (methods.TryGetValue(name, out found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
                if (found != null)
                    break;
            }
            methods[name] = found;
            return found;
        }

        static object Send(MonoBehaviour mb, string message)
        {
            MethodInfo method = FindMethod(mb.GetType(), message);
            if (method == null || mb.m_Destroyed)
                return null;
            try
            {
                return method.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static void Awaken(MonoBehaviour mb)
        {
            mb.m_Awoken = true;
            s_Behaviours.Add(mb);
            Send(mb, "Awake");
            if (!mb.m_Destroyed && mb.m_Enabled && !mb.m_EnableSent && mb.m_GameObject.activeInHierarchy)
                Enable(mb);
        }

        static void Enable(MonoBehaviour mb)
        {
            mb.m_EnableSent = true;
            Send(mb, "OnEnable");
            if (!mb.m_Started && !mb.m_StartQueued)
            {
                mb.m_StartQueued = true;
                s_StartQueue.Add(mb);
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            mb.m_EnableSent = false;
            Send(mb, "OnDisable");
        }

        // The object has become active in the hierarchy: Awake (once) and OnEnable down the tree.
        internal static void Activate(GameObject go)
        {
            if (go.m_IsAsset || go.m_Destroyed)
                return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Pending || mb.m_Destroyed || !go.activeInHierarchy)
                    continue;
                if (!mb.m_Awoken)
                    Awaken(mb);
                else if (mb.m_Enabled && !mb.m_EnableSent)
                    Enable(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf && go.activeInHierarchy)
                    Activate(child.m_GameObject);
        }

        // The object is no longer active in the hierarchy: OnDisable down the tree, coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            if (go.m_IsAsset || go.m_Destroyed)
                return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null)
                    continue;
                if (mb.m_EnableSent)
                    Disable(mb);
                StopAllCoroutines(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf)
                    Deactivate(child.m_GameObject);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (go == null || go.m_IsAsset || mb.m_Pending || !mb.m_Awoken || !go.activeInHierarchy)
                return;
            if (mb.m_Enabled && !mb.m_EnableSent)
                Enable(mb);
            else if (!mb.m_Enabled && mb.m_EnableSent)
                Disable(mb);
        }

        // ---------------------------------------------------------------- frame loop

        internal static void Frame()
        {
            Time.s_FrameCount++;
            // Every frame advances by the fixed EngineHost.FrameTime, unlike Unity, where
            // deltaTime is the real time the last frame took.
            Time.s_DeltaTime = EngineHost.FrameTime;
            Time.s_Time += EngineHost.FrameTime;
            int frame = Time.s_FrameCount;

            RunLoads(frame - 1);

            MonoBehaviour[] starting = s_StartQueue.ToArray();
            s_StartQueue.Clear();
            foreach (MonoBehaviour mb in starting)
            {
                mb.m_StartQueued = false;
                if (mb.m_Destroyed || mb.m_Started || !mb.isActiveAndEnabled)
                    continue;
                mb.m_Started = true;
                IEnumerator routine = Send(mb, "Start") as IEnumerator;
                if (routine != null)
                    StartCoroutine(mb, routine);
            }

            // No FixedUpdate is ever sent here, unlike Unity, which calls it on the fixed timestep
            // before Update.
            SendAll("Update");

            foreach (InvokeCall call in s_Invokes.ToArray())
            {
                if (call.m_Time > Time.s_Time + 1e-6)
                    continue;
                s_Invokes.Remove(call);
                if (call.m_Owner.m_Destroyed)
                    continue;
                MethodInfo method = FindMethod(call.m_Owner.GetType(), call.m_Method);
                if (method == null)
                    Debug.LogError("Trying to Invoke method: " + call.m_Owner.GetType().Name + "." + call.m_Method + " couldn't be called.");
                else
                    Send(call.m_Owner, call.m_Method);
            }
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_WaitingOn != null || co.m_EndOfFrame || frame < co.m_ResumeFrame)
                    continue;
                if (co.m_Operation != null ? co.m_Operation.isDone : Time.s_Time + 1e-6 >= co.m_ResumeTime)
                    Step(co);
            }

            SendAll("LateUpdate");

            foreach (Coroutine co in s_Coroutines.ToArray())
                if (!co.m_Done && co.m_EndOfFrame && frame >= co.m_ResumeFrame)
                    Step(co);

            for (int guard = 0; s_DestroyQueue.Count > 0 && guard < 100; guard++)
            {
                Object[] queue = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object obj in queue)
                    DestroyNow(obj);
            }

            RunLoads(frame);

            // After OnApplicationQuit nothing stops here, and further Frame calls run as before,
            // whereas Unity closes the player once quitting.
            if (EngineHost.QuitRequested && !s_QuitSent)
            {
                s_QuitSent = true;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                    if (!mb.m_Destroyed)
                        Send(mb, "OnApplicationQuit");
            }
            Input.EndFrame();
        }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Started && mb.isActiveAndEnabled)
                    Send(mb, message);
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (owner.m_GameObject == null || owner.m_GameObject.m_IsAsset || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        // Runs the coroutine until it waits for something or ends.
        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co, true);
                    return;
                }
                if (co.m_Done)
                    return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co, true);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                co.m_Operation = null;
                co.m_EndOfFrame = false;
                co.m_ResumeTime = 0f;
                co.m_ResumeFrame = Time.s_FrameCount + 1;
                if (yielded is IEnumerator)
                {
                    co.m_Stack.Push((IEnumerator)yielded);
                    continue;
                }
                Coroutine other = yielded as Coroutine;
                if (other != null)
                {
                    if (!other.m_Done)
                    {
                        co.m_WaitingOn = other;
                        other.m_Waiters.Add(co);
                    }
                    return;
                }
                if (yielded is WaitForSeconds)
                    co.m_ResumeTime = Time.s_Time + ((WaitForSeconds)yielded).m_Seconds;
                else if (yielded is WaitForEndOfFrame)
                {
                    co.m_EndOfFrame = true;
                    co.m_ResumeFrame = Time.s_FrameCount;
                }
                else if (yielded is AsyncOperation)
                    co.m_Operation = (AsyncOperation)yielded;
                return;
            }
        }

        // Ends a coroutine; the coroutines waiting for it go on at once when it ran to its end.
        static void Finish(Coroutine co, bool ranToEnd)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
            Coroutine[] waiters = co.m_Waiters.ToArray();
            co.m_Waiters.Clear();
            foreach (Coroutine waiter in waiters)
            {
                waiter.m_WaitingOn = null;
                if (ranToEnd && !waiter.m_Done)
                    Step(waiter);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == owner && !routine.m_Done)
                Finish(routine, false);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (co.m_Owner == owner && !co.m_Done)
                    Finish(co, false);
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            s_Invokes.Add(new InvokeCall { m_Owner = owner, m_Method = methodName, m_Time = Time.s_Time + time });
        }

        // ---------------------------------------------------------------- destruction

        internal static void QueueDestroy(Object obj)
        {
            if (obj == null)
                return;
            if (!s_DestroyQueue.Contains(obj))
                s_DestroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                bool wasActive = go.activeInHierarchy;
                if (wasActive)
                    Deactivate(go);
                SendDestroy(go);
                if (go.m_Destroyed)
                    return;
                Transform t = go.m_Transform;
                if (t.m_Parent != null)
                    t.m_Parent.m_Children.Remove(t);
                else if (go.m_Scene != null)
                    go.m_Scene.m_Roots.Remove(go);
                MarkDestroyed(go);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    if (mb.m_EnableSent)
                        Disable(mb);
                    if (mb.m_Awoken)
                        Send(mb, "OnDestroy");
                }
                if (c.m_GameObject != null)
                    c.m_GameObject.m_Components.Remove(c);
                MarkDestroyed(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_Awoken && !mb.m_Destroyed)
                {
                    if (mb.m_EnableSent)
                        Disable(mb);
                    Send(mb, "OnDestroy");
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                SendDestroy(child.m_GameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.m_Components)
                MarkDestroyed(c);
            foreach (Transform child in go.m_Transform.m_Children)
                MarkDestroyed(child.m_GameObject);
            go.m_Destroyed = true;
        }

        static void MarkDestroyed(Component c)
        {
            c.m_Destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
                return;
            StopAllCoroutines(mb);
            s_Behaviours.Remove(mb);
            s_StartQueue.Remove(mb);
            s_Invokes.RemoveAll(call => call.m_Owner == mb);
        }

        // ---------------------------------------------------------------- scenes

        internal static AsyncOperation QueueLoad(string name, LoadSceneMode mode, int delay)
        {
            if (name == null || !s_Builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            PendingLoad load = new PendingLoad { m_Name = name, m_Mode = mode, m_Operation = new AsyncOperation(), m_DueFrame = Time.s_FrameCount + delay };
            s_Loads.Add(load);
            return load.m_Operation;
        }

        static void RunLoads(int dueFrame)
        {
            foreach (PendingLoad load in s_Loads.ToArray())
            {
                if (load.m_DueFrame > dueFrame)
                    continue;
                s_Loads.Remove(load);
                LoadNow(load.m_Name, load.m_Mode);
                load.m_Operation.isDone = true;
            }
        }

        static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in Roots())
                    if (root.m_Scene != s_DontDestroy)
                        DestroyNow(root);
                s_Scenes.Clear();
            }
            SceneData scene = new SceneData(name);
            s_Scenes.Add(scene);
            if (mode == LoadSceneMode.Single)
                s_Active = scene;
            Build(scene, s_Builders[name]);
        }

        // Runs a builder: the objects it makes join the scene; their messages wait until the wiring is done.
        static void Build(SceneData scene, Action builder)
        {
            List<MonoBehaviour> outerDeferred = s_Deferred;
            SceneData outerBuilding = s_Building;
            List<MonoBehaviour> made = new List<MonoBehaviour>();
            s_Deferred = made;
            s_Building = scene;
            try
            {
                builder();
                Wire(made);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Deferred = outerDeferred;
                s_Building = outerBuilding;
            }
            if (outerDeferred != null)
                outerDeferred.AddRange(made);
            else
                Release(made);
        }

        // Sends the waiting messages (Awake, OnEnable) to what a builder or Instantiate made.
        static void Release(List<MonoBehaviour> made)
        {
            foreach (MonoBehaviour mb in made)
                mb.m_Pending = false;
            foreach (MonoBehaviour mb in made)
                if (!mb.m_Destroyed && !mb.m_Awoken && !mb.m_GameObject.m_IsAsset && mb.m_GameObject.activeInHierarchy)
                    Awaken(mb);
        }

        internal static GameObject BuildPrefab(string name, Action<GameObject> build)
        {
            s_AssetDepth++;
            try
            {
                GameObject root = new GameObject(name);
                build(root);
                return root;
            }
            finally
            {
                s_AssetDepth--;
            }
        }

        // ---------------------------------------------------------------- serialized references

        // Unity serializes public or [SerializeField] instance fields that are not [NonSerialized], const or readonly.
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static bool IsProjectType(Type t) { return t.Assembly != s_EngineAssembly; }

        static bool IsFrameworkType(Type t) { return t.Assembly == typeof(object).Assembly || t.Namespace != null && t.Namespace.StartsWith("System"); }

        // Types whose values Unity keeps in a scene or prefab.
        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableType(t.GetGenericArguments()[0]);
            if (IsFrameworkType(t) || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t))
                return false;
            return t.Assembly == s_EngineAssembly || t.IsDefined(typeof(SerializableAttribute), false);
        }

        // Fills the null references of what a builder or Instantiate made, as a scene or prefab would have them.
        static void Wire(List<MonoBehaviour> made)
        {
            Dictionary<GameObject, int> depth = new Dictionary<GameObject, int>();
            for (int i = 0; i < made.Count; i++)
            {
                MonoBehaviour mb = made[i];
                if (mb.m_Destroyed || !IsProjectType(mb.GetType()))
                    continue;
                int d;
                depth.TryGetValue(mb.m_GameObject, out d);
                for (Type t = mb.GetType(); t != null && IsProjectType(t); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Declared))
                        if (IsSerialized(f))
                            WireField(mb, f, d, depth);
            }
        }

        static void WireField(MonoBehaviour mb, FieldInfo f, int d, Dictionary<GameObject, int> depth)
        {
            Type ft = f.FieldType;
            object value = f.GetValue(mb);
            // Unity never fills an Object field by itself, so an unassigned reference stays null.
            // Here a null GameObject field gets a new child, and a null Component field gets the
            // single matching project component from FindOne or else a new child carrying that
            // component. This goes down to nesting depth 8.
            if (typeof(Object).IsAssignableFrom(ft))
            {
                if ((Object)value != null || d >= 8)
                    return;
                if (ft == typeof(GameObject))
                    f.SetValue(mb, NewChild(mb, f.Name, d, depth, false));
                else if (typeof(Component).IsAssignableFrom(ft))
                {
                    Component found = IsProjectType(ft) ? FindOne(mb, ft, depth) : null;
                    if (found == null && !ft.IsAbstract)
                    {
                        GameObject child = NewChild(mb, f.Name, d, depth, ft == typeof(RectTransform));
                        found = ft == typeof(Transform) || ft == typeof(RectTransform) ? child.m_Transform : child.AddComponent(ft);
                    }
                    if (found != null)
                        f.SetValue(mb, found);
                }
                return;
            }
            if (value != null || !IsSerializableType(ft))
                return;
            if (ft == typeof(string))
                f.SetValue(mb, "");
            else if (ft.IsArray)
                f.SetValue(mb, Array.CreateInstance(ft.GetElementType(), 0));
            else if (!ft.IsValueType && ft.GetConstructor(Type.EmptyTypes) != null)
                f.SetValue(mb, Activator.CreateInstance(ft));
        }

        static GameObject NewChild(MonoBehaviour mb, string name, int d, Dictionary<GameObject, int> depth, bool rect)
        {
            GameObject child = new GameObject(name);
            if (rect || mb.m_GameObject.m_Transform is RectTransform)
                MakeRectTransform(child);
            child.m_Transform.SetParent(mb.m_GameObject.m_Transform, false);
            depth[child] = d + 1;
            return child;
        }

        // The one component of that project type already in the component's own tree; if the tree has none, the one
        // in the loaded scenes. Components the wiring made do not count, except on the component's own ancestors.
        static Component FindOne(MonoBehaviour mb, Type type, Dictionary<GameObject, int> made)
        {
            HashSet<GameObject> ancestors = new HashSet<GameObject>();
            for (Transform t = mb.m_GameObject.m_Transform.m_Parent; t != null; t = t.m_Parent)
                ancestors.Add(t.m_GameObject);
            List<GameObject> tree = new List<GameObject>();
            Collect(mb.m_GameObject.m_Transform.root.m_GameObject, tree);
            List<Component> found = Candidates(tree, type, mb, made, ancestors);
            if (found.Count == 0)
                found = Candidates(LiveObjects(), type, mb, made, ancestors);
            return found.Count == 1 ? found[0] : null;
        }

        static List<Component> Candidates(IEnumerable<GameObject> objects, Type type, Component self, Dictionary<GameObject, int> made, HashSet<GameObject> ancestors)
        {
            List<Component> found = new List<Component>();
            foreach (GameObject go in objects)
            {
                if (made.ContainsKey(go) && !ancestors.Contains(go))
                    continue;
                foreach (Component c in go.m_Components)
                    if (c != self && !c.m_Destroyed && type.IsInstanceOfType(c))
                        found.Add(c);
            }
            return found;
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            // Only GameObjects and Components can be cloned here: any other Object, such as a
            // ScriptableObject, fails this cast with InvalidCastException, while Unity's
            // Instantiate clones it.
            GameObject source = original as GameObject ?? ((Component)original).m_GameObject;
            bool own = s_Deferred == null;
            List<MonoBehaviour> made = own ? new List<MonoBehaviour>() : s_Deferred;
            s_Deferred = made;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component)
                        CopyState((Component)pair.Key, (Component)pair.Value, map);
                if (parent != null)
                    clone.m_Transform.SetParent(parent, false);
                if (own)
                    Wire(made);
            }
            finally
            {
                if (own)
                    s_Deferred = null;
            }
            if (own)
                Release(made);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.layer = source.layer;
            map[source] = go;
            if (source.m_Transform is RectTransform)
                MakeRectTransform(go);
            map[source.m_Transform] = go.m_Transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Behaviour b = copy as Behaviour;
                if (b != null)
                    b.m_Enabled = ((Behaviour)c).m_Enabled;
                Attach(go, copy);
                map[c] = copy;
            }
            foreach (Transform child in source.m_Transform.m_Children)
                Reparent(CloneTree(child.m_GameObject, map).m_Transform, go.m_Transform);
            return go;
        }

        static void CopyState(Component source, Component copy, Dictionary<Object, Object> map)
        {
            Transform st = source as Transform;
            if (st != null)
            {
                Transform ct = (Transform)copy;
                ct.m_LocalPosition = st.m_LocalPosition;
                ct.m_LocalRotation = st.m_LocalRotation;
                ct.m_LocalScale = st.m_LocalScale;
                RectTransform sr = st as RectTransform, cr = ct as RectTransform;
                if (sr != null && cr != null)
                {
                    cr.m_AnchorMin = sr.m_AnchorMin;
                    cr.m_AnchorMax = sr.m_AnchorMax;
                    cr.m_AnchoredPosition = sr.m_AnchoredPosition;
                    cr.m_SizeDelta = sr.m_SizeDelta;
                    cr.m_Pivot = sr.m_Pivot;
                }
                return;
            }
            CopyFields(source, copy, source.GetType(), map, 0);
        }

        // Copies the fields of obj's type and its bases down to the engine's base classes: for the project's types
        // those Unity serializes, for the engine's own components all their state.
        static void CopyFields(object source, object copy, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = !IsProjectType(t);
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (!engine && !(IsSerialized(f) && IsSerializableType(f.FieldType)))
                        continue;
                    f.SetValue(copy, CloneValue(f.GetValue(source), map, depth));
                }
            }
        }

        static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string)
                return value;
            Type valueType = value.GetType();
            if (valueType.IsValueType)
            {
                // A [Serializable] struct of the project's may hold references into the tree.
                if (depth >= 7 || valueType.IsPrimitive || valueType.IsEnum || !IsProjectType(valueType) || !IsSerializableType(valueType))
                    return value;
                object boxed = Activator.CreateInstance(valueType);
                CopyFields(value, boxed, valueType, map, depth + 1);
                return boxed;
            }
            Object obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            // A UnityEvent becomes a new empty one, so its persistent listeners are lost, whereas
            // Unity's Instantiate copies the listeners serialized with the original.
            if (value is UnityEventBase)
                return Activator.CreateInstance(type, true);
            Array array = value as Array;
            if (array != null)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    result.SetValue(CloneValue(array.GetValue(i), map, depth), i);
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    list.Add(CloneValue(item, map, depth));
                return list;
            }
            if (depth < 7 && IsSerializableType(type) && type.GetConstructor(Declared, null, Type.EmptyTypes, null) != null)
            {
                object result = Activator.CreateInstance(type, true);
                CopyFields(value, result, type, map, depth + 1);
                return result;
            }
            return value;
        }

        // ---------------------------------------------------------------- host

        internal static void Write(string prefix, object message)
        {
            string text = prefix + (message != null ? message.ToString() : "Null");
            lock (s_Log)
            {
                s_Log.Add(text);
                if (s_Log.Count > 1000)
                    s_Log.RemoveAt(0);
            }
            if (EngineHost.EchoLog)
                Console.WriteLine(text);
        }

        internal static void Reset()
        {
            foreach (GameObject root in Roots())
                DestroyNow(root);
            s_Scenes.Clear();
            s_Active = new SceneData("");
            s_Scenes.Add(s_Active);
            s_DontDestroy = null;
            s_Builders.Clear();
            s_Loads.Clear();
            s_AssetDepth = 0;
            s_Deferred = null;
            s_Building = null;
            s_Behaviours.Clear();
            s_StartQueue.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DestroyQueue.Clear();
            s_QuitSent = false;
            Time.s_Time = 0;
            Time.s_DeltaTime = 0f;
            Time.s_FrameCount = 0;
            Input.Clear();
            Screen.fullScreen = false;
            lock (s_Log)
                s_Log.Clear();
            s_OpenedUrls.Clear();
        }
    }
}
