// Stand-in-only API (no Unity counterpart): the player loop and the engine state that the host and tests
// drive. Frame() is one Unity frame; scenes are build actions registered by the host.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static partial class Engine
    {
        // ---------------------------------------------------------------- settings
        public static float DeltaTime { get; set; } = 1f / 60f;

        /// <summary>When true (default) each Frame lasts at least DeltaTime of wall-clock time, so Task.Delay
        /// and the game clock agree as on a device. Tests may set false to run frames back to back.</summary>
        public static bool RealTime { get; set; } = true;
        private static readonly System.Diagnostics.Stopwatch s_wall = System.Diagnostics.Stopwatch.StartNew();
        private static double s_lastFrameWall = -1.0;
        public static bool InternetReachable { get; set; } = true;
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static string PersistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "persistent");
        public static string ResourcesPath { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string ApplicationIdentifier { get; } = "com.standin.wordgame";

        // Input state read by UnityEngine.Input.
        public static Vector3 MousePosition { get; set; }
        public static bool MouseButtonHeld { get; set; }

        // ---------------------------------------------------------------- state
        [ThreadStatic] internal static GameObject s_constructingFor;
        internal static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        private static readonly List<AsyncOperation> s_pendingOps = new List<AsyncOperation>();
        private static int s_suppress;
        private static List<MonoBehaviour> s_deferred;
        private static bool s_inEndOfFrame;
        private static MainThreadContext s_context;
        internal static int s_mainThreadId;

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
        }

        static Engine()
        {
            EnsureContext();
        }

        // ---------------------------------------------------------------- main-thread context
        private static void EnsureContext()
        {
            if (s_context == null)
            {
                s_context = new MainThreadContext();
            }
            if (SynchronizationContext.Current != s_context)
            {
                SynchronizationContext.SetSynchronizationContext(s_context);
            }
            s_mainThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> m_queue =
                new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();

            public override void Post(SendOrPostCallback d, object state)
            {
                m_queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread.ManagedThreadId == s_mainThreadId)
                {
                    d(state);
                    return;
                }
                using (ManualResetEventSlim done = new ManualResetEventSlim())
                {
                    Post(s =>
                    {
                        try
                        {
                            d(s);
                        }
                        finally
                        {
                            done.Set();
                        }
                    }, state);
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }

            public void RunPending()
            {
                int n = m_queue.Count;
                for (int i = 0; i < n && m_queue.TryDequeue(out KeyValuePair<SendOrPostCallback, object> item); i++)
                {
                    try
                    {
                        item.Key(item.Value);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        // ---------------------------------------------------------------- frames
        public static void Frame()
        {
            EnsureContext();
            float dt = DeltaTime;
            if (RealTime && s_lastFrameWall >= 0.0)
            {
                double wait = s_lastFrameWall + dt - s_wall.Elapsed.TotalSeconds;
                if (wait > 0.0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
            }
            s_lastFrameWall = s_wall.Elapsed.TotalSeconds;
            Time.frameCount++;
            // The time step is fixed: deltaTime is DeltaTime times timeScale however long the
            // frame really took. For example, a frame that lasts 0.1 s still adds 1/60 s at
            // timeScale 1, and unscaledTime likewise grows by exactly DeltaTime. Unity measures
            // the real length of each frame.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            Input.s_keysUp.Clear();
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_gameObjects.RemoveAll(g => g.m_destroyed);

            RunAsyncOperations();
            s_context.RunPending();
            RunPendingStarts();
            RunMessageOnAll("Update");
            RunInvokes();
            RunCoroutines(false);
            RunMessageOnAll("LateUpdate");
            s_inEndOfFrame = true;
            try
            {
                RunCoroutines(true);
            }
            finally
            {
                s_inEndOfFrame = false;
            }
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        public static bool RunUntil(Func<bool> cond, int maxFrames = 600)
        {
            EnsureContext();
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond())
                {
                    return true;
                }
                Frame();
            }
            return cond();
        }

        private static void RunPendingStarts()
        {
            if (s_pendingStart.Count == 0)
            {
                return;
            }
            MonoBehaviour[] list = s_pendingStart.ToArray();
            s_pendingStart.Clear();
            foreach (MonoBehaviour mb in list)
            {
                mb.m_startQueued = false;
                if (!mb.m_started && !mb.m_deferred && mb.isActiveAndEnabled)
                {
                    mb.m_started = true;
                    CallMessage(mb, "Start");
                }
            }
        }

        private static void RunMessageOnAll(string message)
        {
            MonoBehaviour[] list = s_behaviours.ToArray();
            foreach (MonoBehaviour mb in list)
            {
                if (mb.m_started && !mb.m_deferred && mb.isActiveAndEnabled)
                {
                    CallMessage(mb, message);
                }
            }
        }

        // ---------------------------------------------------------------- application messages
        public static void SendApplicationFocus(bool focus)
        {
            SendToAll("OnApplicationFocus", focus);
        }

        public static void SendApplicationPause(bool pause)
        {
            SendToAll("OnApplicationPause", pause);
        }

        public static void SendApplicationQuit()
        {
            SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        private static void SendToAll(string message, object arg)
        {
            EnsureContext();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_deferred && mb.isActiveAndEnabled)
                {
                    CallMessage(mb, message, arg);
                }
            }
        }

        // ---------------------------------------------------------------- reset
        public static void Reset()
        {
            EnsureContext();
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (!go.m_destroyed && go.transform.parent == null)
                {
                    DestroyObject(go);
                }
            }
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_pendingStart.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_pendingOps.Clear();
            s_deferred = null;
            s_suppress = 0;
            s_building = null;
            s_sceneDefs.Clear();
            LoadedScenes.Clear();
            ActiveScene = null;
            s_ddolScene = null;
            s_resourceCache.Clear();
            // A new context: continuations of the old run (delays, requests) are dropped with it.
            s_context = null;
            EnsureContext();
            PlayerPrefs.ClearCache();
            OpenedUrls.Clear();
            InternetReachable = true;
            DeltaTime = 1f / 60f;
            s_lastFrameWall = -1.0;
            MousePosition = Vector3.zero;
            MouseButtonHeld = false;
            Input.s_keysUp.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.unscaledTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
        }

        // ---------------------------------------------------------------- messages by name
        private static readonly Dictionary<string, MethodInfo> s_methodCache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            string key = type.AssemblyQualifiedName + "|" + name + "|" + withArg;
            lock (s_methodCache)
            {
                if (s_methodCache.TryGetValue(key, out MethodInfo cached))
                {
                    return cached;
                }
                MethodInfo found = null;
                MethodInfo noArg = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition)
                        {
                            continue;
                        }
                        int count = m.GetParameters().Length;
                        if (withArg && count == 1 && found == null)
                        {
                            found = m;
                        }
                        if (count == 0 && noArg == null)
                        {
                            noArg = m;
                        }
                    }
                    if (found != null || (noArg != null && !withArg))
                    {
                        break;
                    }
                }
                MethodInfo result = found ?? noArg;
                s_methodCache[key] = result;
                return result;
            }
        }

        /// <summary>Calls a message method by name; exceptions are logged as Unity does. Returns whether a receiver existed.</summary>
        internal static bool CallMessage(Object target, string name, object arg = null, bool hasArg = false)
        {
            hasArg = hasArg || arg != null;
            MethodInfo m = FindMethod(target.GetType(), name, hasArg);
            if (m == null)
            {
                return false;
            }
            try
            {
                m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        internal static void SendMessage(Object target, string name)
        {
            CallMessage(target, name);
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                {
                    received |= CallMessage(mb, name, value, true);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        // ---------------------------------------------------------------- lifecycle
        internal static Component Construct(Type type, GameObject go)
        {
            GameObject prev = s_constructingFor;
            s_constructingFor = go;
            try
            {
                Component c = (Component)Activator.CreateInstance(type, true);
                c.m_gameObject = go;
                return c;
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                s_constructingFor = prev;
            }
        }

        internal static void AddRequiredComponents(GameObject go, Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (rc.m_Type0 != null && go.GetComponent(rc.m_Type0) == null)
                {
                    go.AddComponent(rc.m_Type0);
                }
            }
        }

        internal static void ComponentAdded(Component c, bool lifecycle)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            s_behaviours.Add(mb);
            if (!lifecycle || s_suppress > 0)
            {
                return;
            }
            if (s_deferred != null)
            {
                mb.m_deferred = true;
                s_deferred.Add(mb);
                return;
            }
            if (c.gameObject.activeInHierarchy)
            {
                Activate(mb);
            }
        }

        private static void Activate(MonoBehaviour mb)
        {
            if (mb.m_destroyed || mb.m_deferred)
            {
                return;
            }
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                CallMessage(mb, "Awake");
            }
            if (mb.m_enabled && !mb.m_enableCalled && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_enableCalled = true;
                CallMessage(mb, "OnEnable");
                QueueStart(mb);
            }
        }

        private static void QueueStart(MonoBehaviour mb)
        {
            if (!mb.m_started && !mb.m_startQueued)
            {
                mb.m_startQueued = true;
                s_pendingStart.Add(mb);
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (go.m_destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Activate(mb);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                ActivateTree(child.gameObject);
            }
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    StopAllCoroutines(mb);
                    if (mb.m_enableCalled)
                    {
                        mb.m_enableCalled = false;
                        CallMessage(mb, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                DeactivateTree(child.gameObject);
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (s_suppress > 0)
            {
                return;
            }
            if (nowActive)
            {
                ActivateTree(go);
            }
            else
            {
                DeactivateTree(go);
            }
        }

        internal static void BehaviourEnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || s_suppress > 0 || mb.m_deferred || mb.m_destroyed || mb.gameObject == null)
            {
                return;
            }
            if (mb.m_enabled)
            {
                if (mb.gameObject.activeInHierarchy)
                {
                    Activate(mb);
                }
            }
            else if (mb.m_enableCalled)
            {
                mb.m_enableCalled = false;
                CallMessage(mb, "OnDisable");
            }
        }

        /// <summary>Runs Awake/OnEnable for a freshly built tree (clone, Fill), or defers them while a scene builds.</summary>
        internal static void StartNewTree(GameObject root)
        {
            if (s_suppress > 0)
            {
                return;
            }
            if (s_deferred != null)
            {
                DeferTree(root);
                return;
            }
            ActivateTree(root);
        }

        private static void DeferTree(GameObject go)
        {
            foreach (Component c in go.m_components)
            {
                if (c is MonoBehaviour mb && !mb.m_awoken && !mb.m_deferred)
                {
                    mb.m_deferred = true;
                    s_deferred.Add(mb);
                }
            }
            foreach (Transform child in go.transform.m_children)
            {
                DeferTree(child.gameObject);
            }
        }

        private static void FlushDeferred(List<MonoBehaviour> list)
        {
            foreach (MonoBehaviour mb in list)
            {
                mb.m_deferred = false;
            }
            foreach (MonoBehaviour mb in list)
            {
                if (!mb.m_destroyed && mb.gameObject.activeInHierarchy)
                {
                    Activate(mb);
                }
            }
        }

        // ---------------------------------------------------------------- objects
        internal static void RegisterNewRoot(GameObject go)
        {
            s_gameObjects.Add(go);
            go.m_scene = s_building ?? DefaultScene();
        }

        internal static void RegisterObject(Object o)
        {
            if (o is GameObject go)
            {
                s_gameObjects.Add(go);
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (go.m_destroyed || go.IsAsset || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type == typeof(GameObject))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!c.m_destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static void MarkDontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_scene = DdolScene();
        }

        /// <summary>
        /// All teardown happens inside this call: OnDisable and OnDestroy run and the object leaves
        /// its parent at once. Unity's Object.Destroy delays the actual destruction until after the
        /// current Update loop.
        /// </summary>
        internal static void DestroyObject(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                Transform parent = go.transform.parent;
                if (parent != null)
                {
                    parent.m_children.Remove(go.transform);
                }
                DestroyTree(go, go.activeInHierarchy);
                go.transform.m_parent = null;
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, true);
                c.gameObject.m_components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    CallMessage(obj, "OnDisable");
                    CallMessage(obj, "OnDestroy");
                }
                obj.m_destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go, bool wasActive)
        {
            if (wasActive)
            {
                DeactivateTree(go);
            }
            foreach (Component c in go.m_components.ToArray())
            {
                DestroyComponent(c, false);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                DestroyTree(child.gameObject, false);
            }
            go.m_destroyed = true;
        }

        private static void DestroyComponent(Component c, bool disable)
        {
            if (c is MonoBehaviour mb)
            {
                StopAllCoroutines(mb);
                CancelInvoke(mb);
                if (disable && mb.m_enableCalled)
                {
                    mb.m_enableCalled = false;
                    CallMessage(mb, "OnDisable");
                }
                if (mb.m_awoken)
                {
                    CallMessage(mb, "OnDestroy");
                }
                s_pendingStart.Remove(mb);
            }
            c.m_destroyed = true;
        }

        // ---------------------------------------------------------------- Invoke
        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            if (FindMethod(owner.GetType(), method, false) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            s_invokes.RemoveAll(e => ReferenceEquals(e.Owner, owner));
        }

        private static void RunInvokes()
        {
            if (s_invokes.Count == 0)
            {
                return;
            }
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.Owner.m_destroyed)
                {
                    s_invokes.Remove(e);
                }
                else if (Time.time >= e.Due && s_invokes.Remove(e))
                {
                    CallMessage(e.Owner, e.Method);
                }
            }
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_owner = owner;
            co.m_stack.Add(routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines)
            {
                if (ReferenceEquals(co.m_owner, owner))
                {
                    co.m_done = true;
                }
            }
        }

        private static void Step(Coroutine co)
        {
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack[co.m_stack.Count - 1];
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_done = true;
                    return;
                }
                if (co.m_done)
                {
                    return;
                }
                if (!moved)
                {
                    co.m_stack.RemoveAt(co.m_stack.Count - 1);
                    if (co.m_stack.Count == 0)
                    {
                        co.m_done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                co.m_wait = y;
                co.m_waitFrame = Time.frameCount;
                co.m_waitInEndOfFrame = s_inEndOfFrame;
                if (y is CustomYieldInstruction cy)
                {
                    if (!cy.keepWaiting)
                    {
                        continue;
                    }
                    return;
                }
                if (y is IEnumerator nested)
                {
                    co.m_stack.Add(nested);
                    continue;
                }
                if (y is Coroutine other)
                {
                    if (other.m_done)
                    {
                        continue;
                    }
                    return;
                }
                if (y is AsyncOperation op)
                {
                    if (op.isDone)
                    {
                        continue;
                    }
                    return;
                }
                if (y is WaitForSeconds ws)
                {
                    co.m_resumeTime = Time.time + ws.m_seconds;
                }
                return;
            }
        }

        private static bool IsReady(Coroutine co, bool endOfFrame)
        {
            object w = co.m_wait;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame && (co.m_waitFrame < Time.frameCount || !co.m_waitInEndOfFrame);
            }
            if (endOfFrame)
            {
                return false;
            }
            if (co.m_waitFrame >= Time.frameCount)
            {
                return false;
            }
            if (w is CustomYieldInstruction cy)
            {
                return !cy.keepWaiting;
            }
            if (w is Coroutine other)
            {
                return other.m_done;
            }
            if (w is AsyncOperation op)
            {
                return op.isDone;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= co.m_resumeTime;
            }
            return true;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            if (s_coroutines.Count == 0)
            {
                return;
            }
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done)
                {
                    continue;
                }
                if (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy)
                {
                    co.m_done = true;
                    continue;
                }
                if (IsReady(co, endOfFrame))
                {
                    Step(co);
                }
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // ---------------------------------------------------------------- async operations
        internal static AsyncOperation Schedule(Action work)
        {
            AsyncOperation op = new AsyncOperation();
            op.m_work = work;
            op.m_readyFrame = Time.frameCount + 1;
            s_pendingOps.Add(op);
            return op;
        }

        private static void RunAsyncOperations()
        {
            if (s_pendingOps.Count == 0)
            {
                return;
            }
            foreach (AsyncOperation op in s_pendingOps.ToArray())
            {
                if (op.m_readyFrame <= Time.frameCount)
                {
                    s_pendingOps.Remove(op);
                    op.Finish();
                }
            }
        }
    }
}
