// Stand-in for the engine's player loop (UnityEngine): the host that the example and the tests
// call to run frames, in the engine's order: pending Start, FixedUpdate per fixed step with the
// physics step, Update, coroutines, LateUpdate, rendering the screen's cameras, then the end of
// the frame (WaitForEndOfFrame, then deferred Destroy). Also Time, Input, Debug and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Seconds of unscaled time that one frame lasts.</summary>
        public static float FrameLength = 0.02f;

        /// <summary>Raised by Reset, so that other stand-ins clear their state with the world.</summary>
        public static event Action WorldReset;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool inEndOfFrame;
        static List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Starts a fresh world: no objects, time 0, no keys, a new random source.</summary>
        public static void Reset()
        {
            foreach (var o in objects) o.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Time.Reset();
            Input.Reset();
            Random.Reset();
            Screen.Reset();
            RenderTexture.active = null;
            SceneManagement.SceneManager.LoadScene("Main");
            WorldReset?.Invoke();
        }

        /// <summary>Runs whole frames.</summary>
        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++) RunFrame();
        }

        /// <summary>Runs as many frames as fill the given seconds of unscaled time.</summary>
        public static void Run(float seconds) => Frame((int)Math.Round(seconds / FrameLength));

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList());

        static void RunFrame()
        {
            Time.BeginFrame(FrameLength);
            Input.BeginFrame();
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = Behaviours().Where(b => b.isActiveAndEnabled && b.awoken && !b.started).ToList();
                if (pending.Count == 0) break;
                foreach (var b in pending)
                {
                    if (b.started || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    Invoke(b, "Start", null);
                }
            }
            while (Time.TakeFixedStep())
            {
                Call("FixedUpdate");
                foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) rb.Step(Time.fixedDeltaTime);
                foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>()) rb.Step(Time.fixedDeltaTime);
                Time.EndFixedStep();
            }
            Call("Update");
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.endOfFrame || Time.frameCount < c.readyFrame || Time.time < c.readyTime) continue;
                Step(c);
            }
            Call("LateUpdate");
            // Only enabled cameras without a target texture are rendered here. Unity also renders,
            // each frame, the cameras that draw into a RenderTexture, before those that draw to
            // the screen.
            foreach (var cam in Object.FindObjectsOfType<Camera>().Where(c => c.enabled && c.targetTexture == null).OrderBy(c => c.depth)) cam.Render();
            inEndOfFrame = true;
            foreach (var c in coroutines.ToList())
                if (!c.done && c.endOfFrame && Time.frameCount >= c.readyFrame) Step(c);
            inEndOfFrame = false;
            coroutines.RemoveAll(c => c.done);
            // Deferred Destroy takes effect here, after the cameras have rendered and the
            // end-of-frame coroutines have run. Unity documents that it completes before
            // rendering.
            foreach (var d in destroyQueue.ToList())
            {
                if (d.due > Time.time) continue;
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            ScreenCapture.EndOfFrame();
        }

        static void Call(string method)
        {
            foreach (var b in Behaviours())
                if (b.started && b.isActiveAndEnabled) Invoke(b, method, null);
        }

        /// <summary>Runs a coroutine up to its next yield and notes what it waits for.</summary>
        internal static void Step(Coroutine c)
        {
            if (c.done) return;
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { c.done = true; return; }
            object y = c.routine.Current;
            c.endOfFrame = y is WaitForEndOfFrame;
            c.readyFrame = Time.frameCount + (c.endOfFrame && !inEndOfFrame ? 0 : 1);
            c.readyTime = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        /// <summary>Calls a script's method by name, whatever its access, as the engine does; errors are logged.</summary>
        internal static void Invoke(MonoBehaviour b, string name, object arg)
        {
            MethodInfo m = Find(b.GetType(), name, arg == null ? 0 : 1) ?? (arg != null ? Find(b.GetType(), name, 0) : null);
            if (m == null) return;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static MethodInfo Find(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                if (found != null) break;
            }
            return methods[(type, name, args)] = found;
        }

        /// <summary>Awake once, then OnEnable, for a script whose object is active.</summary>
        internal static void Activate(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Invoke(b, "Awake", null);
            }
            if (b.enabled && b.gameObject.activeInHierarchy) Invoke(b, "OnEnable", null);
        }

        /// <summary>Tells the scripts under an object that became active or inactive in the hierarchy.</summary>
        internal static void Propagate(GameObject go, bool nowActive)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (nowActive) Activate(b);
                else
                {
                    if (b.awoken && b.enabled) Invoke(b, "OnDisable", null);
                    foreach (var c in coroutines) if (c.owner == b) c.done = true;
                }
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Propagate(child.gameObject, nowActive);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj) destroyQueue.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                go.transform.parentT?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component comp)
            {
                comp.gameObject.components.Remove(comp);
                DestroyComponent(comp);
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.awoken && b.isActiveAndEnabled) Invoke(b, "OnDisable", null);
                if (b.awoken) Invoke(b, "OnDestroy", null);
                foreach (var co in coroutines) if (co.owner == b) co.done = true;
            }
            c.destroyed = true;
        }

        /// <summary>
        /// Copies a whole hierarchy with its components; references inside the copied hierarchy
        /// point at the copies. Returns the map from each original to its copy.
        /// </summary>
        internal static Dictionary<Object, Object> CloneHierarchy(GameObject source, Transform parent, (Vector3 pos, Quaternion rot)? pose)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyObjects(source, map);
            root.name = source.name + "(Clone)";
            if (parent == null && pose == null) pose = (source.transform.position, source.transform.rotation);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) Serialization.CopyFields(from, pair.Value, map);
            root.transform.SetParent(parent, false);
            if (pose != null)
            {
                root.transform.position = pose.Value.pos;
                root.transform.rotation = pose.Value.rot;
            }
            if (root.activeInHierarchy) Propagate(root, true);
            return map;
        }

        static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, activeSelfField = source.activeSelf };
            map[source] = copy;
            foreach (var c in source.components)
            {
                if (c is Transform t)
                {
                    if (t is RectTransform rt) copy.AddComponent<RectTransform>().sizeDelta = rt.sizeDelta;
                    copy.transform.CopyPose(t);
                    map[t] = copy.transform;
                    continue;
                }
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(nc);
                map[c] = nc;
            }
            foreach (var child in source.transform.children)
            {
                GameObject cc = CopyObjects(child.gameObject, map);
                cc.transform.parentT = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }
    }

    /// <summary>The engine's rules for which fields it serializes, copies and fills.</summary>
    internal static class Serialization
    {
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || IsEngineType(t)))
                        yield return f;
        }

        static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static bool IsSerializableClass(Type t) =>
            t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsArray && t.IsSerializable
            && !typeof(Delegate).IsAssignableFrom(t) && !IsList(t);

        /// <summary>Gives a new script's own null array, List and serializable-class fields empty values.</summary>
        internal static void FillEmpty(Component c)
        {
            if (IsEngineType(c.GetType())) return;
            foreach (var f in Fields(c.GetType()))
            {
                if (IsEngineType(f.DeclaringType) || f.GetValue(c) != null) continue;
                Type t = f.FieldType;
                if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t) || IsSerializableClass(t)) f.SetValue(c, Activator.CreateInstance(t, true));
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                case IList l when IsList(v.GetType()):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in l) nl.Add(CopyValue(item, map));
                    return nl;
            }
            if (!IsSerializableClass(v.GetType())) return v;
            object n = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, n, map);
            return n;
        }
    }

    public static class Time
    {
        static float fixedAccumulator;
        static bool inFixedStep;
        static float frameDelta;
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;

        internal static void Reset()
        {
            time = 0; frameDelta = 0; fixedAccumulator = 0; frameCount = 0;
            timeScale = 1f; fixedDeltaTime = 0.02f; inFixedStep = false;
        }

        internal static void BeginFrame(float length)
        {
            frameCount++;
            frameDelta = length * timeScale;
            time += frameDelta;
            fixedAccumulator += frameDelta;
        }

        internal static bool TakeFixedStep()
        {
            // Every owed fixed step runs in this frame with no cap. Unity limits them through
            // Time.maximumDeltaTime, which this stub lacks.
            if (fixedDeltaTime <= 0 || fixedAccumulator < fixedDeltaTime - 1e-6f) return false;
            fixedAccumulator -= fixedDeltaTime;
            inFixedStep = true;
            return true;
        }

        internal static void EndFixedStep() => inFixedStep = false;
    }

    /// <summary>
    /// Only six keys exist here, numbered from 0. Unity's KeyCode has many more, with Escape at 27
    /// and Space at 32.
    /// </summary>
    public enum KeyCode { Space, Escape, LeftArrow, RightArrow, UpArrow, DownArrow }

    /// <summary>The keyboard and mouse stand-in: the host presses a key for the next frame.</summary>
    public static class Input
    {
        static HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static void PressKey(KeyCode key) => queued.Add(key);

        internal static void Reset() { queued.Clear(); down.Clear(); }

        internal static void BeginFrame()
        {
            down = queued;
            queued = new HashSet<KeyCode>();
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// This is true only in the one frame after PressKey, since keys are never held here.
        /// Unity's anyKey stays true while any key or mouse button is held down.
        /// </summary>
        public static bool anyKey => down.Count > 0;
        /// <summary>
        /// This is always 0 here. Unity counts the touches on the screen in the current frame.
        /// </summary>
        public static int touchCount => 0;
        /// <summary>The stand-in's mouse does not move, so its axes stay at rest.</summary>
        public static float GetAxis(string axisName) => 0f;
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Application.Emit(message, LogType.Log);
        public static void LogWarning(object message) => Application.Emit(message, LogType.Warning);
        public static void LogError(object message) => Application.Emit(message, LogType.Error);
        public static void LogException(Exception e) => Application.Emit(e, LogType.Exception);
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>The player's folders; the host may point them elsewhere.</summary>
        public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets");
        /// <summary>
        /// This is settable here, unlike Unity, where dataPath and persistentDataPath are
        /// read-only.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "persistent");
        /// <summary>
        /// This is always false here. Unity gives true when the code runs inside the Editor.
        /// </summary>
        public static bool isEditor => false;

        internal static void Emit(object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            logMessageReceived?.Invoke(text, (message as Exception)?.StackTrace ?? "", type);
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
