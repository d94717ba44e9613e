// Part of the plain stand-in for the Unity engine: the host API (frames, scenes, resources, input, contacts,
// the app's pause and quit).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class UnityHost
    {
        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Object[]> s_ResourceSets = new Dictionary<string, Object[]>();
        internal static string s_ActiveScene = "";
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly List<(string name, AsyncOperation op)> s_Loads = new List<(string, AsyncOperation)>();
        static readonly List<(GameObject a, GameObject b)> s_Contacts = new List<(GameObject, GameObject)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly FrameContext s_Context = new FrameContext();

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
            public bool cancelled;
        }

        // Raised each frame after Update, coroutines and invokes (DOTween advances here).
        public static event Action<float> Tick;

        // Builder for scene names nobody registered (level maps).
        public static Action<string> DefaultScene;

        // Where the PlayerPrefs file lives.
        public static string DataFolder = Environment.GetEnvironmentVariable("UNITY_DATA") ?? "data";

        // One frame: time, posted continuations, Start, FixedUpdate steps (with contacts staying), Update,
        // coroutines, invokes, Tick, LateUpdate, then pending destroys and finished scene loads.
        public static void Frame(float deltaTime = 1f / 60)
        {
            if (SynchronizationContext.Current != s_Context)
            {
                SynchronizationContext.SetSynchronizationContext(s_Context);
            }
            Time.Advance(deltaTime);
            Input.NextFrame();
            s_Context.RunPosted();
            RunStarts();
            // No cap limits how many fixed steps one long frame runs, unlike Unity, whose
            // Time.maximumDeltaTime bounds the steps taken per frame.
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                Each("FixedUpdate");
                StayContacts();
                Time.s_InFixed = false;
            }
            Each("Update");
            RunCoroutines();
            RunInvokes();
            if (Tick != null)
            {
                foreach (Action<float> handler in Tick.GetInvocationList())
                {
                    Guard(() => handler(deltaTime));
                }
            }
            Each("LateUpdate");
            DestroyPending();
            while (s_Loads.Count > 0)
            {
                (string name, AsyncOperation op) = s_Loads[0];
                s_Loads.RemoveAt(0);
                LoadNow(name, op);
                DestroyPending();
            }
        }

        public static void Run(float seconds, float deltaTime = 1f / 60)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Frame(deltaTime);
            }
        }

        // Frames until done() holds (true) or maxSeconds pass (false); realTime sleeps deltaTime each frame
        // and counts wall-clock seconds, for waits on the network.
        public static bool RunUntil(Func<bool> done, float maxSeconds, float deltaTime = 1f / 60, bool realTime = false)
        {
            var clock = Stopwatch.StartNew();
            double simulated = 0;
            while (true)
            {
                if (done())
                {
                    return true;
                }
                if ((realTime ? clock.Elapsed.TotalSeconds : simulated) >= maxSeconds)
                {
                    return false;
                }
                Frame(deltaTime);
                simulated += deltaTime;
                if (realTime)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(deltaTime));
                }
            }
        }

        // The app loses (true) or regains (false) the focus: every live script hears OnApplicationPause.
        public static void Pause(bool paused)
        {
            // Only OnApplicationPause is sent, and no script's OnApplicationFocus runs, unlike
            // Unity, which also sends OnApplicationFocus when the focus changes.
            SendToLive("OnApplicationPause", paused);
        }

        // The app quits: every live script hears OnApplicationQuit.
        public static void Quit()
        {
            // Only the message is sent: objects stay and no OnDisable or OnDestroy follows, unlike
            // Unity, which destroys every object after OnApplicationQuit.
            SendToLive("OnApplicationQuit", null);
        }

        static void SendToLive(string message, object arg)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (Live(mb))
                {
                    Send(mb, message, arg);
                }
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            s_Scenes[name] = build;
        }

        public static void RegisterResource(string path, Object asset)
        {
            s_Resources[path] = asset;
        }

        public static void RegisterResources(string path, Object[] assets)
        {
            s_ResourceSets[path] = assets;
        }

        // A prefab: a GameObject outside every scene, never active in the hierarchy (its scripts do not wake),
        // to be cloned by Instantiate. Objects parented under it belong to it.
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, typeof(Transform), true);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Input.Set(key, down);
        }

        // Two colliders begin or end touching. Each side's scripts (and those of its Rigidbody2D's object) get
        // OnTriggerEnter2D/Exit2D when either collider is a trigger, else OnCollisionEnter2D/Exit2D; while
        // touching, the Stay message comes every physics step.
        public static void Contact(GameObject a, GameObject b, bool begin)
        {
            int index = s_Contacts.FindIndex(c => c.a == a && c.b == b || c.a == b && c.b == a);
            if (begin && index < 0)
            {
                s_Contacts.Add((a, b));
            }
            else if (!begin && index >= 0)
            {
                s_Contacts.RemoveAt(index);
            }
            else
            {
                return;
            }
            string phase = begin ? "Enter2D" : "Exit2D";
            Touch(a, b, phase);
            Touch(b, a, phase);
        }

        static void StayContacts()
        {
            foreach ((GameObject a, GameObject b) in s_Contacts.ToArray())
            {
                if (a == null || b == null || !Touching(a) || !Touching(b))
                {
                    Contact(a, b, false);
                    continue;
                }
                Touch(a, b, "Stay2D");
                Touch(b, a, "Stay2D");
            }
        }

        static bool Touching(GameObject g)
        {
            Collider2D c = g.GetComponent<Collider2D>();
            return g.activeInHierarchy && c != null && c.enabled;
        }

        static void Touch(GameObject self, GameObject other, string phase)
        {
            // A destroyed side hears nothing; the live side still hears the Exit.
            if (self == null || other is null)
            {
                return;
            }
            Collider2D mine = self.GetComponent<Collider2D>();
            Collider2D theirs = other.GetComponent<Collider2D>();
            bool trigger = mine != null && mine.isTrigger || theirs != null && theirs.isTrigger;
            object arg = trigger ? theirs : (object)new Collision2D(self, other);
            var targets = new List<GameObject> { self };
            Rigidbody2D body = self.GetComponentInParent<Rigidbody2D>();
            if (body != null && body.gameObject != self)
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject g in targets)
            {
                foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
                {
                    if (mb.m_Awoken)
                    {
                        Send(mb, (trigger ? "OnTrigger" : "OnCollision") + phase, arg);
                    }
                }
            }
        }

        // Live root objects, active or not, of the scene and of DontDestroyOnLoad.
        public static IReadOnlyList<GameObject> Roots()
        {
            return s_Roots.ToArray();
        }

        // Every live object in the scenes, depth first from each root.
        internal static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject root in Roots())
            {
                foreach (GameObject g in root.Subtree())
                {
                    yield return g;
                }
            }
        }

        // Destroys every object now (DontDestroyOnLoad too), drops pending work, sets Time back to 0.
        // Tick subscribers and registrations stay.
        public static void Reset()
        {
            // Objects made while the others go (a singleton asked for in an OnDisable) go as well.
            for (int pass = 0; pass < 10 && s_Roots.Count > 0; pass++)
            {
                foreach (GameObject root in Roots())
                {
                    Object.DestroyNow(root);
                }
            }
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_Loads.Clear();
            s_Contacts.Clear();
            s_Context.Clear();
            s_ActiveScene = "";
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Unload();
        }

        internal static AsyncOperation QueueLoad(string name)
        {
            if (!s_Scenes.ContainsKey(name) && DefaultScene == null)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because no builder was registered for it.");
                return null;
            }
            // The load finishes at the end of the current frame, with progress jumping straight to
            // 1, unlike Unity, where an async load spans several frames while its progress climbs.
            var op = new AsyncOperation();
            s_Loads.Add((name, op));
            return op;
        }

        static void LoadNow(string name, AsyncOperation op)
        {
            foreach (GameObject root in Roots())
            {
                if (!root.m_Persistent)
                {
                    Object.DestroyNow(root);
                }
            }
            s_ActiveScene = name;
            Guard(() =>
            {
                if (s_Scenes.TryGetValue(name, out Action build))
                {
                    build();
                }
                else
                {
                    DefaultScene(name);
                }
            });
            op.progress = 1;
            op.isDone = true;
        }

        static void DestroyPending()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    Object.DestroyNow(o);
                }
            }
        }

        // A component is gone: its script, coroutines and invokes stop.
        internal static void Forget(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                s_Behaviours.Remove(mb);
                mb.StopAllCoroutines();
                foreach (Invocation i in s_Invokes)
                {
                    i.cancelled |= i.owner == mb;
                }
            }
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && !mb.m_Doomed && !mb.gameObject.m_Doomed;
        }

        static void RunStarts()
        {
            bool any = true;
            for (int pass = 0; any && pass < 10; pass++)
            {
                any = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (!mb.m_Started && Live(mb) && mb.isActiveAndEnabled)
                    {
                        mb.m_Started = true;
                        any = true;
                        Send(mb, "Start");
                    }
                }
            }
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && Live(mb) && mb.isActiveAndEnabled && FindMethod(mb.GetType(), message) != null)
                {
                    Send(mb, message);
                }
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!c.m_Done && c.Ready)
                {
                    c.Step();
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in s_Invokes.ToArray())
            {
                if (i.cancelled || Time.s_Time < i.due - 1e-6)
                {
                    continue;
                }
                if (i.rate > 0)
                {
                    i.due += i.rate;
                }
                else
                {
                    i.cancelled = true;
                }
                MethodInfo m = FindMethod(i.owner.GetType(), i.method);
                if (m == null || m.GetParameters().Length > 0)
                {
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                    i.cancelled = true;
                    continue;
                }
                Send(i.owner, i.method);
            }
            s_Invokes.RemoveAll(i => i.cancelled);
        }

        // The most-derived method of that name in the script's classes, whatever its access.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!s_Methods.TryGetValue((type, name), out MethodInfo found))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(flags))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                s_Methods[(type, name)] = found;
            }
            return found;
        }

        // Calls a message on a script; an exception is printed and the frame goes on, as in Unity.
        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null)
            {
                return;
            }
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
            {
                return;
            }
            try
            {
                object result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && message == "Start")
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static void Guard(Action action)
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

        // Continuations posted by awaits in game code run on the next frame, on the frame's thread.
        sealed class FrameContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> m_Posted = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                m_Posted.Enqueue((d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                // The callback runs at once on the calling thread, unlike Unity's context, which
                // makes a call from another thread wait until the main thread has run the
                // callback.
                d(state);
            }

            public override SynchronizationContext CreateCopy() => this;

            internal void RunPosted()
            {
                for (int n = m_Posted.Count; n > 0 && m_Posted.TryDequeue(out var item); n--)
                {
                    Guard(() => item.Item1(item.Item2));
                }
            }

            internal void Clear()
            {
                m_Posted.Clear();
            }
        }
    }
}
