// Stand-in engine internals: the frame loop that a program or a test drives (Engine.Step/Run/Reset), the registry
// of live objects, deferred destruction, Invoke timers, scene loading, and the message dispatch by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<Transform> s_Roots = new List<Transform>();
        private static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        private static readonly List<Behaviour> s_PendingStart = new List<Behaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Object> s_Destroys = new List<Object>();
        private static readonly List<Invocation> s_Invokes = new List<Invocation>();
        private static int? s_PendingScene;

        private class Invocation
        {
            public MonoBehaviour Target;
            public string Method;
            public float Time;
        }

        // Builds a scene by its build index (the host registers scene 0's builder); SceneManager.LoadScene calls it.
        public static Action<int> SceneBuilder { get; set; }

        // Called at the start of each frame, before Start and Update (e.g. to feed input for the frame).
        public static event Action FrameStarted;

        // Called when the frame is complete.
        public static event Action FrameEnded;

        // True once Application.Quit was called.
        public static bool QuitRequested { get; internal set; }

        internal static bool InEndOfFrame { get; private set; }

        // Runs one simulated frame of FrameTime seconds (scaled by Time.timeScale).
        public static void Step()
        {
            Time.Advance(FrameTime);
            var started = FrameStarted;
            if (started != null) started();

            foreach (var b in s_PendingStart.ToArray())
            {
                s_PendingStart.Remove(b);
                b.RunStart();
            }
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Started && b.isActiveAndEnabled) Messages.Send(b, "Update");
            foreach (var inv in s_Invokes.ToArray())
            {
                if (inv.Time > Time.time) continue;
                s_Invokes.Remove(inv);
                if (Object.IsAlive(inv.Target)) Messages.Send(inv.Target, inv.Method);
            }
            foreach (var c in s_Coroutines.ToArray())
                if (c.IsReady(false)) c.Resume();
            foreach (var b in s_Behaviours.ToArray())
                if (b.isActiveAndEnabled) Messages.Send(b, "OnGUI");

            InEndOfFrame = true;
            foreach (var c in s_Coroutines.ToArray())
                if (c.IsReady(true)) c.Resume();
            InEndOfFrame = false;
            s_Coroutines.RemoveAll(c => c.m_Done);

            foreach (var d in s_Destroys.ToArray())
            {
                s_Destroys.Remove(d);
                Object.DestroyImmediate(d);
            }
            if (s_PendingScene.HasValue)
            {
                int scene = s_PendingScene.Value;
                s_PendingScene = null;
                LoadSceneNow(scene);
            }
            var ended = FrameEnded;
            if (ended != null) ended();
        }

        // Runs the frames of that much simulated time.
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 0.0001));
            for (int i = 0; i < frames; i++) Step();
        }

        // Clears every object, the clock, the scheduled work and the preferences in memory (the file is read again).
        public static void Reset()
        {
            foreach (var root in s_Roots.ToArray())
                if (Object.IsAlive(root)) Object.DestroyImmediate(root.gameObject);
            s_GameObjects.Clear();
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            s_Coroutines.Clear();
            s_Destroys.Clear();
            s_Invokes.Clear();
            s_PendingScene = null;
            QuitRequested = false;
            InEndOfFrame = false;
            Time.ResetClock();
            PlayerPrefs.ResetMemory();
        }

        // Sends OnApplicationFocus(focused) to every active script.
        public static void SendApplicationFocus(bool focused)
        {
            Broadcast("OnApplicationFocus", focused);
        }

        private static void Broadcast(string message, bool value)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Awoken && !b.m_Destroyed && b.gameObject.activeInHierarchy) Messages.Send(b, message, value);
        }

        // The scene's top-level objects, in order.
        public static GameObject[] GetRootGameObjects()
        {
            return s_Roots.Where(Object.IsAlive).Select(t => t.gameObject).ToArray();
        }

        // Awake and OnEnable of a new ScriptableObject.
        internal static void Awaken(ScriptableObject so)
        {
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return s_GameObjects.Where(Object.IsAlive).ToArray();
        }

        internal static List<Transform> Roots { get { return s_Roots; } }

        internal static void Register(GameObject go)
        {
            s_GameObjects.Add(go);
            s_Roots.Add(go.transform);
        }

        internal static void Unregister(GameObject go)
        {
            s_GameObjects.Remove(go);
        }

        internal static void Register(Behaviour b)
        {
            s_Behaviours.Add(b);
        }

        internal static void Unregister(Behaviour b)
        {
            s_Behaviours.Remove(b);
            s_PendingStart.Remove(b);
        }

        internal static void Register(Coroutine c)
        {
            s_Coroutines.Add(c);
        }

        internal static void QueueStart(Behaviour b)
        {
            if (!s_PendingStart.Contains(b)) s_PendingStart.Add(b);
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!s_Destroys.Contains(obj)) s_Destroys.Add(obj);
        }

        internal static void ScheduleInvoke(MonoBehaviour target, string method, float delay)
        {
            s_Invokes.Add(new Invocation { Target = target, Method = method, Time = Time.time + delay });
        }

        internal static void RequestScene(int sceneBuildIndex)
        {
            s_PendingScene = sceneBuildIndex;
        }

        // Destroys every object not kept by DontDestroyOnLoad, then builds the scene.
        private static void LoadSceneNow(int sceneBuildIndex)
        {
            foreach (var root in s_Roots.ToArray())
                if (Object.IsAlive(root) && !root.gameObject.m_DontDestroyOnLoad) Object.DestroyImmediate(root.gameObject);
            var builder = SceneBuilder;
            if (builder == null)
            {
                Debug.LogError("Scene " + sceneBuildIndex + " couldn't be loaded: no scene builder is registered.");
                return;
            }
            try
            {
                builder(sceneBuildIndex);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    // Finds a script's message method by name: the most-derived declaration, private ones too.
    internal static class Messages
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Cache =
            new Dictionary<Type, Dictionary<string, MethodInfo>>();

        public static MethodInfo Find(Type type, string name, int parameters)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_Cache.TryGetValue(type, out methods))
                s_Cache[type] = methods = new Dictionary<string, MethodInfo>();
            MethodInfo method;
            string key = name + "/" + parameters;
            if (methods.TryGetValue(key, out method)) return method;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameters);
                if (method != null) break;
            }
            methods[key] = method;
            return method;
        }

        // Calls the message if the script has it; an exception it throws is logged and the frame goes on.
        public static object Send(Object target, string name, params object[] args)
        {
            var method = Find(target.GetType(), name, args.Length);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads the scene at the end of the current frame: every object not kept by DontDestroyOnLoad is destroyed
        // and the scene is built again by Engine.SceneBuilder.
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestScene(sceneBuildIndex);
        }

        public static Scene GetActiveScene()
        {
            return new Scene();
        }
    }

    // The one scene there is: its top-level objects, those kept by DontDestroyOnLoad among them, without the prefabs' holder.
    public struct Scene
    {
        public GameObject[] GetRootGameObjects()
        {
            return Engine.GetRootGameObjects().Where(go => go != Prefabs.Holder).ToArray();
        }
    }
}
