// Stand-in for Unity's player loop: fixed frames of 1/60 s of game time. Each frame: Start for new
// scripts, Update, coroutines, Invoke timers, plug-in ticks (tweens), LateUpdate, end-of-frame
// coroutines, then the destroys asked for during the frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameTime = 1f / 60f;
        public static float timeScale = 1f;
        /// <summary>
        /// deltaTime is always a fixed 1/60 s scaled by timeScale, however long the frame really
        /// takes, unlike Unity, where it measures the real length of the last frame.
        /// </summary>
        public static float deltaTime => FrameTime * timeScale;
        public static float unscaledDeltaTime => FrameTime;
        // Summed as double, as Unity does, so long runs keep the clock's pace.
        internal static double s_time, s_unscaledTime;
        public static float time => (float)s_time;
        public static float unscaledTime => (float)s_unscaledTime;
        public static int frameCount { get; internal set; }
    }

    public static class EngineLoop
    {
        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> s_destroys = new List<(Object, float)>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool s_buildingAsset;

        /// <summary>Ticked once a frame after Update and coroutines (tweens, animation states).</summary>
        public static event Action PostUpdate;
        /// <summary>Called by Reset, for the plug-ins to drop their state.</summary>
        public static event Action OnReset;
        /// <summary>Exceptions thrown by game code during frames (they are logged, and the loop goes on, as in Unity).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        class Invocation { public MonoBehaviour target; public string method; public float time; }

        /// <summary>Clears the scene, the clock and the plug-ins' state.</summary>
        public static void Reset()
        {
            foreach (GameObject go in AllGameObjects()) go.OnDestroyed();
            s_roots.Clear(); s_behaviours.Clear(); s_pendingStart.Clear(); s_coroutines.Clear();
            s_destroys.Clear(); s_invokes.Clear(); Exceptions.Clear();
            Time.s_time = 0; Time.s_unscaledTime = 0; Time.frameCount = 0; Time.timeScale = 1f;
            Random.InitState(1);
            OnReset?.Invoke();
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.FrameTime - 1e-4);
            for (int i = 0; i < frames; i++) RunFrame();
        }

        /// <summary>
        /// RunFrame never sends FixedUpdate, unlike Unity's loop, which sends it on its fixed
        /// physics steps.
        /// </summary>
        public static void RunFrame()
        {
            Time.frameCount++;
            Time.s_time += Time.deltaTime;
            Time.s_unscaledTime += Time.FrameTime;
            Input.BeginFrame();

            while (s_pendingStart.Count > 0)
            {
                MonoBehaviour[] starting = s_pendingStart.ToArray();
                s_pendingStart.Clear();
                foreach (MonoBehaviour b in starting)
                {
                    if (b.m_started || b.m_destroyed) continue;
                    if (!b.isActiveAndEnabled) continue;
                    b.m_started = true;
                    SendStart(b);
                }
            }

            foreach (MonoBehaviour b in s_behaviours.ToArray())
                if (b.m_started && b.isActiveAndEnabled) Send(b, "Update");

            foreach (Coroutine c in s_coroutines.ToArray())
                if (!c.m_done && !c.IsWaiting(false)) c.Step();
            s_coroutines.RemoveAll(c => c.m_done);

            foreach (Invocation inv in s_invokes.ToArray())
            {
                if (inv.time > Time.time || !s_invokes.Contains(inv)) continue;
                s_invokes.Remove(inv);
                if (inv.target && inv.target.isActiveAndEnabled) Send(inv.target, inv.method);
            }

            try { PostUpdate?.Invoke(); }
            catch (Exception e) { ReportException(e); }

            foreach (MonoBehaviour b in s_behaviours.ToArray())
                if (b.m_started && b.isActiveAndEnabled) Send(b, "LateUpdate");

            foreach (Coroutine c in s_coroutines.ToArray())
                if (!c.m_done && c.m_endOfFrame) c.Step();

            foreach (var d in s_destroys.ToArray())
            {
                if (d.time > Time.time) continue;
                s_destroys.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationPause(true) and OnApplicationQuit to every script, as Unity does on quit.</summary>
        public static void Quit()
        {
            // The objects stay in the scene afterwards, so no OnDisable or OnDestroy follows,
            // unlike Unity, which destroys the scene's objects after OnApplicationQuit.
            foreach (MonoBehaviour b in s_behaviours.ToArray()) if (b.m_awoken) Send(b, "OnApplicationPause", true);
            foreach (MonoBehaviour b in s_behaviours.ToArray()) if (b.m_awoken) Send(b, "OnApplicationQuit");
        }

        public static void ReportException(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- objects ----

        internal static void AddRoot(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }
        internal static IEnumerable<GameObject> Roots() => s_roots.ToArray();
        public static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject root in s_roots.ToArray())
                foreach (GameObject go in Walk(root)) yield return go;
        }
        static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.m_children.ToArray())
                foreach (GameObject g in Walk(c.gameObject)) yield return g;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour b && c.gameObject.activeInHierarchy) Activate(b);
        }

        internal static void EnabledChanged(Behaviour c)
        {
            if (!(c is MonoBehaviour b) || !b.m_awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Activate(b);
            else Deactivate(b, false);
        }

        /// <summary>After a change of active flag or parent: Awake/OnEnable or OnDisable down the hierarchy.</summary>
        internal static void ActiveStateChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (isActive == wasActive) return;
            foreach (GameObject g in Walk(go))
            {
                foreach (Component c in g.m_components.ToArray())
                {
                    if (!(c is MonoBehaviour b) || b.m_destroyed) continue;
                    if (isActive) { if (g.activeInHierarchy) Activate(b); }
                    else Deactivate(b, true);
                }
            }
        }

        static void Activate(MonoBehaviour b)
        {
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                s_behaviours.Add(b);
                Send(b, "Awake");
                if (b.m_destroyed || !b.gameObject.activeInHierarchy) return;
            }
            if (b.enabled && !b.m_enableSent)
            {
                b.m_enableSent = true;
                Send(b, "OnEnable");
                if (!b.m_started && !s_pendingStart.Contains(b)) s_pendingStart.Add(b);
            }
        }

        static void Deactivate(MonoBehaviour b, bool objectInactive)
        {
            if (objectInactive) b.StopAllCoroutines();
            if (b.m_enableSent)
            {
                b.m_enableSent = false;
                Send(b, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float time)
        {
            s_destroys.Add((obj, time));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in Walk(go))
                    foreach (Component c in g.m_components.ToArray()) DestroyComponent(c);
                if (go.transform.parent != null) go.transform.parent.m_children.Remove(go.transform);
                else RemoveRoot(go);
                foreach (GameObject g in Walk(go)) g.OnDestroyed();
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored here, whereas Unity also refuses it
                // but logs an error.
                if (c is Transform) return;
                DestroyComponent(c);
                c.gameObject.m_components.Remove(c);
                c.OnDestroyed();
            }
            else obj.OnDestroyed();
        }

        static void DestroyComponent(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            if (b.m_awoken)
            {
                Deactivate(b, true);
                Send(b, "OnDestroy");
            }
            s_behaviours.Remove(b);
            s_pendingStart.Remove(b);
            CancelInvoke(b, null);
        }

        // ---- coroutines and invokes ----

        internal static void AddCoroutine(Coroutine c) { s_coroutines.Add(c); }

        internal static void AddInvoke(MonoBehaviour b, string method, float time)
        {
            s_invokes.Add(new Invocation { target = b, method = method, time = Time.time + time });
        }
        internal static void CancelInvoke(MonoBehaviour b, string method)
        {
            s_invokes.RemoveAll(i => i.target == (object)b && (method == null || i.method == method));
        }

        // ---- messages ----

        /// <summary>The method of that name on the type or its bases, public or not.</summary>
        public static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo found)) return found;
            MethodInfo m = null;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
            }
            s_methods[(type, name)] = m;
            return m;
        }

        static void SendStart(MonoBehaviour b)
        {
            MethodInfo m = FindMethod(b.GetType(), "Start");
            if (m == null) return;
            try
            {
                object r = m.Invoke(b, null);
                if (r is System.Collections.IEnumerator e) b.StartCoroutine(e);
            }
            catch (Exception e) { ReportException(e); }
        }

        internal static void Send(MonoBehaviour b, string message, object arg = null)
        {
            MethodInfo m = FindMethod(b.GetType(), message);
            if (m == null) return;
            try
            {
                object r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                // An IEnumerator returned while the object is inactive is dropped without a
                // message, where Unity logs an error that the coroutine couldn't be started.
                if (r is System.Collections.IEnumerator e && b.gameObject.activeInHierarchy) b.StartCoroutine(e);
            }
            catch (Exception e) { ReportException(e); }
        }
    }
}
