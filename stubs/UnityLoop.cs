// Stand-in for the game engine's player loop (UnityEngine): scenes by name, messages, Invoke,
// coroutines, destruction, time, Application, Debug, Screen and Input. Engine is the part the host
// drives: it registers the scenes it builds, loads one and runs frames on simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public float repeat;
        }

        public const float FrameTime = 0.02f;
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invocations = new List<Invocation>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool loading;
        internal static string pendingLevel;
        internal static string levelName = string.Empty;
        internal static float levelLoadTime;
        internal static long frameCount;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static bool Quit { get; private set; }

        // Clears every object, timer and input, sets the clock to 0 and loads the scene.
        public static void Reset(string scene)
        {
            foreach (GameObject o in objects.ToList()) DestroyNow(o);
            invocations.Clear();
            routines.Clear();
            destroyQueue.Clear();
            Time.time = 0f;
            Quit = false;
            Input.Clear();
            GUI.Clear();
            Time.timeScale = 1f;
            LoadLevel(scene);
        }

        public static void LoadLevel(string name)
        {
            foreach (GameObject o in objects.Where(o => !o.persistent).ToList()) DestroyNow(o);
            levelName = name;
            levelLoadTime = Time.time;
            int first = objects.Count;
            loading = true;
            try { Scenes[name](); }
            finally { loading = false; }
            foreach (GameObject o in objects.Skip(first).ToList()) Awaken(o);
        }

        // A prefab: kept out of the scene (not found, not run), only cloned.
        public static GameObject Prefab(GameObject o)
        {
            o.isPrefab = true;
            objects.Remove(o);
            return o;
        }

        public static IEnumerable<GameObject> Objects
        {
            get { return objects.Where(o => !o.destroyed); }
        }

        internal static void Awaken(GameObject o)
        {
            if (o.isPrefab) return;
            foreach (Component c in o.components.ToList()) Send(c, "Awake");
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime) && !Quit; i++) Frame();
        }

        public static void Frame()
        {
            // Each frame is one fixed step here. FixedUpdate runs exactly once, and deltaTime is
            // 0.02 times timeScale even when timeScale is 0. Unity instead varies deltaTime with
            // real frame time and skips FixedUpdate while timeScale is 0.
            Time.deltaTime = FrameTime * Time.timeScale;
            // Start also reaches disabled behaviours here, unlike Unity, which calls Start only
            // once a script is enabled.
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                if (Send(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
            }
            SendAll("FixedUpdate");
            Physics.Step(Time.deltaTime);
            SendAll("Update");
            foreach (Invocation i in invocations.Where(i => i.time <= Time.time).ToList())
            {
                if (i.repeat < 0 || i.target.destroyed) invocations.Remove(i);
                else i.time += i.repeat;
                if (!i.target.destroyed) Send(i.target, i.method);
            }
            Resume(false);
            SendAll("LateUpdate");
            GUI.BeginPass();
            SendAll("OnGUI");
            GUI.EndPass();
            Resume(true);
            Input.Clear();
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            Time.time += Time.deltaTime;
            frameCount++;
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadLevel(level);
            }
            if (Application.quitRequested) QuitNow();
        }

        // The host's mouse press on an object.
        public static void MouseDown(GameObject target)
        {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList()) Send(b, "OnMouseDown");
        }

        public static void QuitNow()
        {
            Application.quitRequested = false;
            if (Quit) return;
            SendAll("OnApplicationQuit");
            Quit = true;
        }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (!b.destroyed && b.enabled) Send(b, message);
        }

        // Calls a message by name; a script's exception is printed and the frame goes on.
        internal static object Send(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == message && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                methods[(type, message)] = m;
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { args.Length > 0 ? args[0] : null });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
                return null;
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToList())
            {
                if (c.done || c.owner.destroyed) { routines.Remove(c); continue; }
                if (c.waitingFor is Coroutine inner && !inner.done) continue;
                if (!endOfFrame && c.startFrame == frameCount) continue;
                if ((c.waitingFor is WaitForEndOfFrame) == endOfFrame) Step(c);
            }
        }

        // Runs a coroutine to its next yield: WaitForEndOfFrame waits for the frame's end, a nested
        // routine or Coroutine for its end, anything else (null, WWW) for the next frame (so a
        // routine started in this frame goes on in the next).
        internal static void Step(Coroutine c)
        {
            try
            {
                while (c.frames.Count > 0)
                {
                    IEnumerator top = c.frames.Peek();
                    if (!top.MoveNext()) { c.frames.Pop(); continue; }
                    if (top.Current is IEnumerator nested) { c.frames.Push(nested); continue; }
                    c.waitingFor = top.Current;
                    return;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            c.done = true;
            routines.Remove(c);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            obj.destroyed = true;
            if (obj is GameObject g)
            {
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime = Engine.FrameTime;
        public static float timeScale = 1f;

        public static float timeSinceLevelLoad
        {
            get { return time - Engine.levelLoadTime; }
        }
    }

    public static class Application
    {
        internal static bool quitRequested;

        public static string loadedLevelName
        {
            get { return Engine.levelName; }
        }

        // The scene is swapped at the end of the frame.
        public static void LoadLevel(string name)
        {
            Engine.pendingLevel = name;
        }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message == null ? "Null" : message.ToString());
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1024 by 768 here, unlike Unity, which reports the size of the
        /// actual window or display.
        /// </summary>
        public static int width = 1024;
        public static int height = 768;
    }

    // Keys and axes that the host sets hold for one frame.
    public static class Input
    {
        static HashSet<string> keys = new HashSet<string>(), lastKeys = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void SetKey(string name) { keys.Add(name); }
        public static void SetAxis(string name, float value) { axes[name] = value; }

        // A key set in two frames in a row is held, not pressed again.
        internal static void Clear()
        {
            lastKeys = keys;
            keys = new HashSet<string>();
            axes.Clear();
        }

        public static bool GetKeyDown(string name) { return keys.Contains(name) && !lastKeys.Contains(name); }

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float v) ? v : 0f;
        }

        /// <summary>
        /// Always false in this stub, unlike Unity, which reports the real mouse button. The host
        /// presses objects through Engine.MouseDown instead.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return false; }
    }

    public class WaitForEndOfFrame
    {
    }
}
