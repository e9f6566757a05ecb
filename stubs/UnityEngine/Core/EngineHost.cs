// Stand-in for the Unity player loop: keeps the live objects, calls the script messages (Awake, OnEnable,
// Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy) by reflection, runs coroutines and Invoke
// timers, destroys at the end of the frame and loads the registered scenes. Frames run on simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float repeat;
        }

        static List<GameObject> objects = new List<GameObject>();
        static List<Action> posted = new List<Action>();
        static List<InvokeEntry> invokes = new List<InvokeEntry>();
        static List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Action> sceneBindings = new Dictionary<string, Action>();
        static int loading;
        static float fixedTime;
        internal static bool buildingPrefab;
        internal static string pendingScene;
        internal static AsyncOperation pendingSceneOperation;
        internal static string activeScene = "";
        internal static int sceneHandle;

        public static float FrameDeltaTime = 1f / 60f;
        public static float FixedDeltaTime = 0.02f;
        public static string DataPath;
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static bool QuitRequested;
        public static event Action FixedStep;
        public static event Action EndOfFrame;
        /// <summary>Raised by Boot, so the stand-ins forget the state of the last run.</summary>
        public static event Action Booted;

        /// <summary>Readies the object a scene makes for a project type it needs, before that component is added.</summary>
        public static Action<GameObject, Type> PrepareSceneObject = (go, t) => { };

        internal static bool Loading
        {
            get { return loading > 0; }
        }

        /// <summary>Starts the engine afresh: no objects, time zero, persistent state in dataPath.</summary>
        public static void Boot(string dataPath = null)
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects = new List<GameObject>();
            posted = new List<Action>();
            invokes = new List<InvokeEntry>();
            toDestroy = new List<KeyValuePair<Object, float>>();
            Resources.cache.Clear();
            pendingScene = null;
            activeScene = "";
            QuitRequested = false;
            fixedTime = 0f;
            Time.Reset();
            DataPath = dataPath ?? Environment.GetEnvironmentVariable("GAME_DATA")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "football");
            Directory.CreateDirectory(DataPath);
            Booted?.Invoke();
        }

        /// <summary>A scene: build makes its root objects; bind, run once the loader has filled their references,
        /// sets what the scene file would (listeners of buttons and the like).</summary>
        public static void RegisterScene(string name, Action build, Action bind = null)
        {
            scenes[name] = build;
            sceneBindings[name] = bind;
        }

        /// <summary>Runs a given action at the start of the next frame.</summary>
        public static void Post(Action action)
        {
            posted.Add(action);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++)
            {
                Frame();
            }
        }

        public static void Wait(float seconds)
        {
            RunFrames(Mathf.Max(1, Mathf.CeilToInt(seconds / FrameDeltaTime)));
        }

        /// <summary>
        /// Only OnApplicationQuit is sent, and RunFrames then stops. No object is destroyed, so
        /// OnDisable and OnDestroy never follow. The Unity player, by contrast, destroys its
        /// objects after OnApplicationQuit, which sends both.
        /// </summary>
        public static void Quit()
        {
            foreach (Component c in AllComponents())
            {
                SendMessageTo(c, "OnApplicationQuit");
            }
            QuitRequested = true;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(go => !go.destroyed).ToArray();
        }

        static Component[] AllComponents()
        {
            return objects.Where(go => !go.destroyed).SelectMany(go => go.components).Where(c => !c.destroyed).ToArray();
        }

        static bool Running(Component c)
        {
            return !c.destroyed && c.awoken && c.IsEnabled && c.gameObject.activeInHierarchy;
        }

        static void Frame()
        {
            Time.Advance(FrameDeltaTime);
            if (pendingScene != null && (pendingSceneOperation == null || pendingSceneOperation.allowSceneActivation))
            {
                LoadPendingScene();
            }
            List<Action> actions = posted;
            posted = new List<Action>();
            foreach (Action action in actions)
            {
                Call(action);
            }
            // The fixed steps run before the Start pass below, so a component enabled for the
            // first time gets FixedUpdate before Start, while Unity calls Start first. The loop
            // also has no cap like Unity's Time.maximumDeltaTime: with a FrameDeltaTime of 1 and a
            // FixedDeltaTime of 0.02, about 50 FixedUpdate steps run in that one frame.
            while (fixedTime + FixedDeltaTime <= Time.time)
            {
                fixedTime += FixedDeltaTime;
                Time.inFixedStep = true;
                foreach (Component c in AllComponents().Where(Running))
                {
                    SendMessageTo(c, "FixedUpdate");
                    Call(c.EngineFixedUpdate);
                }
                Call(() => FixedStep?.Invoke());
                Time.inFixedStep = false;
            }
            foreach (Component c in AllComponents().Where(c => Running(c) && !c.started))
            {
                c.started = true;
                SendMessageTo(c, "Start");
            }
            foreach (Component c in AllComponents().Where(c => Running(c) && c.started))
            {
                SendMessageTo(c, "Update");
            }
            RunInvokes();
            foreach (MonoBehaviour m in AllComponents().OfType<MonoBehaviour>())
            {
                foreach (Coroutine co in m.coroutines.ToArray())
                {
                    Resume(co);
                }
            }
            foreach (Component c in AllComponents().Where(Running))
            {
                Call(c.EngineUpdate);
            }
            foreach (Component c in AllComponents().Where(c => Running(c) && c.started))
            {
                SendMessageTo(c, "LateUpdate");
            }
            Call(() => EndOfFrame?.Invoke());
            DestroyDue();
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (entry.target == null)
                {
                    invokes.Remove(entry);
                    continue;
                }
                if (Time.time + 1e-4f < entry.due || !invokes.Contains(entry))
                {
                    continue;
                }
                if (entry.repeat > 0f)
                {
                    entry.due += entry.repeat;
                }
                else
                {
                    invokes.Remove(entry);
                }
                MethodInfo method = FindMethod(entry.target.GetType(), entry.method, 0);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + entry.target.GetType().Name + "." + entry.method + " couldn't be called.");
                    continue;
                }
                Call(() => method.Invoke(entry.target, null));
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(e => ReferenceEquals(e.target, target) && (method == null || e.method == method));
        }

        /// <summary>Steps a coroutine on until it yields something that is not yet done.</summary>
        internal static void Resume(Coroutine co)
        {
            while (!co.done)
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    break;
                }
                if (co.waitingOn != null && !IsDone(co.waitingOn))
                {
                    return;
                }
                co.waitingOn = null;
                IEnumerator routine = co.stack.Peek();
                bool more = false;
                Call(() => more = routine.MoveNext());
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                    }
                    continue;
                }
                object current = routine.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingOn = current ?? NextFrame.Of(Time.frameCount);
                return;
            }
            co.owner.coroutines.Remove(co);
        }

        class NextFrame
        {
            public int frame;

            public static NextFrame Of(int frame)
            {
                return new NextFrame { frame = frame };
            }
        }

        static bool IsDone(object waitingOn)
        {
            switch (waitingOn)
            {
                case NextFrame n:
                    return Time.frameCount > n.frame;
                case Coroutine c:
                    return c.done;
                case AsyncOperation a:
                    return a.isDone;
                case CustomYieldInstruction y:
                    return !y.keepWaiting;
                default:
                    return true;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            string key = type.FullName + "." + name + "/" + parameterCount;
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsAbstract);
                }
                methods[key] = found;
            }
            return found;
        }

        /// <summary>Calls a script message on a component if its type has it, with or without the argument.</summary>
        public static void SendMessageTo(Object c, string method, object arg = null)
        {
            MethodInfo m = arg != null ? FindMethod(c.GetType(), method, 1) : null;
            if (m == null)
            {
                m = FindMethod(c.GetType(), method, 0);
                arg = null;
            }
            if (m != null)
            {
                Call(() => m.Invoke(c, arg == null ? null : new[] { arg }));
            }
        }

        /// <summary>Runs script code as the player does: an exception is logged and the frame goes on.</summary>
        static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        internal static void Register(GameObject go)
        {
            go.sceneHandle = sceneHandle;
            objects.Add(go);
        }

        /// <summary>Awake, then OnEnable, for a component on an active object.</summary>
        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                c.EngineAwake();
                SendMessageTo(c, "Awake");
            }
            if (!c.destroyed && c.IsEnabled && c.gameObject.activeInHierarchy)
            {
                SendMessageTo(c, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            if (Loading || go.isPrefabAsset)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!c.destroyed && go.activeInHierarchy)
                {
                    Wake(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            if (go.isPrefabAsset)
            {
                return;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken && !c.destroyed)
                {
                    if (c.IsEnabled)
                    {
                        SendMessageTo(c, "OnDisable");
                    }
                    if (c is MonoBehaviour m)
                    {
                        m.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (wasActive && !isActive)
            {
                Deactivate(go);
            }
            else if (!wasActive && isActive)
            {
                Activate(go);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void DestroyDue()
        {
            foreach (var entry in toDestroy.ToArray())
            {
                if (entry.Value <= Time.time + 1e-4f)
                {
                    toDestroy.Remove(entry);
                    if (!entry.Key.destroyed)
                    {
                        DestroyNow(entry.Key);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                DestroyTree(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c.awoken && c.IsEnabled && c.gameObject.activeInHierarchy)
                {
                    SendMessageTo(c, "OnDisable");
                }
                if (c.awoken)
                {
                    SendMessageTo(c, "OnDestroy");
                    c.EngineOnDestroy();
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken && !c.destroyed)
                {
                    SendMessageTo(c, "OnDestroy");
                    c.EngineOnDestroy();
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        /// <summary>Builds objects without waking them, then wakes the active ones, as a load does.</summary>
        internal static void BuildThenWake(Action build)
        {
            int before = objects.Count;
            loading++;
            try
            {
                build();
            }
            finally
            {
                loading--;
            }
            if (!Loading)
            {
                List<GameObject> built = objects.Skip(before).ToList();
                foreach (GameObject go in built)
                {
                    Transform parent = go.transform.parent;
                    if ((parent == null || !built.Contains(parent.gameObject)) && go.activeInHierarchy)
                    {
                        Activate(go);
                    }
                }
            }
        }

        internal static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in LiveObjects().Where(o => o.transform.parent == null && !o.dontDestroyOnLoad))
            {
                DestroyNow(go);
            }
            activeScene = name;
            sceneHandle++;
            Time.levelLoadTime = Time.time;
            int before = objects.Count;
            BuildThenWake(() =>
            {
                build();
                SceneFill.Fill(objects.Skip(before).ToList());
                sceneBindings[name]?.Invoke();
            });
            SceneManager.RaiseSceneLoaded(new Scene(name, sceneHandle));
            pendingSceneOperation?.Finish();
            pendingSceneOperation = null;
        }
    }
}
