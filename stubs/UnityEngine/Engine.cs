// Stand-in for the Unity engine: the host side. It loads the scenes that a host registered, runs the
// frame loop (FixedUpdate and physics in 0.02 s steps, Start, Update, coroutines, invokes, LateUpdate,
// destruction, scene changes) and takes the host's input. Not Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static bool loading;
        internal static int pendingScene = -1, activeScene = -1;
        internal static float levelLoadTime, fixedAccumulator;
        static long frame;

        /// The host clock: seconds of frames run since Reset, whatever the time scale.
        public static float clock { get; private set; }
        /// Errors logged and exceptions thrown by scripts (the engine logs them and goes on, as Unity does).
        public static readonly List<string> errors = new List<string>();
        public static Action<string> Output = Console.WriteLine;

        internal static void Print(string line) { Output(string.Format(CultureInfo.InvariantCulture, "[{0,6:F2}] {1}", clock, line)); }
        internal static string SceneName(int index) { return scenes.ContainsKey(index) ? scenes[index].Key : null; }
        internal static IEnumerable<GameObject> SceneObjects() { return all.Where(g => !g.destroyed && !g.inPrefab).ToArray(); }

        public static void RegisterScene(int buildIndex, string name, Action build) { scenes[buildIndex] = new KeyValuePair<string, Action>(name, build); }

        /// Clears every object, scheduled call, clock, input and the time scale.
        public static void Reset()
        {
            foreach (GameObject g in all.ToArray()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            all.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); errors.Clear();
            Input.axes.Clear(); Input.down.Clear(); Input.mouse = Input.mouseDown = false;
            Time.timeScale = 1f; Time.time = 0f; clock = 0f; levelLoadTime = 0f; fixedAccumulator = 0f;
            AudioListener.volume = 1f;
            activeScene = -1; pendingScene = -1;
        }

        /// Marks an object built by a scene builder as a prefab: kept out of the scene, copied by Instantiate.
        public static GameObject Prefab(GameObject g)
        {
            g.isPrefab = true;
            return g;
        }

        public static void LoadScene(int buildIndex)
        {
            foreach (GameObject g in SceneObjects()) if (g.transform.parent == null) g.DestroyNow();
            all.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            activeScene = buildIndex;
            levelLoadTime = Time.time;
            Print("Loading scene " + buildIndex + " (" + SceneName(buildIndex) + ")");
            loading = true;
            try { scenes[buildIndex].Value(); }
            finally { loading = false; }
            foreach (GameObject g in SceneObjects().Where(g => g.transform.parent == null))
                foreach (Component c in Scripts(g, true)) Activate(c);
        }

        // Host input: set before a frame.
        public static void PressKey(KeyCode key) { Input.down.Add(key); }
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void SetMouse(bool pressed, Vector3 position)
        {
            Input.mousePosition = position;
            if (pressed && !Input.mouse) Input.mouseDown = true;
            Input.mouse = pressed;
        }

        public static void Run(float seconds)
        {
            float end = clock + seconds - 1e-4f;
            while (clock < end) Frame(0.02f);
        }

        public static void Frame(float dt)
        {
            frame++;
            clock += dt;
            Time.unscaledDeltaTime = dt;
            float scaled = dt * Time.timeScale;
            Time.time += scaled;
            fixedAccumulator += scaled;
            while (fixedAccumulator >= 0.02f - 1e-6f)
            {
                fixedAccumulator -= 0.02f;
                Time.deltaTime = 0.02f;
                StartNew();
                foreach (MonoBehaviour s in LiveScripts()) if (s.started) Call(s, "FixedUpdate");
                Physics.Step(0.02f);
            }
            Time.deltaTime = scaled;
            StartNew();
            foreach (MonoBehaviour s in LiveScripts()) if (s.started) Call(s, "Update");
            RunInvokes();
            foreach (Coroutine c in coroutines.ToArray()) if (!c.done && c.frame < frame && Time.time >= c.resumeAt - 1e-5f) Step(c);
            coroutines.RemoveAll(c => c.done);
            NavMeshAgent.StepAll(scaled);
            foreach (MonoBehaviour s in LiveScripts()) if (s.started) Call(s, "LateUpdate");
            foreach (KeyValuePair<float, Object> d in destroyQueue.Where(d => Time.time >= d.Key - 1e-5f).ToArray())
            {
                destroyQueue.Remove(d);
                d.Value.DestroyNow();
            }
            Input.down.Clear(); Input.mouseDown = false;
            if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; LoadScene(s); }
        }

        // New scripts start before the next fixed step or Update, whichever comes first, as in Unity.
        static void StartNew()
        {
            foreach (MonoBehaviour s in LiveScripts()) if (!s.started && s.isActiveAndEnabled) { s.started = true; Call(s, "Start"); }
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.at - 1e-5f || !i.owner.gameObject.activeInHierarchy) continue;
                if (i.repeat > 0f) i.at += i.repeat; else invokes.Remove(i);
                Call(i.owner, i.method);
            }
        }

        static List<MonoBehaviour> LiveScripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject g in all.ToArray())
                if (g.activeInHierarchy && !g.inPrefab)
                    foreach (Component c in g.components.ToArray())
                    {
                        MonoBehaviour m = c as MonoBehaviour;
                        if (m != null && m.enabled && m.awoken) list.Add(m);
                    }
            return list;
        }

        internal static List<Component> Scripts(GameObject g, bool onlyLive)
        {
            List<Component> list = new List<Component>();
            GameObject.Walk(g.transform, t => { if (!onlyLive || t.gameObject.live) list.AddRange(t.gameObject.components.OfType<MonoBehaviour>()); });
            return list;
        }

        internal static void Activate(Component c)
        {
            MonoBehaviour m = c as MonoBehaviour;
            if (m == null || m.destroyed || !m.gameObject.live) return;
            if (!m.awoken) { m.awoken = true; Call(m, "Awake"); }
            if (m.enabled && !m.onEnableCalled && !m.destroyed) { m.onEnableCalled = true; Call(m, "OnEnable"); }
        }

        internal static void Deactivate(Component c)
        {
            MonoBehaviour m = c as MonoBehaviour;
            if (m == null) return;
            if (!m.gameObject.activeInHierarchy || m.destroyed) foreach (Coroutine co in coroutines) if (co.owner == m) co.done = true;
            if (m.onEnableCalled) { m.onEnableCalled = false; Call(m, "OnDisable"); }
        }

        internal static void Step(Coroutine c)
        {
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
            c.frame = frame;
            c.resumeAt = 0f;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); c.done = true; return; }
            if (!more) { c.done = true; return; }
            // The scripts yield a WaitForSeconds or null (a frame).
            WaitForSeconds w = c.routine.Current as WaitForSeconds;
            // Any yielded value other than WaitForSeconds, such as a Coroutine from a nested
            // StartCoroutine, WaitForFixedUpdate or WaitForEndOfFrame, resumes on the next frame's
            // pass here. Unity instead waits for the nested coroutine to finish, for the next
            // fixed step, or for the end of the frame.
            if (w != null) c.resumeAt = Time.time + w.seconds;
        }

        internal static void Send(GameObject g, string name, object arg, bool hasArg)
        {
            // The GameObject's own active state is not checked here, so a message reaches an
            // inactive object's enabled scripts; Unity does not send messages to inactive objects.
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().Where(m => m.enabled).ToArray())
            {
                MethodInfo mi = Method(m.GetType(), name);
                if (mi != null) Invoke(m, mi, mi.GetParameters().Length == 1 ? new[] { hasArg ? arg : null } : new object[0]);
            }
        }

        internal static void Call(Object target, string name, params object[] args)
        {
            MethodInfo mi = Method(target.GetType(), name);
            if (mi != null && mi.GetParameters().Length == args.Length) Invoke(target, mi, args);
        }

        static void Invoke(Object target, MethodInfo mi, object[] args)
        {
            try
            {
                object r = mi.Invoke(target, args);
                if (r is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)r);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static void Report(Exception e)
        {
            errors.Add(e.ToString());
            Print(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo mi;
            if (methods.TryGetValue(key, out mi)) return mi;
            for (Type t = type; t != null && mi == null; t = t.BaseType)
                mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            methods[key] = mi;
            return mi;
        }
    }
}
