// Stand-in for Unity's player loop (not a Unity name): the host's controls, scene loading, messages, coroutines, Invoke, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();      // creation order
        internal static readonly List<Component> components = new List<Component>();    // creation order
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Object> endOfFrameDestroys = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> delayedDestroys = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<Object> dying = new HashSet<Object>();
        static Dictionary<GameObject, bool> wasVisible = new Dictionary<GameObject, bool>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static bool building, loading, inEndPhase;
        internal static bool inFrame;
        static string pendingLoad;
        static float fixedAccumulator;
        internal static string activeScene = "";

        public static bool QuitRequested;
        public static event Action Resetting;
        // when set: PlayerPrefs are loaded from this file now and written to it on every change
        public static string PrefsFile { get { return PlayerPrefs.file; } set { PlayerPrefs.file = value; PlayerPrefs.Load(); } }

        // ---- scenes ----
        public static void RegisterScene(string name, Action build)
        {
            if (!builders.ContainsKey(name)) sceneNames.Add(name);
            builders[name] = build;
        }
        public static void ClearScenes() { sceneNames.Clear(); builders.Clear(); }
        internal static string SceneName(int index) { return index >= 0 && index < sceneNames.Count ? sceneNames[index] : null; }

        // SceneManager.LoadScene: during a frame (or a load) it happens at the end of the frame
        internal static void RequestLoad(string name, bool async)
        {
            if (async || inFrame || loading) pendingLoad = name;
            else LoadScene(name);
        }

        // loads at once
        public static void LoadScene(string name)
        {
            if (name == null || !builders.TryGetValue(name, out Action build))
            {
                Console.WriteLine("Error: Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            loading = true;
            try
            {
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad && !go.prefab) DestroyNow(go);
                activeScene = name;
                Time.timeSinceLevelLoadD = 0;
                building = true;
                try { build(); }
                catch (Exception e) { Error(e); }
                finally { building = false; }
                // Awake then OnEnable, in creation order, for what the builder made
                foreach (Component c in components.ToArray())
                    if (c is MonoBehaviour mb && !mb.awoken) Activate(mb);
            }
            finally { loading = false; }
        }

        public static void MarkPrefab(GameObject root)
        {
            root.transform.Detach();
            root.prefab = true;
        }

        // ---- frames ----
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60f - 1e-3f);
            for (int i = 0; i < frames; i++) Step(1f / 60f);
        }

        public static void Step(float seconds = 1f / 60f)
        {
            if (seconds < 0f) seconds = 0f;
            inFrame = true;
            try
            {
                Time.BeginFrame(seconds);
                Input.BeginFrame();
                RunStarts();

                fixedAccumulator += Time.deltaTime;
                for (int rounds = 0; Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && rounds < 10000; rounds++)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.inFixed = true;
                    try { Broadcast("FixedUpdate"); }
                    finally { Time.inFixed = false; }
                    Physics.Step(Time.fixedDeltaTime);
                }

                // Only FixedUpdate and Update are broadcast in a frame, so LateUpdate is never
                // called here, while Unity calls it after Update and after the coroutines that
                // resume on the next frame.
                Broadcast("Update");
                RunInvokes();
                foreach (Coroutine c in coroutines.ToArray())
                    if (!c.done && c.ReadyInFrame()) Advance(c);
                PostRender();
                BecameInvisible();

                inEndPhase = true;
                foreach (Coroutine c in coroutines.ToArray())
                    if (!c.done && c.kind == Coroutine.Kind.EndOfFrame && Time.frameCount >= c.frame) Advance(c);
                if (pendingLoad != null)
                {
                    string n = pendingLoad;
                    pendingLoad = null;
                    LoadScene(n);
                }
                foreach (KeyValuePair<Object, float> d in delayedDestroys.ToArray())
                    if (Time.timeD >= d.Value - 1e-5f) { delayedDestroys.Remove(d); DestroyNow(d.Key); }
                // Queued destroys run only here, after OnPostRender and end-of-frame coroutines,
                // whereas Unity destroys objects after the Update loop and before rendering, so an
                // object destroyed in Update still takes part in this frame's render step.
                while (endOfFrameDestroys.Count > 0)
                {
                    Object o = endOfFrameDestroys[0];
                    endOfFrameDestroys.RemoveAt(0);
                    DestroyNow(o);
                }
                AudioSource.Advance(seconds);
            }
            finally
            {
                Input.EndFrame();
                inEndPhase = false;
                inFrame = false;
            }
        }

        static void RunStarts()
        {
            for (int guard = 0; pendingStart.Count > 0 && guard < 100; guard++)
            {
                MonoBehaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.started || mb.destroyed || !mb.enabledFlag || !mb.gameObject.Live) continue;
                    // A behaviour destroyed before its first frame (e.g. in Awake) never starts.
                    if (endOfFrameDestroys.Contains(mb) || endOfFrameDestroys.Contains(mb.gameObject)) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        // Update / FixedUpdate: enabled, started behaviours on active scene objects
        static void Broadcast(string message)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && mb.started && mb.enabledFlag && !mb.destroyed
                    && FindMethod(mb.GetType(), message) != null && mb.gameObject.Live)
                    Call(mb, message);
        }

        static void PostRender()
        {
            foreach (Component c in components.ToArray())
                if (c is Camera cam && cam.enabled && !cam.destroyed && cam.gameObject.Live)
                    foreach (Component s in cam.gameObject.components.ToArray())
                        if (s is MonoBehaviour mb && mb.enabledFlag && !mb.destroyed && FindMethod(mb.GetType(), "OnPostRender") != null)
                            Call(mb, "OnPostRender");
        }

        // OnBecameInvisible once when a rendered object leaves the main camera's view
        static void BecameInvisible()
        {
            // Unity tests each renderer's bounds against every camera and also sends
            // OnBecameVisible. This stub checks only the object's transform position against the
            // main camera and sends only OnBecameInvisible.
            Camera cam = Camera.main;
            if (cam == null) return;
            Dictionary<GameObject, bool> now = new Dictionary<GameObject, bool>();
            foreach (Component c in components.ToArray())
            {
                if (!(c is Renderer) || c.destroyed || now.ContainsKey(c.gameObject) || !c.gameObject.Live) continue;
                GameObject go = c.gameObject;
                if (!go.components.Exists(s => s is MonoBehaviour && FindMethod(s.GetType(), "OnBecameInvisible") != null)) continue;
                Vector3 p = cam.WorldToScreenPoint(go.transform.position);
                bool visible = p.z > 0f && p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
                now[go] = visible;
                if (!visible && wasVisible.TryGetValue(go, out bool before) && before) Send(go, "OnBecameInvisible", null);
            }
            wasVisible = now;
        }

        // ---- host input and events ----
        public static void PressKey(KeyCode key) { Input.pending.Add(key); }
        public static void SetPointer(float x, float y) { Input.mousePosition = new Vector3(x, y, 0f); }
        public static void Click(float x, float y) { SetPointer(x, y); PressKey(KeyCode.Mouse0); }

        public static void Contact(GameObject a, GameObject b, Vector3 point)
        {
            Collider ca = a.GetComponentInChildren<Collider>();
            Collider cb = b.GetComponentInChildren<Collider>();
            // Contacts happen only when the host calls this. No Rigidbody is needed and no Stay or
            // Exit messages follow, while Unity requires a Rigidbody on one side and sends those.
            // A trigger message passes null when the other object has no collider.
            if ((ca != null && ca.isTrigger) || (cb != null && cb.isTrigger))
            {
                if (a.Live) Send(a, "OnTriggerEnter", cb);
                if (b.Live) Send(b, "OnTriggerEnter", ca);
                return;
            }
            if (cb != null && a.Live) Send(a, "OnCollisionEnter", new Collision(cb, point));
            if (ca != null && b.Live) Send(b, "OnCollisionEnter", new Collision(ca, point));
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.gameObject.Live && FindMethod(mb.GetType(), "OnApplicationPause") != null)
                    CallMessage(mb, "OnApplicationPause", paused);
        }

        // a message to every behaviour of the object that has the method (disabled ones included, as Unity does);
        // false when none has it
        internal static bool Send(GameObject go, string message, object arg)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && FindMethod(mb.GetType(), message) != null)
                {
                    received = true;
                    CallMessage(mb, message, arg);
                }
            return received;
        }

        public static void Reset()
        {
            foreach (GameObject go in objects) go.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            objects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear(); pendingStart.Clear();
            endOfFrameDestroys.Clear(); delayedDestroys.Clear(); dying.Clear(); wasVisible.Clear();
            building = loading = inFrame = inEndPhase = false;
            pendingLoad = null;
            activeScene = "";
            fixedAccumulator = 0f;
            Time.Reset();
            Input.Reset();
            Screen.width = 1280; Screen.height = 720;
            Application.platform = RuntimePlatform.LinuxPlayer;
            PlayerPrefs.Reset();
            QuitRequested = false;
            Resetting?.Invoke();
        }

        // ---- lifecycle ----
        // Awake (once), then OnEnable and a queued Start when enabled; deferred while a scene is built
        internal static void Activate(MonoBehaviour mb)
        {
            if (building || mb.destroyed || !mb.gameObject.Live) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed || !mb.gameObject.Live) return;
            }
            if (mb.enabledFlag)
            {
                Call(mb, "OnEnable");
                QueueStart(mb);
            }
        }

        internal static void QueueStart(MonoBehaviour mb)
        {
            if (mb.started || mb.startQueued) return;
            mb.startQueued = true;
            pendingStart.Add(mb);
        }

        static List<MonoBehaviour> Behaviours(GameObject go, bool activeOnly)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            AddBehaviours(go, activeOnly, list, true);
            return list;
        }
        static void AddBehaviours(GameObject go, bool activeOnly, List<MonoBehaviour> list, bool top)
        {
            if (activeOnly && !top && !go.activeSelf) return;
            foreach (Component c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
            foreach (Transform t in go.transform.children) AddBehaviours(t.gameObject, activeOnly, list, false);
        }

        // a new tree (Instantiate) entered the scene
        internal static void Activated(GameObject root)
        {
            if (building || !root.Live) return;
            foreach (MonoBehaviour mb in Behaviours(root, true)) if (!mb.awoken) Activate(mb);
        }

        // the object was (or was not) live before an activation or reparenting: send OnEnable/OnDisable down the tree
        internal static void LiveChanged(GameObject go, bool wasLive)
        {
            bool live = go.Live;
            if (live == wasLive) return;
            foreach (MonoBehaviour mb in Behaviours(go, true))
            {
                if (live) { Activate(mb); continue; }
                StopCoroutines(mb, c => true);
                if (mb.awoken && mb.enabledFlag && !mb.destroyed) Call(mb, "OnDisable");
            }
        }

        // ---- destroying ----
        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay > 0f) delayedDestroys.Add(new KeyValuePair<Object, float>(obj, (float)Time.timeD + delay));
            else if (!endOfFrameDestroys.Contains(obj)) endOfFrameDestroys.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed || !dying.Add(obj)) return;
            try
            {
                if (obj is GameObject go)
                {
                    bool live = go.Live, prefab = go.transform.root.gameObject.prefab;
                    List<MonoBehaviour> all = Behaviours(go, false);
                    if (live)
                        foreach (MonoBehaviour mb in Behaviours(go, true))
                            if (mb.awoken && mb.enabledFlag && !mb.destroyed) Call(mb, "OnDisable");
                    if (!prefab)
                        foreach (MonoBehaviour mb in all) if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                    go.transform.Detach();
                    MarkDestroyed(go);
                    objects.RemoveAll(o => o.destroyed);
                    components.RemoveAll(c => c.destroyed);
                }
                else if (obj is Transform) Console.WriteLine("Error: Destroying the transform component is not permitted.");
                else if (obj is Component c)
                {
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.awoken && mb.enabledFlag && mb.gameObject.Live) Call(mb, "OnDisable");
                        if (mb.awoken) Call(mb, "OnDestroy");
                    }
                    c.gameObject.components.Remove(c);
                    Forget(c);
                    components.Remove(c);
                }
                else obj.destroyed = true;
            }
            finally { dying.Remove(obj); }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) Forget(c);
            foreach (Transform t in go.transform.children) MarkDestroyed(t.gameObject);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (!(c is MonoBehaviour mb)) return;
            StopCoroutines(mb, x => true);
            invokes.RemoveAll(i => i.owner == mb);
            pendingStart.Remove(mb);
        }

        // ---- messages by reflection (any visibility, base classes included) ----
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methodCache.TryGetValue(type, out Dictionary<string, MethodInfo> byName))
                methodCache[type] = byName = new Dictionary<string, MethodInfo>();
            if (byName.TryGetValue(name, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) { found = m; break; }
            byName[name] = found;
            return found;
        }

        // calls the method (with the argument when it takes one); errors are printed, not thrown
        internal static object Invoke(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { arg } : null); }
            catch (TargetInvocationException e) { Error(e.InnerException ?? e); }
            catch (ArgumentException e) { Error(e); }
            return null;
        }

        // a message: an IEnumerator result runs as a coroutine
        internal static void CallMessage(MonoBehaviour mb, string name, object arg)
        {
            // Here any message whose method returns an IEnumerator starts a coroutine, Awake and
            // Update included, whereas Unity runs only some messages, such as Start and the
            // collision messages, as coroutines.
            if (Invoke(mb, name, arg) is IEnumerator routine) StartCoroutine(mb, routine, null);
        }
        internal static void Call(MonoBehaviour mb, string name) { CallMessage(mb, name, null); }

        internal static void Error(Exception e) { Console.WriteLine("Error: " + e); }

        // ---- Invoke ----
        sealed class InvokeEntry { public MonoBehaviour owner; public string method; public double due; }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time)
        {
            if (FindMethod(mb.GetType(), method) == null)
                Console.WriteLine("Error: Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called.");
            else invokes.Add(new InvokeEntry { owner = mb, method = method, due = Time.timeD + time });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method) { invokes.RemoveAll(i => i.owner == mb && i.method == method); }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (Time.timeD < i.due - 1e-5 || !invokes.Remove(i)) continue;
                if (!i.owner.destroyed) Call(i.owner, i.method);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.gameObject.Live)
            {
                Console.WriteLine("Error: Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && match(c)) { c.done = true; coroutines.Remove(c); }
        }

        // runs the routine to its next yield and decides when it resumes
        static void Advance(Coroutine c)
        {
            if (c.done) return;
            if (c.owner.destroyed || !c.owner.gameObject.Live) { Finish(c); return; }
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Error(e); more = false; }
            if (!more || c.done) { Finish(c); return; }
            object y = c.routine.Current;
            c.kind = Coroutine.Kind.Frame;
            c.frame = Time.frameCount + 1;
            if (y is WaitForSeconds w) { c.kind = Coroutine.Kind.Seconds; c.until = Time.timeD + w.seconds; }
            else if (y is WaitForEndOfFrame) { c.kind = Coroutine.Kind.EndOfFrame; c.frame = inFrame && !inEndPhase ? Time.frameCount : Time.frameCount + 1; }
            else
            {
                if (y is IEnumerator nested)
                {
                    y = new Coroutine { owner = c.owner, routine = nested };
                    coroutines.Add((Coroutine)y);
                    Advance((Coroutine)y);
                }
                if (y is Coroutine child && !child.done) { c.kind = Coroutine.Kind.Child; child.waiter = c; }
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            Coroutine w = c.waiter;
            c.waiter = null;
            if (w != null && !w.done && w.kind == Coroutine.Kind.Child) Advance(w);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Kind { Frame, Seconds, EndOfFrame, Child }
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal Kind kind;
        internal int frame;
        internal double until;
        internal Coroutine waiter;
        internal Coroutine() { }

        internal bool ReadyInFrame()
        {
            if (Time.frameCount < frame) return false;
            return kind == Kind.Frame || (kind == Kind.Seconds && Time.timeD >= until - 1e-5);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
