// The stand-in's frame loop (stand-in only): lifecycle messages, coroutines, invokes, deferred destroys and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Does Unity's part of a frame; the host and tests drive it.</summary>
    public static class EngineLoop
    {
        /// <summary>Unscaled length of one frame in seconds.</summary>
        public const float FrameTime = 0.02f;
        const double Eps = 1e-5;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string name;
            internal MethodInfo method;
            internal double due, rate;
            internal int frame;
            internal bool dead;
        }

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Component> s_live = new List<Component>();
        static List<Component> s_unstarted = new List<Component>();
        static readonly List<Coroutine> s_routines = new List<Coroutine>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
        static List<Component> s_pending;
        static readonly Dictionary<(Type, string, bool), MethodInfo> s_methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static double s_time, s_real, s_fixed;

        /// <summary>Frames stepped since the last Reset.</summary>
        public static int FrameCount { get; private set; }

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Fresh engine state: every object gone (with OnDisable/OnDestroy, as on quitting, so saves go to the old
        /// PlayerPrefs file), loop and clock cleared, scenes unregistered,
        /// PlayerPrefs read from the path (null: env PLAYERPREFS_PATH, else "PlayerPrefs.json" in the working folder).</summary>
        public static void Reset(string playerPrefsPath = null)
        {
            // The loaded scene goes first, then what DontDestroyOnLoad kept.
            foreach (bool kept in new[] { false, true })
                foreach (GameObject go in s_objects.ToArray())
                    if (!go.m_destroyed && go.m_keep == kept && ReferenceEquals(go.m_transform.m_parent, null)) DestroyTree(go, true);
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components) c.m_destroyed = true;
            }
            foreach (Coroutine r in s_routines) r.m_done = true;
            s_objects.Clear();
            s_live.Clear();
            s_unstarted.Clear();
            s_routines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            s_pending = null;
            FrameCount = 0;
            s_time = s_real = s_fixed = 0;
            QuitRequested = false;
            Time.Reset();
            Application.platform = RuntimePlatform.LinuxPlayer;
            Debug.isDebugBuild = false;
            SceneManager.ResetState();
            Input.ResetState();
            Random.Reseed();
            QualitySettings.ResetState();
            Purchasing.StandInStore.ResetState();
            PlayerPrefs.Load(playerPrefsPath);
        }

        /// <summary>Runs one frame of FrameTime unscaled seconds.</summary>
        public static void Step()
        {
            // In Unity a frame lasts as long as it really takes; here every Step advances the
            // unscaled clock by exactly FrameTime, so 50 Steps always make one second of unscaled
            // time, whatever the wall clock did.
            FrameCount++;
            s_real += FrameTime;
            double dt = (double)FrameTime * Time.timeScale;
            s_time += dt;
            // realtimeSinceStartup follows this stepped clock, not the wall clock Unity reads, so
            // it stands still between Steps.
            Time.realtimeSinceStartup = (float)s_real;
            SetClock(s_time, dt);
            Input.NewFrame();
            SceneManager.Update();
            RunStarts();
            double fdt = Time.fixedDeltaTime;
            while (fdt > 0 && s_fixed + fdt <= s_time + Eps)
            {
                s_fixed += fdt;
                SetClock(s_fixed, fdt);
                RunMessages(1);
                Physics.Simulate();
            }
            SetClock(s_time, dt);
            RunMessages(0);
            RunRoutines(false);
            RunInvokes();
            RunMessages(2);
            // Nothing is rendered here, so WaitForEndOfFrame resumes right after LateUpdate; Unity
            // resumes it after rendering the frame.
            RunRoutines(true);
            RunDestroys();
            s_live.RemoveAll(c => c.m_destroyed);
            s_routines.RemoveAll(r => r.m_done);
            s_invokes.RemoveAll(i => i.dead);
            s_objects.RemoveAll(g => g.m_destroyed);
        }

        /// <summary>Steps for the given unscaled seconds.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Step();
        }

        /// <summary>A template outside the scene (a prefab): no lifecycle calls, not found by Find, survives scene loads.</summary>
        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.m_prefab = true;
            return go;
        }

        static void SetClock(double time, double delta)
        {
            Time.time = (float)time;
            Time.deltaTime = (float)delta;
        }

        static bool IsEnabled(Component c) { return !(c is Behaviour b) || b.m_enabled; }

        static void RunMessages(int kind)
        {
            int n = s_live.Count;
            for (int i = 0; i < n; i++)
            {
                Component c = s_live[i];
                Action a = kind == 0 ? c.m_update : kind == 1 ? c.m_fixedUpdate : c.m_lateUpdate;
                if (a == null || c.m_destroyed || !c.m_started || !IsEnabled(c) || !c.m_go.InScene) continue;
                try { a(); }
                catch (Exception e) { LogException(e); }
            }
        }

        static void RunStarts()
        {
            List<Component> waiting = new List<Component>();
            for (int i = 0; i < s_unstarted.Count; i++)
            {
                Component c = s_unstarted[i];
                if (c.m_destroyed) continue;
                if (!IsEnabled(c) || !c.m_go.InScene) { waiting.Add(c); continue; }
                c.m_started = true;
                Call(c, "Start");
            }
            s_unstarted = waiting;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name) { return Lookup(type, name, false); }

        /// <summary>Most-derived declaration of a parameterless method (or, for messages, one taking one argument).</summary>
        static MethodInfo Lookup(Type type, string name, bool oneArg)
        {
            var key = (type, name, oneArg);
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (Type k = type; k != null && found == null; k = k.BaseType)
                found = oneArg
                    ? k.GetMethods(Declared).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1)
                    : k.GetMethod(name, Declared, null, Type.EmptyTypes, null);
            return s_methods[key] = found;
        }

        static Action Bind(Component c, string name)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            if (m.ReturnType == typeof(void)) return (Action)m.CreateDelegate(typeof(Action), c);
            return () => Call(c, name);
        }

        internal static void Call(object target, string name) { Invoke(target, FindMethod(target.GetType(), name), null); }

        static void Invoke(object target, MethodInfo m, object[] args)
        {
            if (m == null) return;
            object r;
            try { r = m.Invoke(target, args); }
            catch (Exception e) { LogException(e); return; }
            if (r is IEnumerator e2 && target is MonoBehaviour mb) StartCoroutine(mb, e2);
        }

        static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Debug.LogError(e.ToString());
        }

        /// <summary>
        /// Finding no receiver logs nothing here, whereas Unity's SendMessage by default
        /// (SendMessageOptions.RequireReceiver) logs an error when no component has the method.
        /// </summary>
        internal static void SendMessage(GameObject go, string method, object arg)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_destroyed || !c.m_awake || !IsEnabled(c)) continue;
                MethodInfo m = Lookup(c.GetType(), method, true);
                if (m != null) Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
        }

        // ---- lifecycle ----

        internal static Component AddComponent(GameObject go, Type t)
        {
            if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
            {
                Debug.LogError("AddComponent: " + t + " is not a component type.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(t)) return SwapTransform(go, t);
            Component c = Create(go, t);
            Wake(c);
            return c;
        }

        static Component Create(GameObject go, Type t)
        {
            Component c = (Component)Serialization.New(t);
            c.m_go = go;
            Serialization.Fill(c);
            go.m_components.Add(c);
            return c;
        }

        /// <summary>Stand-in only: AddComponent&lt;RectTransform&gt;() replaces the Transform, keeping local values and hierarchy.</summary>
        static Transform SwapTransform(GameObject go, Type t)
        {
            Transform old = go.m_transform;
            if (old.GetType() == t) return old;
            Transform nt = (Transform)Serialization.New(t);
            nt.m_go = go;
            nt.CopyLocal(old);
            nt.m_parent = old.m_parent;
            nt.m_children = old.m_children;
            if (!ReferenceEquals(old.m_parent, null)) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = nt;
            foreach (Transform ch in nt.m_children) ch.m_parent = nt;
            old.m_children = new List<Transform>();
            old.m_parent = null;
            old.m_destroyed = true;
            go.m_components[0] = nt;
            go.m_transform = nt;
            return nt;
        }

        /// <summary>Awake (once) then OnEnable, if the component's object is active and in the scene; queued during a scene build.</summary>
        static void Wake(Component c)
        {
            if (c.m_destroyed || c is Transform || !c.m_go.InScene) return;
            if (s_pending != null)
            {
                if (!c.m_queued) s_pending.Add(c);
                c.m_queued = true;
                return;
            }
            if (!c.m_awake)
            {
                c.m_awake = true;
                c.m_update = Bind(c, "Update");
                c.m_fixedUpdate = Bind(c, "FixedUpdate");
                c.m_lateUpdate = Bind(c, "LateUpdate");
                s_live.Add(c);
                s_unstarted.Add(c);
                Call(c, "Awake");
            }
            if (!c.m_destroyed && !c.m_onEnabled && IsEnabled(c) && c.m_go.InScene)
            {
                c.m_onEnabled = true;
                Call(c, "OnEnable");
            }
        }

        static void Sleep(Component c)
        {
            if (!c.m_onEnabled) return;
            c.m_onEnabled = false;
            Call(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (ReferenceEquals(b.m_go, null) || b.m_destroyed) return;
            if (b.m_enabled) Wake(b);
            else Sleep(b);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_active == value) return;
            bool was = go.InScene;
            go.m_active = value;
            ActiveMaybeChanged(go, was);
        }

        /// <summary>Sends Awake/OnEnable or OnDisable through the hierarchy when its being active in the scene changed.</summary>
        internal static void ActiveMaybeChanged(GameObject go, bool was)
        {
            bool now = go.InScene;
            if (now == was || go.m_destroyed) return;
            foreach (GameObject g in go.Below(true))
                foreach (Component c in g.m_components.ToArray())
                {
                    if (!now)
                    {
                        Sleep(c);
                        if (c is MonoBehaviour mb) StopCoroutines(mb);
                    }
                    else if (g.InScene) Wake(c);
                }
        }

        /// <summary>Runs a scene builder with Awake/OnEnable held back, then sends them in creation order.</summary>
        internal static void BuildScene(Action build)
        {
            List<Component> outer = s_pending, pending = new List<Component>();
            s_pending = pending;
            try { build(); }
            catch (Exception e) { LogException(e); }
            finally { s_pending = outer; }
            foreach (Component c in pending)
            {
                c.m_queued = false;
                Wake(c);
            }
        }

        /// <summary>Destroys every scene root not kept by DontDestroyOnLoad, with OnDisable/OnDestroy.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && ReferenceEquals(go.m_transform.m_parent, null) && !go.m_prefab && !go.m_keep) DestroyTree(go, true);
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object o, float t)
        {
            if (!ReferenceEquals(o, null) && !o.m_destroyed) s_destroys.Add(new KeyValuePair<Object, double>(o, s_time + t));
        }

        static void RunDestroys()
        {
            List<KeyValuePair<Object, double>> later = new List<KeyValuePair<Object, double>>();
            for (int i = 0; i < s_destroys.Count; i++)
            {
                if (s_destroys[i].Value <= s_time + Eps) DestroyNow(s_destroys[i].Key);
                else if (!s_destroys[i].Key.m_destroyed) later.Add(s_destroys[i]);
            }
            s_destroys = later;
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.m_destroyed) return;
            if (o is GameObject go)
            {
                DestroyTree(go, true);
                return;
            }
            Component c = o as Component;
            if (c == null)
            {
                o.m_destroyed = true;
                return;
            }
            if (c is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
                return;
            }
            if (c.m_dying) return;
            c.m_dying = true;
            Sleep(c);
            if (c.m_awake) Call(c, "OnDestroy");
            c.m_go.m_components.Remove(c);
            c.m_destroyed = true;
        }

        static void DestroyTree(GameObject go, bool messages)
        {
            if (go.m_dying) return;
            List<GameObject> tree = go.Below(true);
            foreach (GameObject g in tree) g.m_dying = true;
            if (messages)
            {
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_components.ToArray()) Sleep(c);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_components.ToArray())
                        if (c.m_awake && !c.m_destroyed && !c.m_dying)
                        {
                            c.m_dying = true;
                            Call(c, "OnDestroy");
                        }
            }
            Transform p = go.m_transform.m_parent;
            if (!ReferenceEquals(p, null)) p.m_children.Remove(go.m_transform);
            foreach (GameObject g in tree)
            {
                g.m_destroyed = true;
                foreach (Component c in g.m_components) c.m_destroyed = true;
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb.m_destroyed || !mb.m_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(mb);
            co.m_stack.Push(routine);
            s_routines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine r in s_routines)
                if (r.m_owner == mb) r.m_done = true;
        }

        /// <summary>Runs a coroutine to its next yield; a yielded IEnumerator runs nested, a finished Coroutine is not waited for.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    LogException(e);
                    co.m_stack.Clear();
                    more = false;
                }
                if (co.m_done) return;
                if (!more)
                {
                    if (co.m_stack.Count > 0) co.m_stack.Pop();
                    if (co.m_stack.Count > 0) continue;
                    co.m_done = true;
                    foreach (Coroutine w in s_routines.ToArray())
                        if (w.m_wait == co && !w.m_done) Advance(w);
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                if (y is Coroutine child && child.m_done) continue;
                co.m_wait = y;
                co.m_frame = FrameCount;
                if (y is WaitForSeconds ws) co.m_until = s_time + ws.m_seconds;
                // Realtime waits count the same stepped unscaled clock: waiting 0.5 s takes 25
                // Steps however long they really last, where Unity measures wall-clock time.
                if (y is WaitForSecondsRealtime wr) co.m_until = s_real + wr.m_seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            object y = co.m_wait;
            if (y is WaitForEndOfFrame) return false;
            if (y is Coroutine c) return c.m_done || c.m_owner.m_destroyed;
            if (FrameCount <= co.m_frame) return false;
            if (y is WaitForSeconds) return s_time + Eps >= co.m_until;
            if (y is WaitForSecondsRealtime) return s_real + Eps >= co.m_until;
            if (y is AsyncOperation op) return op.isDone;
            if (y is CustomYieldInstruction cy)
            {
                try { return !cy.keepWaiting; }
                catch (Exception e)
                {
                    LogException(e);
                    co.m_done = true;
                    return false;
                }
            }
            return true;
        }

        static void RunRoutines(bool endOfFrame)
        {
            int n = s_routines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine co = s_routines[i];
                if (co.m_done) continue;
                if (co.m_owner.m_destroyed) co.m_done = true;
                else if (endOfFrame ? co.m_wait is WaitForEndOfFrame : Ready(co)) Advance(co);
            }
        }

        // ---- invokes ----

        internal static void Invoke(MonoBehaviour mb, string name, float time, float rate)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            s_invokes.Add(new Invocation { owner = mb, name = name, method = m, due = s_time + time, rate = rate, frame = FrameCount });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (Invocation i in s_invokes)
                if (i.owner == mb && (name == null || i.name == name)) i.dead = true;
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name)
        {
            return s_invokes.Any(i => !i.dead && i.owner == mb && i.name == name);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in s_invokes.Where(i => !i.dead && FrameCount > i.frame && i.due <= s_time + Eps).OrderBy(i => i.due).ToList())
            {
                if (i.dead) continue;
                if (i.owner.m_destroyed)
                {
                    i.dead = true;
                    continue;
                }
                // Any negative rate, including one given to InvokeRepeating, makes a one-shot call
                // here, and a rate of 0 leaves due unchanged so the call fires every frame; Unity
                // throws when InvokeRepeating gets a repeat rate of 0.00001 or less.
                if (i.rate < 0) i.dead = true;
                else
                {
                    i.due += i.rate;
                    i.frame = FrameCount;
                }
                Invoke(i.owner, i.method, null);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component oc ? oc.m_go : null);
            if (src == null)
            {
                Object o = original.CloneObject();
                o.m_destroyed = false;
                if (o.m_id == original.m_id) o.m_id = Object.NewId();
                o.name = original.name + "(Clone)";
                return o;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(src, map, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs) Serialization.Copy(p.Key, p.Value, map);
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is GameObject g) ((GameObject)kv.Value).m_active = g.m_active;
            root.name = src.name + "(Clone)";
            Transform rt = root.m_transform;
            if (parent != null)
            {
                rt.m_parent = parent;
                parent.m_children.Add(rt);
            }
            if (placed)
            {
                rt.position = position;
                rt.rotation = rotation;
            }
            else if (parent == null)
            {
                rt.m_pos = src.m_transform.position;
                rt.m_rot = src.m_transform.rotation;
            }
            foreach (GameObject g in root.Below(false))
                foreach (Component c in g.m_components.ToArray())
                    if (g.InScene && g.activeInHierarchy) Wake(c);
            return original is Component ? map[original] : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject g = new GameObject(src.name);
            if (src.m_transform.GetType() != typeof(Transform)) SwapTransform(g, src.m_transform.GetType());
            g.m_transform.CopyLocal(src.m_transform);
            map[src] = g;
            map[src.m_transform] = g.m_transform;
            foreach (Component c in src.m_components)
            {
                if (c is Transform) continue;
                Component n = Create(g, c.GetType());
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform ch in src.m_transform.m_children)
            {
                Transform ct = CloneTree(ch.m_go, map, pairs).m_transform;
                ct.m_parent = g.m_transform;
                g.m_transform.m_children.Add(ct);
            }
            return g;
        }
    }
}
