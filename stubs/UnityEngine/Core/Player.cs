// NOT PART OF THE ENGINE'S API. Stand-in only: the headless frame loop that takes the engine's place.
// The program's start fills SceneLoader (builds a scene by name), then calls LoadScene and Run.
// Each frame: input, time (fixed step), FixedUpdate, Start, Update, delayed calls, coroutines,
// LateUpdate, OnGUI, end-of-frame coroutines, deferred Destroy, pending scene load.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>Builds the scene with the given name (creates its game objects and components).</summary>
        public static Action<string> SceneLoader;

        /// <summary>The levels in the build (the engine's build settings): the ones SceneLoader builds.
        /// Bundles hold no levels here, as the stand-in cannot read them.</summary>
        public static readonly HashSet<string> Levels = new HashSet<string>();

        /// <summary>Gives an asset for Resources.Load (path, requested type) when it is not a file (e.g. a prefab); may return null.</summary>
        public static Func<string, Type, Object> ResourceLoader;

        /// <summary>Application.dataPath (default: "Data" beside the program).</summary>
        public static string DataPath;

        /// <summary>Application.persistentDataPath (default: "PersistentData" beside the program); PlayerPrefs are kept there.</summary>
        public static string PersistentDataPath;

        /// <summary>The folder Resources.Load reads files from (default: dataPath/Resources).</summary>
        public static string ResourcesPath;

        /// <summary>Layer names by index (LayerMask.NameToLayer / LayerToName): the engine's built-in ones; the program adds its own.</summary>
        public static readonly string[] LayerNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };

        /// <summary>Seconds of game time per frame.</summary>
        public static float FrameStep = 1f / 60f;

        /// <summary>When true, Run sleeps so frames follow the wall clock; when false frames run as fast as they can.</summary>
        public static bool Paced = true;

        /// <summary>When true, Run reads typed input lines from standard input (see Input).</summary>
        public static bool ReadStandardInput = true;

        /// <summary>The launch address (what the engine reports as Application.absoluteURL / srcValue).</summary>
        public static string AbsoluteURL = string.Empty;

        /// <summary>Called once per fixed step after FixedUpdate (physics stand-ins hook in here).</summary>
        internal static event Action FixedStep;

        /// <summary>Called once per frame after input is read, before Update (mouse messages hook in here).</summary>
        internal static event Action InputProcessed;

        internal static bool QuitRequested;

        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<DelayedCall> s_invokes = new List<DelayedCall>();
        private static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<Component> s_awakeQueue = new List<Component>();
        private static readonly Stopwatch s_clock = Stopwatch.StartNew();
        private static int s_deferDepth;
        private static string s_pendingScene;
        private static bool s_pendingAdditive;
        private static AsyncOperation s_pendingOperation;
        private static readonly Dictionary<Type, int> s_executionOrders = new Dictionary<Type, int>();

        private sealed class DelayedCall
        {
            public MonoBehaviour Target;
            public string Method;
            public float Due;
            public float Repeat;
        }

        internal static float RealTime
        {
            get { return (float)s_clock.Elapsed.TotalSeconds; }
        }

        // ---- scenes ----

        /// <summary>Destroys the current scene (except DontDestroyOnLoad objects) and builds the named one at once.</summary>
        public static void LoadScene(string name)
        {
            LoadSceneNow(name, false);
        }

        private static void LoadSceneNow(string name, bool additive)
        {
            // isLoadingLevel holds while the old scene goes and the new one is built; the new
            // scene's Awake/OnEnable calls see the level as loaded.
            Application.s_isLoadingLevel = true;
            BeginDeferredAwake();
            try
            {
                if (!additive)
                {
                    GameObject.DestroyScene();
                    s_destroys.Clear();
                }
                if (SceneLoader == null)
                {
                    Debug.LogError("Level '" + name + "' couldn't be loaded: no scene loader is set.");
                }
                else
                {
                    SceneLoader(name);
                }
            }
            finally
            {
                Application.s_isLoadingLevel = s_pendingScene != null;
                EndDeferredAwake();
            }
        }

        internal static void RequestSceneLoad(string name, bool additive, AsyncOperation operation)
        {
            s_pendingScene = name;
            s_pendingAdditive = additive;
            s_pendingOperation = operation;
            Application.s_isLoadingLevel = true;
        }

        internal static bool DeferAwake
        {
            get { return s_deferDepth > 0; }
        }

        internal static void QueueAwake(Component c)
        {
            s_awakeQueue.Add(c);
        }

        /// <summary>Components added from here on get Awake/OnEnable only at EndDeferredAwake (as when a scene loads).</summary>
        internal static void BeginDeferredAwake()
        {
            s_deferDepth++;
        }

        internal static void EndDeferredAwake()
        {
            s_deferDepth--;
            if (s_deferDepth > 0)
            {
                return;
            }
            while (s_awakeQueue.Count > 0)
            {
                List<Component> queued = s_awakeQueue.ToList();
                s_awakeQueue.Clear();
                foreach (Component c in queued)
                {
                    if (c.m_Destroyed || c.m_GameObject == null || !c.m_GameObject.activeInHierarchy || c.m_GameObject.m_IsAsset)
                    {
                        continue;
                    }
                    c.LifecycleAwake();
                    Behaviour b = c as Behaviour;
                    if (b != null && b.enabled && !b.m_Destroyed)
                    {
                        b.LifecycleEnable();
                    }
                }
            }
        }

        /// <summary>Drops queued Awake calls for components of an asset (a prefab given to Resources.Load).</summary>
        internal static void ForgetAwake(GameObject asset)
        {
            s_awakeQueue.RemoveAll(c => c.m_GameObject != null && c.m_GameObject.transform.IsChildOf(asset.transform));
        }

        // ---- running ----

        /// <summary>Runs frames until Application.Quit is called (or maxFrames frames when maxFrames > 0, or until `until` says so).</summary>
        public static void Run(int maxFrames = 0, Func<bool> until = null)
        {
            if (ReadStandardInput)
            {
                Input.StartReadingStandardInput();
            }
            int frames = 0;
            while (!QuitRequested && (maxFrames <= 0 || frames < maxFrames) && (until == null || !until()))
            {
                float started = RealTime;
                RunFrame();
                frames++;
                if (Paced)
                {
                    float wait = FrameStep - (RealTime - started);
                    if (wait > 0f)
                    {
                        Thread.Sleep(TimeSpan.FromSeconds(wait));
                    }
                }
            }
            if (QuitRequested)
            {
                foreach (MonoBehaviour mb in ActiveBehaviours())
                {
                    SafeMessage(mb, "OnApplicationQuit", null);
                }
                PlayerPrefs.Save();
            }
        }

        /// <summary>True once standard input has ended and everything typed there has been applied.</summary>
        public static bool InputUsedUp
        {
            get { return Input.StandardInputUsedUp; }
        }

        /// <summary>Runs one frame.</summary>
        public static void RunFrame()
        {
            if (s_pendingScene != null)
            {
                LoadPendingScene();
            }
            Input.BeginFrame();
            Time.Advance(FrameStep);

            while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.s_fixedTime += Time.fixedDeltaTime;
                Time.s_inFixedTimeStep = true;
                foreach (MonoBehaviour mb in ActiveBehaviours())
                {
                    EnsureStarted(mb);
                    SafeMessage(mb, "FixedUpdate", null, true);
                }
                Action fixedStep = FixedStep;
                if (fixedStep != null)
                {
                    Guard(fixedStep);
                }
                Time.s_inFixedTimeStep = false;
            }

            Action inputProcessed = InputProcessed;
            if (inputProcessed != null)
            {
                Guard(inputProcessed);
            }

            List<MonoBehaviour> behaviours = ActiveBehaviours();
            foreach (MonoBehaviour mb in behaviours)
            {
                EnsureStarted(mb);
            }
            foreach (MonoBehaviour mb in ActiveBehaviours())
            {
                EnsureStarted(mb);
                SafeMessage(mb, "Update", null, true);
            }

            RunInvokes();
            RunCoroutines(false);

            foreach (MonoBehaviour mb in ActiveBehaviours())
            {
                SafeMessage(mb, "LateUpdate", null, true);
            }
            foreach (MonoBehaviour mb in ActiveBehaviours())
            {
                SafeMessage(mb, "OnGUI", null, true);
                Guard(GUI.DrawWindows);
            }

            RunCoroutines(true);
            RunDestroys();

            if (s_pendingScene != null)
            {
                LoadPendingScene();
            }
        }

        private static void LoadPendingScene()
        {
            string name = s_pendingScene;
            bool additive = s_pendingAdditive;
            AsyncOperation operation = s_pendingOperation;
            s_pendingScene = null;
            s_pendingOperation = null;
            LoadSceneNow(name, additive);
            if (operation != null)
            {
                operation.m_IsDone = () => true;
            }
        }

        internal static void RequestQuit()
        {
            QuitRequested = true;
        }

        /// <summary>The size Screen.width/height report.</summary>
        public static void SetScreenSize(int width, int height)
        {
            Screen.SetSize(width, height);
        }

        // ---- behaviours ----

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.AllLive())
            {
                if (!go.activeInHierarchy || go.m_IsAsset)
                {
                    continue;
                }
                foreach (Component c in go.ComponentList)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.enabled && !mb.m_Destroyed && mb.m_Awoken)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list.OrderBy(ExecutionOrder).ToList();
        }

        // The attribute is read once a type: the lists are made several times a frame.
        private static int ExecutionOrder(MonoBehaviour mb)
        {
            int order;
            if (!s_executionOrders.TryGetValue(mb.GetType(), out order))
            {
                order = ((DefaultExecutionOrder)Attribute.GetCustomAttribute(mb.GetType(), typeof(DefaultExecutionOrder)))?.order ?? 0;
                s_executionOrders[mb.GetType()] = order;
            }
            return order;
        }

        private static void EnsureStarted(MonoBehaviour mb)
        {
            if (mb.m_Started || !mb.isActiveAndEnabled)
            {
                return;
            }
            mb.m_Started = true;
            SafeMessage(mb, "Start", null);
        }

        private static void SafeMessage(MonoBehaviour mb, string method, object value, bool checkEnabled = false)
        {
            if (mb.m_Destroyed || (checkEnabled && !mb.isActiveAndEnabled))
            {
                return;
            }
            Object.InvokeMessage(mb, method, value, value != null);
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- coroutines and delayed calls ----

        internal static void AddCoroutine(Coroutine c)
        {
            s_coroutines.Add(c);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_coroutines.ToList())
            {
                if (c.IsFinished)
                {
                    continue;
                }
                if (c.WaitingForEndOfFrame != endOfFrame)
                {
                    continue;
                }
                if (c.Owner.m_Destroyed || !c.Owner.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (c.Ready)
                {
                    c.Step();
                }
            }
            s_coroutines.RemoveAll(c => c.IsFinished);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            s_invokes.Add(new DelayedCall { Target = target, Method = method, Due = Time.time + delay, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            s_invokes.RemoveAll(d => d.Target == target && (method == null || d.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return s_invokes.Any(d => ReferenceEquals(d.Target, target) && (method == null || d.Method == method));
        }

        private static void RunInvokes()
        {
            foreach (DelayedCall call in s_invokes.ToList())
            {
                if (!s_invokes.Contains(call))
                {
                    continue;
                }
                if (call.Target.m_Destroyed)
                {
                    s_invokes.Remove(call);
                    continue;
                }
                if (call.Due > Time.time)
                {
                    continue;
                }
                if (call.Repeat > 0f)
                {
                    call.Due += call.Repeat;
                }
                else
                {
                    s_invokes.Remove(call);
                }
                if (call.Target.gameObject.activeInHierarchy)
                {
                    SafeMessage(call.Target, call.Method, null);
                }
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj.m_DestroyPending && delay > 0f)
            {
                return;
            }
            obj.m_DestroyPending = true;
            s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunDestroys()
        {
            var due = s_destroys.Where(d => d.Value <= Time.time).ToList();
            foreach (var d in due)
            {
                s_destroys.Remove(d);
            }
            foreach (var d in due)
            {
                if (!d.Key.m_Destroyed)
                {
                    try
                    {
                        d.Key.DestroyNow();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
