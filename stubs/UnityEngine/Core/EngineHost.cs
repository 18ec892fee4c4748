// Stand-in for Unity's player loop (the host): scenes and prefabs registered as code, object
// lifecycle, the frame loop, destroys and the device's input. Written for this project; no Unity
// source. Nothing in src/ calls it: the start (example/) and the tests do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class EngineHooks
    {
        static partial void PhysicsStep(float dt);
        static partial void ResetPhysics();
        static partial void ResetUI();
        static partial void ResetRender();

        internal static void Physics(float dt)
        {
            PhysicsStep(dt);
        }

        internal static void Reset()
        {
            ResetPhysics();
            ResetUI();
            ResetRender();
        }
    }

    public static partial class EngineHost
    {
        internal class InvokeTimer
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float rate;
        }

        class TimedDestroy
        {
            public Object target;
            public float due;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly List<TimedDestroy> timedDestroys = new List<TimedDestroy>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> artFolders = new Dictionary<string, Type>();
        static List<GameObject> deferred;
        internal static bool buildingPrefab;
        static bool cloning;
        static bool inFrame;
        static int pendingScene = -1;
        static AsyncOperation pendingOperation;
        static float fixedAccumulator;

        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static readonly List<string> Log = new List<string>();
        public static bool EchoLog = true;
        public static int ActiveSceneIndex { get; private set; } = -1;
        public static string ActiveSceneName { get; private set; } = "";

        // ---- registration -------------------------------------------------------------------

        public static void RegisterScene(string name, int index, Action build)
        {
            scenes[index] = (name, build);
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabBuilders[path] = build;
            prefabs.Remove(path);
        }

        // Art the game loads by path without a type (Resources.Load(path)): under folder, a blank placeholder of type.
        public static void RegisterArt(string folder, Type type)
        {
            artFolders[folder.TrimEnd('/') + "/"] = type;
        }

        internal static Type ArtType(string path)
        {
            foreach (var f in artFolders)
                if (path.StartsWith(f.Key, StringComparison.Ordinal))
                    return f.Value;
            return null;
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject asset) && asset != null)
                return asset;
            if (!prefabBuilders.TryGetValue(path, out Func<GameObject> build))
                return null;
            bool was = buildingPrefab;
            buildingPrefab = true;
            try
            {
                asset = build();
            }
            finally
            {
                buildingPrefab = was;
            }
            prefabs[path] = asset;
            return asset;
        }

        internal static int SceneIndex(string name)
        {
            foreach (var s in scenes)
                if (s.Value.name == name)
                    return s.Key;
            return -1;
        }

        internal static string SceneName(int index)
        {
            return scenes.TryGetValue(index, out var s) ? s.name : "";
        }

        // Creates objects as a scene or prefab file would: Awake/OnEnable run once the build has
        // set every reference.
        public static void Compose(Action build)
        {
            List<GameObject> outer = deferred;
            deferred = new List<GameObject>();
            List<GameObject> created;
            try
            {
                build();
            }
            finally
            {
                created = deferred;
                deferred = outer;
            }
            if (outer != null)
            {
                outer.AddRange(created);
                return;
            }
            foreach (GameObject go in created)
                if (!go.destroyed)
                    go.isAsset = false;
            foreach (GameObject go in created)
                if (!go.destroyed)
                    SyncObject(go);
        }

        internal static void Register(GameObject go)
        {
            if (buildingPrefab)
                return;
            objects.Add(go);
            if (deferred != null || cloning)
            {
                go.isAsset = true;
                deferred?.Add(go);
            }
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(go => !go.destroyed && !go.isAsset).ToArray();
        }

        // ---- scenes -------------------------------------------------------------------------

        public static void LoadScene(int index)
        {
            RequestScene(index);
        }

        public static void LoadScene(string name)
        {
            RequestScene(SceneIndex(name));
        }

        internal static AsyncOperation RequestScene(int index, bool async = false)
        {
            if (!scenes.ContainsKey(index))
            {
                Debug.LogError("Scene " + index + " couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation { doneFrame = -1 };
            if (inFrame || async)
            {
                pendingScene = index;
                pendingOperation = op;
            }
            else
            {
                // Outside a Step the scene is built at once, inside this call, while Unity's
                // SceneManager.LoadScene finishes only in the next frame; inside a Step, or when
                // async, the load waits until that Step has run all its callbacks.
                DoLoadScene(index);
                op.doneFrame = Time.frameCount;
            }
            return op;
        }

        static void DoLoadScene(int index)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.isAsset && ReferenceEquals(go.transform.parent, null) && !go.keepOnLoad)
                    DestroyNow(go);
            ActiveSceneIndex = index;
            ActiveSceneName = scenes[index].name;
            Time.timeSinceLevelLoadStart = Time.time;
            Compose(scenes[index].build);
        }

        // ---- lifecycle ----------------------------------------------------------------------

        internal static MethodInfo FindMethod(Type type, string name, int argc = -1)
        {
            if (methods.TryGetValue((type, name, argc), out MethodInfo m))
                return m;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition)
                        continue;
                    int n = mi.GetParameters().Length;
                    if (argc < 0 ? n <= 1 : n == argc || (argc == 1 && n == 0))
                    {
                        if (m == null || n == argc)
                            m = mi;
                    }
                }
                if (m != null)
                    break;
            }
            methods[(type, name, argc)] = m;
            return m;
        }

        internal static bool Call(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name, arg == null ? -1 : 1);
            if (m == null)
                return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            try
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour mb && !c.destroyed)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e);
            }
            return true;
        }

        internal static void ReportException(Exception e)
        {
            Exceptions.Add(e);
            WriteLog("Exception: " + e);
        }

        internal static void WriteLog(string line)
        {
            Log.Add(line);
            if (EchoLog)
                Console.WriteLine(line);
        }

        static bool IsEnabled(Component c)
        {
            return !(c is Behaviour b) || b.enabledFlag;
        }

        static void SyncObject(GameObject go)
        {
            if (go.destroyed)
                return;
            bool active = !go.isAsset && go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed)
                    continue;
                if (active)
                {
                    if (!c.awoken)
                    {
                        c.awoken = true;
                        Call(c, "Awake");
                    }
                    if (!c.destroyed && IsEnabled(c) && !c.onEnableCalled && go.activeInHierarchy)
                    {
                        c.onEnableCalled = true;
                        Call(c, "OnEnable");
                    }
                }
                else if (c.onEnableCalled)
                {
                    c.onEnableCalled = false;
                    StopCoroutinesOf(c);
                    Call(c, "OnDisable");
                }
            }
        }

        static void Sync(GameObject root)
        {
            foreach (GameObject go in root.Hierarchy(true).ToArray())
                SyncObject(go);
        }

        static void StopCoroutinesOf(Component c)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == c)
                    co.done = true;
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfFlag == value)
                return;
            go.activeSelfFlag = value;
            Sync(go);
        }

        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            if (go.activeInHierarchy != wasActive)
                Sync(go);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledFlag == value)
                return;
            b.enabledFlag = value;
            if (b.go == null || b.go.isAsset || !b.go.activeInHierarchy)
                return;
            if (value)
                SyncObject(b.go);
            else if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Call(b, "OnDisable");
            }
        }

        // As Unity does, also a component whose only constructor takes optional arguments (their defaults).
        static Component NewComponent(Type type)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            ConstructorInfo ctor = type.GetConstructor(all, null, Type.EmptyTypes, null)
                ?? type.GetConstructors(all).First(k => k.GetParameters().All(p => p.IsOptional));
            return (Component)ctor.Invoke(ctor.GetParameters().Select(p => p.DefaultValue).ToArray());
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && go.GetComponent(t) == null)
                        AddComponent(go, t);
            var c = NewComponent(type);
            c.go = go;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                var old = go.transform;
                if (old.GetType() == type)
                    return old;
                var t = (Transform)c;
                t.localPosition = old.localPosition;
                t.localRotation = old.localRotation;
                t.localScale = old.localScale;
                t.parentTransform = old.parentTransform;
                if (!ReferenceEquals(old.parentTransform, null))
                    old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = t;
                t.children.AddRange(old.children);
                foreach (Transform child in t.children)
                    child.parentTransform = t;
                go.components[0] = t;
                old.destroyed = true;
                return t;
            }
            go.components.Add(c);
            if (!go.isAsset && go.activeInHierarchy)
                SyncObject(go);
            return c;
        }

        // ---- destroy ------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (Object.IsNull(obj))
                return;
            if (t > 0f)
                timedDestroys.Add(new TimedDestroy { target = obj, due = Time.time + t });
            else if (inFrame)
                pendingDestroys.Add(obj);
            else
                DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            if (obj is GameObject go)
            {
                GameObject[] all = go.Hierarchy(true).ToArray();
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c.onEnableCalled)
                        {
                            c.onEnableCalled = false;
                            Call(c, "OnDisable");
                        }
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (!c.destroyed && c.awoken)
                            Call(c, "OnDestroy");
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components)
                        Forget(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                Transform p = go.transform.parentTransform;
                if (!ReferenceEquals(p, null))
                    p.children.Remove(go.transform);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                }
                if (comp.onEnableCalled)
                {
                    comp.onEnableCalled = false;
                    Call(comp, "OnDisable");
                }
                if (comp.awoken)
                    Call(comp, "OnDestroy");
                Forget(comp);
                comp.go.components.Remove(comp);
            }
            else
                obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            StopCoroutinesOf(c);
            invokes.RemoveAll(i => i.owner == c);
        }

        // ---- instantiate --------------------------------------------------------------------

        internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 pos, Quaternion rot, bool worldStays)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            bool wasCloning = cloning;
            cloning = true;
            GameObject root;
            try
            {
                root = CopyObject(source, map, pairs);
            }
            finally
            {
                cloning = wasCloning;
            }
            foreach (var (from, to) in pairs)
                CopyFields(from, to, map);
            root.name = source.name + "(Clone)";
            Transform rt = root.transform;
            if (!ReferenceEquals(parent, null))
            {
                rt.parentTransform = parent;
                parent.children.Add(rt);
            }
            if (setPose)
            {
                rt.position = pos;
                rt.rotation = rot;
            }
            else if (ReferenceEquals(parent, null) || worldStays)
            {
                rt.position = source.transform.position;
                rt.rotation = source.transform.rotation;
            }
            if (deferred == null && !cloning && !buildingPrefab)
            {
                foreach (GameObject go in root.Hierarchy(true).ToArray())
                    go.isAsset = false;
                Sync(root);
            }
            return original is GameObject ? root : map[original];
        }

        static GameObject CopyObject(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name);
            go.layer = src.layer;
            go.tag = src.tag;
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            if (src.transform.GetType() != typeof(Transform))
                AddComponent(go, src.transform.GetType());
            Transform st = src.transform, t = go.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            map[st] = t;
            pairs.Add((st, t));
            foreach (Component c in src.components.Skip(1))
            {
                if (c.destroyed)
                    continue;
                var copy = NewComponent(c.GetType());
                copy.go = go;
                if (c is Behaviour b)
                    ((Behaviour)copy).enabledFlag = b.enabledFlag;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CopyObject(child.gameObject, map, pairs);
                cc.transform.parentTransform = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        static readonly object Skip = new object();
        static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == EngineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // For types of this engine assembly every instance field is copied, private
                    // and readonly ones included; game types follow Unity's rule of public or
                    // [SerializeField] fields that are neither readonly nor [NonSerialized].
                    if (f.IsNotSerialized || (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))))
                        continue;
                    object v = CopyValue(f.GetValue(from), map, depth);
                    if (v != Skip)
                        f.SetValue(to, v);
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null)
                return null;
            if (v is Object o)
                return map.TryGetValue(o, out Object m) ? m : o;
            Type type = v.GetType();
            if (type.IsValueType || v is string)
                return v;
            if (v is Delegate || depth > 8)
                return Skip;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map, depth + 1);
                    copy.SetValue(e == Skip ? a.GetValue(i) : e, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v)
                {
                    object c = CopyValue(e, map, depth + 1);
                    if (c != Skip)
                        list.Add(c);
                }
                return list;
            }
            if (!type.IsSerializable || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                return Skip;
            object copyObj;
            try
            {
                copyObj = Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                copyObj = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            }
            CopyFields(v, copyObj, map, depth + 1);
            return copyObj;
        }

        // ---- the frame ----------------------------------------------------------------------

        static List<Component> Live()
        {
            var list = new List<Component>();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.isAsset && go.activeInHierarchy)
                    list.AddRange(go.components);
            return list;
        }

        static void Broadcast(string message)
        {
            foreach (Component c in Live())
                if (!c.destroyed && c.started && IsEnabled(c) && c.go.activeInHierarchy)
                    Call(c, message);
        }

        static void RunStarts()
        {
            foreach (Component c in Live())
                if (!c.destroyed && !c.started && c.awoken && IsEnabled(c) && c.go.activeInHierarchy)
                {
                    c.started = true;
                    Call(c, "Start");
                }
        }

        static void TickCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                    continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                if (c.Ready(endOfFrame))
                    c.Advance();
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void TickInvokes()
        {
            foreach (InvokeTimer i in invokes.ToArray())
            {
                if (Time.time + 1e-4f < i.due || !invokes.Contains(i))
                    continue;
                if (i.rate > 0f)
                    i.due += i.rate;
                else
                    invokes.Remove(i);
                if (!i.owner.destroyed)
                    Call(i.owner, i.method);
            }
        }

        public static void Step(float dt = 0.02f)
        {
            inFrame = true;
            try
            {
                Time.Advance(dt);
                RunStarts();
                fixedAccumulator += Time.deltaTime;
                float frameDelta = Time.deltaTime;
                // At most 8 FixedUpdate calls run per Step, and leftover time carries to later
                // Steps, where Unity limits catch-up through Time.maximumDeltaTime; if
                // fixedDeltaTime is 0.02, a 0.2 second Step runs eight calls and keeps 0.04 for
                // the next Step.
                for (int n = 0; n < 8 && fixedAccumulator >= Time.fixedDeltaTime - 1e-5f; n++)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    Broadcast("FixedUpdate");
                }
                Time.deltaTime = frameDelta;
                // Physics advances once per Step by the whole frame delta, after all of the Step's
                // FixedUpdate calls, where Unity simulates after each fixed step by
                // fixedDeltaTime; a Step with a dt of 0 runs no physics.
                if (frameDelta > 0f)
                    EngineHooks.Physics(frameDelta);
                RunStarts();
                Broadcast("Update");
                TickCoroutines(false);
                TickInvokes();
                for (int i = timedDestroys.Count - 1; i >= 0; i--)
                    if (Time.time + 1e-4f >= timedDestroys[i].due)
                    {
                        pendingDestroys.Add(timedDestroys[i].target);
                        timedDestroys.RemoveAt(i);
                    }
                Broadcast("LateUpdate");
                TickCoroutines(true);
                foreach (Object o in pendingDestroys.ToArray())
                    DestroyNow(o);
                pendingDestroys.Clear();
            }
            finally
            {
                inFrame = false;
                Input.EndFrame();
            }
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                AsyncOperation op = pendingOperation;
                pendingScene = -1;
                DoLoadScene(index);
                if (op != null)
                {
                    op.doneFrame = Time.frameCount + 1;
                    op.onDone?.Invoke();
                }
            }
        }

        public static void Run(float seconds, float dt = 0.02f)
        {
            for (float t = 0f; t < seconds - 1e-6f; t += dt)
                Step(dt);
        }

        public static void Quit()
        {
            // Only OnApplicationQuit is sent: unlike a quitting Unity player, no OnDisable or
            // OnDestroy follows, and the objects stay alive until Reset.
            foreach (Component c in Live())
                if (!c.destroyed)
                    Call(c, "OnApplicationQuit");
        }

        // ---- device input -------------------------------------------------------------------

        public static void SetKey(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.touchList.Clear();
            Input.touchList.AddRange(touches);
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        // ---- reset --------------------------------------------------------------------------

        public static void Reset(string persistentDataPath = null)
        {
            // The old run ends as a quitting player's does: its objects get OnDisable/OnDestroy (they drop static subscriptions).
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.isAsset && ReferenceEquals(go.transform.parent, null))
                    DestroyNow(go);
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            timedDestroys.Clear();
            scenes.Clear();
            prefabBuilders.Clear();
            prefabs.Clear();
            artFolders.Clear();
            deferred = null;
            buildingPrefab = cloning = inFrame = false;
            pendingScene = -1;
            pendingOperation = null;
            fixedAccumulator = 0f;
            ActiveSceneIndex = -1;
            ActiveSceneName = "";
            Exceptions.Clear();
            Log.Clear();
            Time.ResetClock();
            Input.Reset();
            SetScreen(1280, 720);
            // Unity seeds Random differently on each start; here every Reset seeds 0, so each run
            // draws the same sequence.
            Random.InitState(0);
            // Without a path given, each Reset gets a folder name no earlier run used, so files
            // saved by a previous run are not found.
            Application.persistentDataPath = persistentDataPath ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "program-" + Guid.NewGuid().ToString("N"));
            PlayerPrefs.Reload();
            EngineHooks.Reset();
        }
    }
}
