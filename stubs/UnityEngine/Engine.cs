// Stand-in for the Unity player's frame loop (the Engine class is the stand-in's own, the host's
// handle on it), with the engine's Time, Application, Debug, Input, Screen and SystemInfo. A frame
// runs Start, FixedUpdate, Update, due Invokes, coroutines, LateUpdate, end-of-frame coroutines,
// deferred Destroy, scene loads and, after Application.Quit, OnApplicationQuit and the PlayerPrefs write, with a fixed time step so runs repeat exactly;
// while a WWW request is in flight a frame lasts up to its step of real time, waiting for the reply.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Seconds a frame lasts before Time.timeScale.</summary>
        public static float FrameStep = 1f / 30f;
        /// <summary>Exceptions that scripts threw on the loop (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_TimedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Action<GameObject>> s_Prefabs = new Dictionary<string, Action<GameObject>>();
        static readonly Dictionary<string, GameObject> s_PrefabCache = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static string s_PendingScene;
        static AsyncOperation s_PendingOp;
        internal static bool BuildingPrefab;
        public static bool QuitRequested { get; internal set; }

        class InvokeEntry { public MonoBehaviour Owner; public string Method; public float Due; public float Rate; }

        /// <summary>Registers what a scene holds: the builder creates its objects when the scene loads.</summary>
        public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }
        /// <summary>Registers what a prefab under Resources holds: the builder fills its root object.</summary>
        public static void RegisterPrefab(string path, Action<GameObject> build) { s_Prefabs[path] = build; s_PrefabCache.Remove(path); }
        /// <summary>The paths of the registered prefabs.</summary>
        internal static IEnumerable<string> PrefabPaths { get { return s_Prefabs.Keys; } }

        /// <summary>Destroys every object and forgets all state, for a new run.</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            s_Objects.Clear(); s_Coroutines.Clear(); s_DestroyQueue.Clear(); s_TimedDestroy.Clear(); s_Invokes.Clear();
            s_Scenes.Clear(); s_Prefabs.Clear(); s_PrefabCache.Clear(); Errors.Clear();
            s_PendingScene = null; s_PendingOp = null; QuitRequested = false; s_QuitNotified = false;
            Time.Reset(); Input.Reset(); Application.loadedLevelName = ""; Application.loadedLevel = 0;
            PlayerPrefs.Reload();
        }

        /// <summary>Loads a scene at once, as the player does with the first scene.</summary>
        public static void LoadScene(string name) { s_PendingScene = name; DoSceneLoad(); }

        public static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

        public static void Frame()
        {
            Time.Advance(FrameStep);
            foreach (var mb in Behaviours()) if (Runs(mb) && !mb.m_Started)
                {
                    mb.m_Started = true;
                    var r = CallReturning(mb, "Start");
                    if (r is IEnumerator e) StartCoroutine(mb, e, "Start");
                }
            // FixedUpdate runs exactly once per frame here, and the Rigidbody steps below use
            // Time.deltaTime. Unity instead runs FixedUpdate and physics zero or more times per
            // frame, in steps of Time.fixedDeltaTime, which this stub never reads.
            foreach (var mb in Behaviours()) if (Runs(mb) && mb.m_Started) Call(mb, "FixedUpdate", null, false);
            foreach (var go in s_Objects.ToArray()) if (!go.m_Destroyed && go.activeInHierarchy)
                    foreach (var c in go.m_Components.ToArray()) if (c is Rigidbody rb && !rb.m_Destroyed) rb.Step(Time.deltaTime);
            foreach (var mb in Behaviours()) if (Runs(mb) && mb.m_Started) Call(mb, "Update", null, false);
            RunInvokes();
            StepCoroutines(false);
            foreach (var mb in Behaviours()) if (Runs(mb) && mb.m_Started) Call(mb, "LateUpdate", null, false);
            StepCoroutines(true);
            foreach (var d in s_TimedDestroy.Where(p => p.Value <= Time.time).ToArray()) { s_TimedDestroy.Remove(d); Object.Destroy(d.Key); }
            while (s_DestroyQueue.Count > 0)
            {
                var list = s_DestroyQueue.ToArray(); s_DestroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            if (s_PendingScene != null) DoSceneLoad();
            WWW.WaitInFlight(FrameStep);
            if (QuitRequested && !s_QuitNotified)
            {
                s_QuitNotified = true;
                foreach (var mb in Behaviours()) if (mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnApplicationQuit", null, false);
                PlayerPrefs.Save();
            }
        }
        static bool s_QuitNotified;

        internal static IEnumerable<GameObject> SceneObjects() { return s_Objects.Where(o => !o.m_Destroyed).ToArray(); }
        static MonoBehaviour[] Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in s_Objects.ToArray())
                foreach (var c in go.m_Components) if (c is MonoBehaviour mb) list.Add(mb);
            return list.ToArray();
        }
        static bool Runs(Behaviour b) { return !b.m_Destroyed && b.m_Enabled && b.m_Awoken && b.gameObject.activeInHierarchy; }

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.activeInHierarchy) Wake(c);
        }
        static void Wake(Component c)
        {
            if (!(c is Behaviour b) || c.m_Destroyed) return;
            if (!b.m_Awoken) { b.m_Awoken = true; if (b is MonoBehaviour mb) Call(mb, "Awake", null, false); }
            if (b.m_Enabled && !b.m_OnEnableCalled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
            {
                b.m_OnEnableCalled = true;
                if (b is MonoBehaviour mb2) Call(mb2, "OnEnable", null, false);
            }
        }
        static void Sleep(Component c, bool stopCoroutines)
        {
            if (!(c is Behaviour b) || !b.m_OnEnableCalled) return;
            b.m_OnEnableCalled = false;
            if (b is MonoBehaviour mb)
            {
                Call(mb, "OnDisable", null, false);
                if (stopCoroutines) StopCoroutines(mb, co => true);
            }
        }
        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (var c in go.m_Components.ToArray())
                if (active) Wake(c); else Sleep(c, true);
            foreach (var child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) ActivationChanged(child.gameObject, active);
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject.activeInHierarchy) return;
            if (b.m_Enabled) Wake(b); else Sleep(b, false);
        }

        internal static void QueueDestroy(Object o) { if (!s_DestroyQueue.Contains(o)) s_DestroyQueue.Add(o); }
        internal static void ScheduleDestroy(Object o, float due) { s_TimedDestroy.Add(new KeyValuePair<Object, float>(o, due)); }
        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject go)
            {
                foreach (var child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.m_Components.ToArray()) DestroyComponent(c, true);
                go.m_Destroyed = true;
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                go.transform.m_Destroyed = true;
                s_Objects.Remove(go);
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c) DestroyComponent(c, false);
            else o.m_Destroyed = true;
        }
        static void DestroyComponent(Component c, bool withObject)
        {
            if (c.m_Destroyed || c is Transform) return;
            Sleep(c, true);
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, co => true);
                s_Invokes.RemoveAll(i => i.Owner == mb);
                if (mb.m_Awoken) Call(mb, "OnDestroy", null, false);
            }
            c.m_Destroyed = true;
            if (!withObject) c.gameObject.m_Components.Remove(c);
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) { var copy = original.CloneRaw(); copy.m_Destroyed = false; copy.name = original.name + "(Clone)"; return copy; }
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            foreach (var o in map.Values.OfType<Component>()) Remap(o, map);
            if (clone.activeInHierarchy) ActivationChanged(clone, true);
            return map[original];
        }
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, !BuildingPrefab) { layer = src.layer, tag = src.tag };
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go; map[src.transform] = go.transform;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy;
                if (c.GetType().Assembly == typeof(Object).Assembly && c.GetType().Namespace == "UnityEngine") copy = (Component)c.CloneRaw();
                else
                {
                    // As Unity does: a new script object, then its serialized fields copied by value.
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    CopySerialized(c, copy, c.GetType(), typeof(Component), 0);
                }
                copy.m_GameObject = go;
                if (copy is Behaviour b) { b.m_Enabled = ((Behaviour)c).m_Enabled; b.m_Awoken = false; b.m_Started = false; b.m_OnEnableCalled = false; }
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.m_Children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }
        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Unity's serialization rule: public or [SerializeField] fields of serializable types.</summary>
        static bool Serialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && !f.IsLiteral && SerializableType(f.FieldType);
        }
        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            return t.IsValueType || (t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t));
        }
        static void CopySerialized(object from, object to, Type type, Type stop, int depth)
        {
            for (var t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(InstanceFields))
                    if (Serialized(f)) f.SetValue(to, DeepCopy(f.GetValue(from), depth + 1));
        }
        static object DeepCopy(object v, int depth)
        {
            if (v == null || v is Object || v is string || depth > 7) return v;
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(DeepCopy(arr.GetValue(i), depth), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var e in list) copy.Add(DeepCopy(e, depth));
                return copy;
            }
            var obj = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopySerialized(v, obj, t, typeof(object), depth);
            return obj;
        }
        /// <summary>Points references to objects of the cloned tree at their clones, as Unity does.</summary>
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            if (c.GetType().Assembly != typeof(Object).Assembly || c.GetType().Namespace != "UnityEngine") { RemapFields(c, c.GetType(), typeof(Component), map, 0); return; }
            // The engine's own components were copied member by member: only their direct references move.
            for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(InstanceFields))
                    if (f.GetValue(c) is Object uo && map.TryGetValue(uo, out var n)) f.SetValue(c, n);
        }
        static void RemapFields(object o, Type type, Type stop, Dictionary<Object, Object> map, int depth)
        {
            for (var t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(InstanceFields))
                {
                    var v = f.GetValue(o);
                    if (v is Object uo) { if (map.TryGetValue(uo, out var n)) f.SetValue(o, n); }
                    else if (v is IList list && !(v is Array a && !typeof(Object).IsAssignableFrom(a.GetType().GetElementType()) && a.GetType().GetElementType().IsValueType))
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i] is Object e) { if (map.TryGetValue(e, out var ne)) list[i] = ne; }
                            else if (list[i] != null && depth < 7 && list[i].GetType().IsClass && list[i].GetType().IsSerializable && !(list[i] is string))
                                RemapFields(list[i], list[i].GetType(), typeof(object), map, depth + 1);
                        }
                    }
                    else if (v != null && depth < 7 && v.GetType().IsClass && v.GetType().IsSerializable && !(v is string) && Serialized(f))
                        RemapFields(v, v.GetType(), typeof(object), map, depth + 1);
                }
        }

        /// <summary>A prefab's root object: built once by the registered builder, or a blank placeholder named after its path.</summary>
        internal static GameObject Prefab(string path)
        {
            if (s_PrefabCache.TryGetValue(path, out var go) && go != null) return go;
            bool was = BuildingPrefab;
            BuildingPrefab = true;
            try
            {
                go = new GameObject(System.IO.Path.GetFileName(path), false);
                if (s_Prefabs.TryGetValue(path, out var build)) build(go);
            }
            finally { BuildingPrefab = was; }
            return s_PrefabCache[path] = go;
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            return s_Methods[key] = m;
        }
        /// <summary>Calls a message on a script as Unity does: any access level, with or without its one argument.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            var m = (withArg ? FindMethod(mb.GetType(), name, 1) : null) ?? FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            var r = Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            if (r is IEnumerator e && m.ReturnType == typeof(IEnumerator)) StartCoroutine(mb, e, name);
            return true;
        }
        static object CallReturning(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            return m == null ? null : Invoke(mb, m, null);
        }
        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            s_Invokes.Add(new InvokeEntry { Owner = mb, Method = name, Due = Time.time + time, Rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name) { s_Invokes.RemoveAll(i => i.Owner == mb && (name == null || i.Method == name)); }
        internal static bool IsInvoking(MonoBehaviour mb, string name) { return s_Invokes.Any(i => i.Owner == mb && (name == null || i.Method == name)); }
        static void RunInvokes()
        {
            foreach (var inv in s_Invokes.Where(i => i.Due <= Time.time + 1e-5f).OrderBy(i => i.Due).ToArray())
            {
                if (!s_Invokes.Contains(inv)) continue;
                if (inv.Rate > 0f) inv.Due += inv.Rate; else s_Invokes.Remove(inv);
                if (inv.Owner.m_Destroyed) { s_Invokes.Remove(inv); continue; }
                if (inv.Owner.gameObject.activeInHierarchy || inv.Rate <= 0f) Call(inv.Owner, inv.Method, null, false);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = name };
            co.m_Stack.Push(routine);
            Advance(co);
            if (!co.m_Done) s_Coroutines.Add(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in s_Coroutines.Where(c => c.m_Owner == owner && which(c)).ToArray()) { co.m_Done = true; s_Coroutines.Remove(co); }
        }
        static void Advance(Coroutine co)
        {
            while (true)
            {
                if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
                var top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.m_Done = true; return; }
                if (co.m_Done) return;
                if (!more) { co.m_Stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = y;
                if (y is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
        }
        static bool Ready(Coroutine co, bool endOfFrame)
        {
            var w = co.m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.m_WaitUntil - 1e-5f;
            if (w is Coroutine c) return c.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is WWW www) return www.isDone;
            return true;
        }
        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done || !s_Coroutines.Contains(co)) continue;
                if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; s_Coroutines.Remove(co); continue; }
                if (!Ready(co, endOfFrame)) continue;
                Advance(co);
                if (co.m_Done) s_Coroutines.Remove(co);
            }
        }

        // ---- scenes ----
        internal static AsyncOperation RequestScene(string name, bool additive)
        {
            s_PendingScene = name;
            s_Additive = additive;
            return s_PendingOp = new AsyncOperation();
        }
        static bool s_Additive;
        static void DoSceneLoad()
        {
            string name = s_PendingScene; var op = s_PendingOp; bool additive = s_Additive;
            s_PendingScene = null; s_PendingOp = null; s_Additive = false;
            if (!s_Scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                if (op != null) op.isDone = true;
                return;
            }
            if (!additive)
                foreach (var go in s_Objects.ToArray())
                    if (go.transform.parent == null && !go.m_DontDestroy && !go.m_Destroyed) DestroyNow(go);
            Application.loadedLevelName = name;
            Time.OnLevelLoaded();
            build();
            if (op != null) { op.progress = 1f; op.isDone = true; }
            // Every running script gets OnLevelWasLoaded with 0, because Application.loadedLevel
            // is never set past 0. Unity passes the index of the level that was loaded.
            foreach (var mb in Behaviours()) if (Runs(mb)) Call(mb, "OnLevelWasLoaded", 0, true);
        }

        internal static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(name);
                if (t != null) return t;
            }
            return null;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This stub returns the frame's deltaTime unchanged, unlike Unity, which returns a
        /// smoothed average of recent frame times.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// Only settable here: the frame loop ignores it. In Unity this sets the interval of
        /// FixedUpdate and physics.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This advances by the fixed frame step, not by the wall clock. Unity's value is real
        /// elapsed time and ignores how long a frame was meant to last.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        static float s_LevelLoadTime;
        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            time += deltaTime;
            unscaledTime += step;
            realtimeSinceStartup += step;
        }
        internal static void OnLevelLoaded() { s_LevelLoadTime = time; }
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = s_LevelLoadTime = 0f; frameCount = 0; timeScale = 1f; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
        /// <summary>
        /// Stored but ignored here, since a requested scene always loads in full at the end of the
        /// frame. In Unity, false holds an async load at progress 0.9 without activating the scene.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
        public static bool isPlaying { get { return true; } }
        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>
        /// Stays 0 in this stub, because scene loads set only loadedLevelName. Unity sets the build
        /// index of the loaded level.
        /// </summary>
        public static int loadedLevel { get; internal set; }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string unityVersion { get { return "4.6.0f3"; } }
        /// <summary>The Assets folder: $GAME_ASSETS, or the first folder named Assets found from the program's folder upward.</summary>
        public static string dataPath { get; set; } = FindAssets();
        public static string streamingAssetsPath { get { return System.IO.Path.Combine(dataPath, "StreamingAssets"); } }
        public static string persistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-persistent");
        public static string temporaryCachePath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-cache");
        public static readonly List<string> OpenedUrls = new List<string>();

        static string FindAssets()
        {
            var env = Environment.GetEnvironmentVariable("GAME_ASSETS");
            if (!string.IsNullOrEmpty(env)) return env;
            for (var d = new System.IO.DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (System.IO.Directory.Exists(System.IO.Path.Combine(d.FullName, "Assets"))) return System.IO.Path.Combine(d.FullName, "Assets");
            return System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "Assets");
        }

        public static void LoadLevel(string name) { Engine.RequestScene(name, false); }
        public static void LoadLevelAdditive(string name) { Engine.RequestScene(name, true); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestScene(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestScene(name, true); }
        public static void Quit() { Engine.QuitRequested = true; }
        /// <summary>
        /// The URL is only added to OpenedUrls here. Unity hands it to the operating system, which
        /// opens it in a browser or another handler.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Where the log goes; the player prints it, a test may keep it.</summary>
        public static Action<LogType, string> Sink = (t, m) => Console.WriteLine((t == LogType.Log ? "" : t + ": ") + m);
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Sink(LogType.Log, message?.ToString() ?? "Null"); }
        /// <summary>
        /// The context argument is dropped in this stub, as it is in the other overloads with a
        /// context. In the Unity editor it selects that object when the log entry is clicked.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Sink(LogType.Warning, message?.ToString() ?? "Null"); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Sink(LogType.Error, message?.ToString() ?? "Null"); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Engine.Errors.Add(e); Sink(LogType.Exception, e.ToString()); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input as the host sets it: keys and buttons held, pressed or released this frame, the mouse and the touches.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>(), Down = new HashSet<KeyCode>(), Up = new HashSet<KeyCode>();
        public static readonly HashSet<int> MouseHeld = new HashSet<int>(), MouseDown = new HashSet<int>(), MouseUp = new HashSet<int>();
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Vector3 acceleration { get; set; }
        public static bool multiTouchEnabled { get; set; }
        public static bool anyKey { get { return Held.Count > 0 || MouseHeld.Count > 0; } }
        public static bool anyKeyDown { get { return Down.Count > 0 || MouseDown.Count > 0; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKey(KeyCode key) { return Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return Up.Contains(key); }
        public static bool GetMouseButton(int button) { return MouseHeld.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return MouseDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return MouseUp.Contains(button); }
        public static float GetAxis(string name) { return Axes.TryGetValue(name, out var v) ? v : 0f; }
        /// <summary>
        /// This stub returns the same value as GetAxis, unlike Unity, where GetAxisRaw skips the
        /// smoothing that GetAxis applies.
        /// </summary>
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        /// <summary>
        /// A button counts as held when the axis of that name is not zero. Unity reads the virtual
        /// button's own state from the Input Manager rather than an axis value.
        /// </summary>
        public static bool GetButton(string name) { return GetAxis(name) != 0f; }
        /// <summary>Ends a frame's presses and releases: what was pressed stays held.</summary>
        public static void ClearFrame() { Down.Clear(); Up.Clear(); MouseDown.Clear(); MouseUp.Clear(); }
        internal static void Reset() { Held.Clear(); ClearFrame(); MouseHeld.Clear(); Axes.Clear(); touches = new Touch[0]; mousePosition = Vector3.zero; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        /// <summary>
        /// This stub always gives 160. Unity reports the device's actual screen density, and 0 when
        /// it cannot tell.
        /// </summary>
        public static float dpi { get { return 160f; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed, settable string here. Unity derives this identifier from the device's hardware.
        /// </summary>
        public static string deviceUniqueIdentifier { get; set; } = "0123456789abcdef0123456789abcdef";
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        /// <summary>
        /// This stub always gives 4096. Unity reports the machine's actual memory in megabytes.
        /// </summary>
        public static int systemMemorySize { get { return 4096; } }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Unity's scripts find engine and NGUI types by bare name (Type.GetType("UILabel")) and by the
    /// engine assembly's name ("..., UnityEngine"); here those types live in this assembly.
    /// </summary>
    static class TypeNames
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            var asm = typeof(TypeNames).Assembly;
            AppDomain.CurrentDomain.TypeResolve += (s, e) => asm.GetType(e.Name) != null ? asm : null;
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => new AssemblyName(e.Name).Name == "UnityEngine" ? asm : null;
        }
    }
}
