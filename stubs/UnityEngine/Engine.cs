// Stand-in for the Unity player loop, driven by the host (example/ and tests/): scenes built by
// registered builders, object lifetime, engine messages by name, coroutines, Invoke and a frame
// clock that advances game time by a fixed step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The clock moves only when the host calls Frame or Run, and every frame adds exactly
    /// FrameTime to Time.time and deltaTime, unlike Unity, where deltaTime follows the real time
    /// each frame took.
    /// </summary>
    public static class Engine
    {
        /// <summary>Game seconds each frame advances.</summary>
        public static float FrameTime = 1f / 30f;
        /// <summary>Folder of the saved data (PlayerPrefs).</summary>
        public static string DataPath = ".";
        /// <summary>Folder that Resources.Load reads; the Resources folder beside the build.</summary>
        public static string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>False once Application.Quit has run.</summary>
        public static bool Running = true;
        /// <summary>The host's view of every log line and every exception thrown out of an engine message.</summary>
        public static Action<string, string, LogType> LogHandler;

        internal static Application.LogCallback GameLogCallback;
        internal static List<GameObject> Objects = new List<GameObject>();
        private static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static List<Coroutine> coroutines = new List<Coroutine>();
        private static List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        private static List<(float time, Action action)> later = new List<(float, Action)>();
        private static List<Object> destroyQueue = new List<Object>();
        private static List<MonoBehaviour> awaitingLoad = new List<MonoBehaviour>();
        private static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        private static string pendingLevel;
        private static bool loading;

        public static void RegisterScene(string name, Action builder)
        {
            scenes[name] = builder;
        }

        /// <summary>Loads the first scene and starts the loop.</summary>
        public static void Boot(string sceneName)
        {
            Running = true;
            LoadLevelNow(sceneName);
        }

        /// <summary>Runs the frames of that much game time, or until the game quits.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && Running; i++)
                Frame();
        }

        public static void Frame()
        {
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            Time.frameCount++;

            foreach (MonoBehaviour mb in ActiveBehaviours())
            {
                if (mb.awoken && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    Send(mb, "Start", null, false);
                }
            }
            foreach (MonoBehaviour mb in ActiveBehaviours())
            {
                if (mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    Send(mb, "Update", null, false);
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.lastStepFrame != Time.frameCount && co.Ready())
                    co.Step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var call in invokes.ToArray())
            {
                if (call.time <= Time.time + 0.0001f)
                {
                    invokes.Remove(call);
                    if (!call.target.destroyed)
                        Send(call.target, call.method, null, false);
                }
            }
            foreach (var call in later.ToArray())
            {
                if (call.time <= Time.time + 0.0001f)
                {
                    later.Remove(call);
                    try
                    {
                        call.action();
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                    }
                }
            }

            foreach (Object obj in destroyQueue.ToArray())
                DestroyNow(obj);
            destroyQueue.Clear();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadLevelNow(level);
            }
            Input.EndFrame();
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                        list.Add(mb);
                }
            }
            return list;
        }

        internal static void LoadLevel(string name)
        {
            pendingLevel = name;
        }

        public static void LoadLevelNow(string name)
        {
            Action builder;
            if (!scenes.TryGetValue(name, out builder))
                throw new ArgumentException("No scene named " + name + " is registered.");
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.transform.parent == null && !go.dontDestroyOnLoad)
                    DestroyNow(go);
            }
            Application.loadedLevelName = name;
            loading = true;
            try
            {
                builder();
            }
            finally
            {
                loading = false;
            }
            // No OnLevelWasLoaded message is sent after a scene is built, unlike Unity 4, which
            // sends it to the active objects once a level has loaded.
            MonoBehaviour[] loaded = awaitingLoad.ToArray();
            awaitingLoad.Clear();
            foreach (MonoBehaviour mb in loaded)
            {
                if (!mb.destroyed && !mb.awoken && mb.gameObject.activeInHierarchy)
                    Enable(mb);
            }
        }

        private static void Enable(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake", null, false);
            }
            if (!mb.destroyed)
                Send(mb, "OnEnable", null, false);
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.isAsset)
                return;
            if (loading)
                awaitingLoad.Add(mb);
            else if (c.gameObject.activeInHierarchy)
                Enable(mb);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (loading || go.isAsset)
                return;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed)
                    continue;
                if (nowActive)
                    Enable(mb);
                else if (mb.awoken)
                {
                    Send(mb, "OnDisable", null, false);
                    StopCoroutines(mb, null);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                    ActivationChanged(child.gameObject, nowActive);
            }
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj == null)
                return;
            if (immediate)
                DestroyNow(obj);
            else if (!destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray())
                    DestroyComponent(c);
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                Objects.Remove(go);
            }
            else if (component != null)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
                obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken && !mb.destroyed)
            {
                if (mb.gameObject.activeInHierarchy)
                    Send(mb, "OnDisable", null, false);
                Send(mb, "OnDestroy", null, false);
                StopCoroutines(mb, null);
                invokes.RemoveAll(i => i.target == mb);
            }
            c.destroyed = true;
        }

        /// <summary>
        /// The method of that name, public or private, on the type or a base type; one taking an
        /// argument is preferred when there is one to give.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            var key = (type, name, withArgument);
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            MethodInfo fallback = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                        continue;
                    int count = m.GetParameters().Length;
                    if (count == (withArgument ? 1 : 0))
                    {
                        found = m;
                        break;
                    }
                    if (count <= 1 && fallback == null)
                        fallback = m;
                }
            }
            found = found ?? fallback;
            methods[key] = found;
            return found;
        }

        /// <summary>
        /// Delivers an engine message or SendMessage; an exception it throws is logged, not passed on.
        /// </summary>
        internal static bool Send(Component target, string name, object value, bool hasValue)
        {
            if (!(target is MonoBehaviour))
                return false;
            MethodInfo method = FindMethod(target.GetType(), name, hasValue);
            if (method == null)
                return false;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            catch (TargetInvocationException ex)
            {
                LogException(ex.InnerException);
            }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.routine = routine;
            co.methodName = methodName;
            coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == (object)owner && (methodName == null || co.methodName == methodName))
                    co.done = true;
            }
        }

        /// <summary>Runs a stand-in's answer in a later frame, after that much game time.</summary>
        internal static void After(float delay, Action action)
        {
            later.Add((Time.time + delay, action));
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add((target, method, Time.time + delay));
        }

        internal static void CancelInvoke(MonoBehaviour target)
        {
            invokes.RemoveAll(i => i.target == target);
        }

        /// <summary>Sends OnApplicationPause to every active behaviour; saved preferences are written after it on pause.</summary>
        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
            if (paused)
                PlayerPrefs.Save();
        }

        internal static void Quit()
        {
            if (!Running)
                return;
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
            Running = false;
        }

        private static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour mb in ActiveBehaviours())
            {
                if (!mb.destroyed)
                    Send(mb, message, value, value != null);
            }
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            if (LogHandler != null)
                LogHandler(condition, stackTrace, type);
            if (GameLogCallback != null)
                GameLogCallback(condition, stackTrace, type);
        }

        /// <summary>
        /// Logs an exception with its trace; the reflection frames of a message call, which change
        /// after its first calls, are left out, so one call gives one trace.
        /// </summary>
        internal static void LogException(Exception ex)
        {
            string[] frames = (ex.StackTrace ?? string.Empty).Split('\n');
            string trace = string.Join("\n", Array.FindAll(frames, f => !f.Contains(" System.Reflection.") && !f.Contains(" InvokeStub_")));
            Log(ex.GetType().Name + ": " + ex.Message, trace, LogType.Exception);
        }
    }
}
