// Stand-in for the Unity engine's player loop: scene loading, the MonoBehaviour lifecycle (Awake, OnEnable, Start,
// FixedUpdate at 0.02 s, Update, OnDisable, OnDestroy, OnLevelWasLoaded), coroutines, Time and Application.
// Engine is the host's side: it registers scene builders and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Always 0.02 and read-only in this stub; Unity lets scripts set fixedDeltaTime to change
        /// the fixed step.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback logCallback;

        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel { get; internal set; }

        public static void LoadLevel(string name)
        {
            Engine.pendingLevel = name;
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            logCallback = handler;
        }
    }

    public static class Engine
    {
        /// <summary>Real seconds per frame: one FixedUpdate per frame at time scale 1.</summary>
        public const float FrameTime = 0.02f;

        static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        static readonly List<string> SceneOrder = new List<string>();
        static readonly List<Object> DestroyQueue = new List<Object>();
        static readonly Dictionary<string, MethodInfo> Methods = new Dictionary<string, MethodInfo>();
        static bool _loading;
        static float _fixedAccumulator;
        internal static string pendingLevel;

        /// <summary>Errors that scripts threw; the engine logs them and goes on, as Unity does.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static void RegisterScene(string name, Action build)
        {
            if (!Scenes.ContainsKey(name))
            {
                SceneOrder.Add(name);
            }
            Scenes[name] = build;
        }

        /// <summary>Loads a scene now (the host's start); scripts use Application.LoadLevel.</summary>
        public static void LoadLevel(string name)
        {
            pendingLevel = null;
            foreach (var go in Objects.Where(o => !o.persistent && o.transform.parent == null).ToList())
            {
                DestroyNow(go);
            }
            Objects.RemoveAll(o => o.destroyed);
            Application.loadedLevelName = name;
            // The index is the scene's place in the order scenes were registered, where Unity
            // gives its index in the build settings.
            Application.loadedLevel = SceneOrder.IndexOf(name);
            Action build;
            if (!Scenes.TryGetValue(name, out build))
            {
                // An unknown name throws, also out of Frame for a deferred Application.LoadLevel;
                // Unity instead logs an error that the level is not in the build settings and
                // keeps the current scene.
                throw new ArgumentException("No scene named " + name);
            }
            _loading = true;
            try
            {
                build();
            }
            finally
            {
                _loading = false;
            }
            foreach (var go in LiveObjects().Where(o => o.transform.parent == null).ToList())
            {
                Activate(go);
            }
            foreach (var b in Behaviours())
            {
                Invoke(b, "OnLevelWasLoaded", Application.loadedLevel);
            }
        }

        /// <summary>Forgets every object, scene and time value (a fresh player).</summary>
        public static void Reset()
        {
            foreach (var go in Objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            Objects.Clear();
            Scenes.Clear();
            SceneOrder.Clear();
            DestroyQueue.Clear();
            Errors.Clear();
            pendingLevel = null;
            _fixedAccumulator = 0;
            Time.time = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Application.loadedLevelName = null;
        }

        public static void Run(float seconds)
        {
            for (var i = 0; i < Math.Round(seconds / FrameTime); i++)
            {
                Frame();
            }
        }

        /// <summary>The player quits: OnApplicationQuit on each active script that has one, then PlayerPrefs are written.</summary>
        public static void Quit()
        {
            foreach (var b in Behaviours().Where(b => b.isActiveAndEnabled))
            {
                Invoke(b, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }

        /// <summary>Runs the handlers of a tap or release; a script error in them is logged and the game goes on.</summary>
        internal static void Act(MonoBehaviour b, string action, Action run)
        {
            try
            {
                run();
            }
            catch (Exception e)
            {
                Fail(b, action, e);
            }
        }

        /// <summary>Runs frames until the condition holds or the seconds of real time pass; true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            for (var i = 0; i < seconds / FrameTime; i++)
            {
                if (condition())
                {
                    return true;
                }
                Frame();
            }
            return condition();
        }

        public static void Frame()
        {
            Time.frameCount++;
            // Each frame takes exactly FrameTime real seconds here, so unscaledDeltaTime is
            // constant; Unity measures the real time of every frame.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;

            foreach (var b in Behaviours().Where(b => !b.startCalled))
            {
                if (b.isActiveAndEnabled && !b.startCalled)
                {
                    b.startCalled = true;
                    Invoke(b, "Start");
                }
            }

            _fixedAccumulator += Time.deltaTime;
            var frameDelta = Time.deltaTime;
            // Time.time is not advanced for fixed steps, so during FixedUpdate it still reads the
            // previous frame's time, unlike Unity, where Time.time inside FixedUpdate returns
            // Time.fixedTime.
            while (_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (var b in Behaviours())
                {
                    if (b.isActiveAndEnabled && b.startCalled)
                    {
                        Invoke(b, "FixedUpdate");
                    }
                }
                Physics.Step();
            }
            Time.deltaTime = frameDelta;
            Time.time += frameDelta;

            foreach (var b in Behaviours())
            {
                if (b.isActiveAndEnabled && b.startCalled)
                {
                    Invoke(b, "Update");
                }
            }
            foreach (var b in Behaviours())
            {
                foreach (var c in b.coroutines.ToList())
                {
                    if (!c.done && b.owner.activeInHierarchy && c.lastFrame != Time.frameCount && IsReady(c))
                    {
                        Step(b, c);
                    }
                }
            }
            // LateUpdate is never called in this stub; Unity calls it after Update and after the
            // coroutine steps each frame.
            foreach (var go in LiveObjects().Where(o => o.activeInHierarchy).ToList())
            {
                foreach (var c in go.components.ToList())
                {
                    c.EngineUpdate(Time.deltaTime);
                }
            }

            foreach (var o in DestroyQueue.ToList())
            {
                DestroyNow(o);
            }
            DestroyQueue.Clear();
            Objects.RemoveAll(o => o.destroyed);

            if (pendingLevel != null)
            {
                LoadLevel(pendingLevel);
            }
        }

        static bool IsReady(Coroutine c)
        {
            var other = c.waitingFor as Coroutine;
            if (other != null)
            {
                return other.done;
            }
            return c.waitingFor is WaitForSeconds ? Time.time >= c.resumeTime : true;
        }

        internal static void Step(MonoBehaviour owner, Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            c.waitingFor = null;
            try
            {
                while (c.stack.Count > 0 && !c.done)
                {
                    var top = c.stack.Peek();
                    if (!top.MoveNext())
                    {
                        c.stack.Pop();
                        continue;
                    }
                    var yielded = top.Current;
                    if (yielded is IEnumerator)
                    {
                        c.stack.Push((IEnumerator)yielded);
                        continue;
                    }
                    var wait = yielded as WaitForSeconds;
                    if (wait != null)
                    {
                        c.resumeTime = Time.time + wait.seconds;
                    }
                    c.waitingFor = yielded;
                    return;
                }
            }
            catch (Exception e)
            {
                Fail(owner, "coroutine", e);
            }
            c.done = true;
            owner.coroutines.Remove(c);
        }

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return Objects.Where(o => o.IsLive).ToList();
        }

        internal static IEnumerable<Component> LiveComponents(Type type)
        {
            return LiveObjects().Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.Where(c => !c.destroyed && type.IsInstanceOfType(c))).ToList();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return LiveObjects().SelectMany(o => o.components.OfType<MonoBehaviour>().Where(b => !b.destroyed)).ToList();
        }

        /// <summary>Behaviours of the hierarchy under go that are in an active hierarchy now.</summary>
        internal static List<MonoBehaviour> ActiveBehaviours(GameObject go)
        {
            if (!go.IsLive || _loading)
            {
                return new List<MonoBehaviour>();
            }
            return go.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.owner.activeInHierarchy && !b.destroyed).ToList();
        }

        internal static void ActivationChanged(GameObject go, List<MonoBehaviour> before)
        {
            if (!go.IsLive || _loading)
            {
                return;
            }
            var after = ActiveBehaviours(go);
            foreach (var b in before.Except(after))
            {
                if (b.enabled && b.awakeCalled)
                {
                    Invoke(b, "OnDisable");
                }
                b.StopAllCoroutines();
            }
            foreach (var b in after.Except(before))
            {
                AwakeAndEnable(b);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            var b = behaviour as MonoBehaviour;
            if (b == null || _loading || !b.owner.IsLive || !b.owner.activeInHierarchy || !b.awakeCalled)
            {
                return;
            }
            Invoke(b, b.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void ComponentAdded(Component c)
        {
            var b = c as MonoBehaviour;
            if (b != null && !_loading && b.owner.IsLive && b.owner.activeInHierarchy)
            {
                AwakeAndEnable(b);
            }
        }

        /// <summary>Awake and OnEnable for every behaviour of an active hierarchy that has not woken yet.</summary>
        internal static void Activate(GameObject root)
        {
            if (_loading || !root.IsLive)
            {
                return;
            }
            foreach (var b in ActiveBehaviours(root))
            {
                if (!b.awakeCalled)
                {
                    AwakeAndEnable(b);
                }
            }
        }

        static void AwakeAndEnable(MonoBehaviour b)
        {
            if (!b.awakeCalled)
            {
                b.awakeCalled = true;
                Invoke(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.owner.activeInHierarchy)
            {
                Invoke(b, "OnEnable");
            }
        }

        internal static void QueueDestroy(Object o)
        {
            if (!DestroyQueue.Contains(o))
            {
                DestroyQueue.Add(o);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            var go = o as GameObject;
            if (go == null)
            {
                var c = (Component)o;
                var b = c as MonoBehaviour;
                if (b != null && go == null)
                {
                    EndBehaviour(b);
                }
                c.destroyed = true;
                c.owner.components.Remove(c);
                return;
            }
            foreach (var child in go.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                EndBehaviour(b);
            }
            foreach (var c in go.components)
            {
                c.destroyed = true;
            }
            if (go.transform.parent != null && !go.transform.parent.destroyed)
            {
                go.transform.parent.children.Remove(go.transform);
            }
            go.destroyed = true;
        }

        static void EndBehaviour(MonoBehaviour b)
        {
            if (b.awakeCalled && b.owner.IsLive)
            {
                if (b.enabled && b.owner.activeInHierarchy)
                {
                    Invoke(b, "OnDisable");
                }
                Invoke(b, "OnDestroy");
            }
            b.StopAllCoroutines();
        }

        /// <summary>Calls a script's message method (public or not, declared anywhere in its classes) if it has one.</summary>
        internal static void Invoke(MonoBehaviour b, string method, params object[] args)
        {
            var type = b.GetType();
            var key = type.FullName + "." + method + "/" + args.Length;
            MethodInfo info;
            if (!Methods.TryGetValue(key, out info))
            {
                for (var t = type; t != null && info == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                }
                Methods[key] = info;
            }
            if (info == null)
            {
                return;
            }
            try
            {
                // Any message method that returns an IEnumerator is started as a coroutine here,
                // Awake and Update included, where Unity reports an error for those and runs only
                // messages such as Start as coroutines.
                var result = info.Invoke(b, args);
                if (result is IEnumerator)
                {
                    b.StartCoroutine((IEnumerator)result);
                }
            }
            catch (TargetInvocationException e)
            {
                Fail(b, method, e.InnerException);
            }
        }

        static void Fail(MonoBehaviour b, string method, Exception e)
        {
            var text = e.GetType().Name + ": " + e.Message + " in " + b.GetType().Name + "." + method + " (" + b.name + ")";
            Errors.Add(text + "\n" + e.StackTrace);
            // Logged as an error message, where Unity logs a script's uncaught exception with
            // LogType.Exception and its stack trace.
            Debug.LogError(text);
        }
    }
}
