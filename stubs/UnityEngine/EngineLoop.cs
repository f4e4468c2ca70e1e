// Stand-in for UnityEngine (player loop): frame order, lifecycle messages by reflection, coroutines, Invoke timers, deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 0.02f;
        /// <summary>Raised once per frame right after FixedUpdate.</summary>
        public static event Action PhysicsStep;
        /// <summary>Raised each frame before Update.</summary>
        public static event Action PreUpdate;
        /// <summary>Raised each frame after Update, coroutines and Invoke timers, before LateUpdate.</summary>
        public static event Action TweenUpdate;
        /// <summary>Raised by Reset(); stand-ins with static state clear it here.</summary>
        public static event Action Resetting;

        private static string dataFolder;
        public static string DataFolder
        {
            get => dataFolder ??= System.IO.Path.Combine(AppContext.BaseDirectory, "SaveData");
            set { dataFolder = value; PlayerPrefs.Unload(); }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();
        private static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        private static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        /// <summary>Objects created while a scene builder runs; woken when it returns.</summary>
        internal static List<GameObject> deferred;
        internal static int assetScopes, suspend;

        private sealed class InvokeTimer { public MonoBehaviour owner; public string method; public double due; }

        /// <summary>Live, non-asset objects (roots and children), in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects
        {
            get
            {
                foreach (var g in objects.ToArray())
                {
                    if (!g.isDestroyed && !g.isAsset)
                    {
                        yield return g;
                    }
                }
            }
        }

        /// <summary>While open, new GameObjects are assets (prefabs): no lifecycle, not found, survive scene loads.</summary>
        public static IDisposable AssetScope() { assetScopes++; return new Scope(() => assetScopes--); }
        private sealed class Scope : IDisposable
        {
            private Action end;
            public Scope(Action end) { this.end = end; }
            public void Dispose() { end?.Invoke(); end = null; }
        }

        // ---- frame ----
        public static void Frame()
        {
            Time.Advance();
            RunPendingStarts();
            // Exactly one FixedUpdate runs per frame here; Unity runs it zero or more times per
            // frame to keep pace with the fixed timestep.
            ForEachBehaviour("FixedUpdate");
            PhysicsStep?.Invoke();
            PreUpdate?.Invoke();
            ForEachBehaviour("Update");
            RunCoroutines();
            RunInvokes();
            TweenUpdate?.Invoke();
            ForEachBehaviour("LateUpdate");
            RunDestroys();
            SceneManagement.SceneManager.RunPendingLoad();
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < n && !Application.quitRequested; i++)
            {
                Frame();
            }
        }

        public static void Reset()
        {
            foreach (var g in objects)
            {
                g.isDestroyed = true;
                foreach (var c in g.components)
                {
                    c.isDestroyed = true;
                }
            }
            foreach (var s in scriptableObjects)
            {
                s.isDestroyed = true;
            }
            objects.Clear(); behaviours.Clear(); scriptableObjects.Clear(); pendingStart.Clear();
            coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            deferred = null; assetScopes = 0; suspend = 0;
            Time.Reset();
            Random.Reset();
            Application.quitRequested = false;
            PlayerPrefs.Unload();
            Resources.Clear();
            SceneManagement.SceneManager.Clear();
            Resetting?.Invoke();
        }

        /// <summary>Sends a message (OnApplicationPause, OnApplicationQuit...) to every live scene behaviour that has it.</summary>
        public static void Broadcast(string methodName, object arg)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!b.isDestroyed && !b.gameObject.isAsset)
                {
                    Call(b, methodName, arg);
                }
            }
        }

        // ---- registry ----
        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (deferred != null && !go.isAsset)
            {
                deferred.Add(go);
            }
        }

        private static bool Deferred(GameObject go) => suspend > 0 || go.isAsset || (deferred != null && deferred.Contains(go));

        internal static void ComponentAdded(Component c)
        {
            if (!(c is Behaviour b))
            {
                return;
            }
            if (b is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
            var go = c.gameObject;
            if (Deferred(go) || !go.activeInHierarchy)
            {
                return;
            }
            Wake(b);
        }

        /// <summary>Awake (first time), then OnEnable if enabled; queues Start.</summary>
        private static void Wake(Behaviour b)
        {
            if (b.isDestroyed)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b.m_Enabled && !b.enabledState && !b.isDestroyed && b.gameObject.activeInHierarchy)
            {
                b.enabledState = true;
                Call(b, "OnEnable", null);
                if (!b.started && !pendingStart.Contains(b))
                {
                    pendingStart.Add(b);
                }
            }
        }

        internal static void ActivateHierarchy(GameObject go)
        {
            if (Deferred(go) || go.isDestroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour b)
                {
                    Wake(b);
                }
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActivateHierarchy(child.gameObject);
                }
            }
        }

        internal static void DeactivateHierarchy(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour b && b.enabledState) { b.enabledState = false; Call(b, "OnDisable", null); }
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                }
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    DeactivateHierarchy(child.gameObject);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var go = b.gameObject;
            if (go == null || b.isDestroyed || Deferred(go) || !go.activeInHierarchy || !b.awoken)
            {
                return;
            }
            if (b.m_Enabled)
            {
                Wake(b);
            }
            else if (b.enabledState) { b.enabledState = false; Call(b, "OnDisable", null); }
        }

        /// <summary>Wakes every object made by a scene builder (creation order), as the scene opens.</summary>
        internal static void WakeDeferred(List<GameObject> made)
        {
            foreach (var go in made)
            {
                if (!go.isDestroyed && go.activeInHierarchy)
                {
                    foreach (var c in go.components.ToArray())
                    {
                        if (c is Behaviour b)
                        {
                            Wake(b);
                        }
                    }
                }
            }
        }

        private static void RunPendingStarts()
        {
            for (int guard = 0; pendingStart.Count > 0 && guard < 100; guard++)
            {
                var list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in list)
                {
                    if (b.isDestroyed || b.started)
                    {
                        continue;
                    }
                    if (!b.enabledState)
                    {
                        continue;
                    }
                    b.started = true;
                    object ret;
                    var r = Call(b, "Start", null, out ret);
                    if (r && ret is IEnumerator e && b is MonoBehaviour mb)
                    {
                        StartCoroutine(mb, e);
                    }
                }
            }
        }

        private static void ForEachBehaviour(string message)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started && b.enabledState && !b.isDestroyed)
                {
                    Call(b, message, null);
                }
            }
        }

        // ---- reflection ----
        private static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Method by name on the type or its bases, private too. argCount -1: none preferred, else one.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m))
            {
                return m;
            }
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1).ToList();
                m = argCount == 1 ? ms.FirstOrDefault(x => x.GetParameters().Length == 1) ?? ms.FirstOrDefault()
                                  : ms.FirstOrDefault(x => x.GetParameters().Length == 0) ?? ms.FirstOrDefault();
            }
            return methodCache[key] = m;
        }

        internal static bool Call(object target, string name, object arg) => Call(target, name, arg, out _);
        internal static bool Call(object target, string name, object arg, out object result)
        {
            result = null;
            var m = FindMethod(target.GetType(), name, arg == null ? -1 : 1);
            if (m == null)
            {
                return false;
            }
            var ps = m.GetParameters();
            object[] args = null;
            // A message method with one parameter is still called when no argument is passed,
            // getting null or the type's default; Unity refuses lifecycle messages such as Update
            // or Start that declare a parameter.
            if (ps.Length == 1)
            {
                if (arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
                {
                    return false;
                }
                args = new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            }
            try { result = m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.isDestroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            owner.coroutines.Add(c);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c.done)
            {
                return;
            }
            c.done = true;
            c.owner?.coroutines.Remove(c);
            coroutines.Remove(c);
        }

        private static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var e = c.stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); StopCoroutine(c); return; }
                if (c.done)
                {
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { StopCoroutine(c); return; }
                    continue;
                }
                var y = e.Current;
                c.yieldFrame = Time.frameCount;
                c.waiting = y;
                switch (y)
                {
                    case WaitForSeconds w: c.wakeTime = Time.timeD + w.m_Seconds; return;
                    case CustomYieldInstruction cy: _ = cy.keepWaiting; return;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    default: return;
                }
            }
        }

        private static bool Ready(Coroutine c)
        {
            switch (c.waiting)
            {
                case WaitForSeconds _: return c.yieldFrame < Time.frameCount && Time.timeD + 1e-5 >= c.wakeTime;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case Coroutine other: return c.yieldFrame < Time.frameCount && other.done;
                default: return c.yieldFrame < Time.frameCount;
            }
        }

        private static void RunCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner.isDestroyed) { StopCoroutine(c); continue; }
                if (Ready(c))
                {
                    Step(c);
                }
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time) =>
            invokes.Add(new InvokeTimer { owner = owner, method = method, due = Time.timeD + Math.Max(0, time) });

        private static void RunInvokes()
        {
            foreach (var i in invokes.OrderBy(x => x.due).ToArray())
            {
                if (i.owner.isDestroyed) { invokes.Remove(i); continue; }
                if (Time.timeD + 1e-5 < i.due)
                {
                    continue;
                }
                invokes.Remove(i);
                if (!Call(i.owner, i.method, null))
                {
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                }
            }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj.destroyPending && t <= 0)
            {
                return;
            }
            if (t <= 0)
            {
                obj.destroyPending = true;
            }
            pendingDestroy.Add((obj, Time.timeD + Math.Max(0, t)));
        }

        private static void RunDestroys()
        {
            foreach (var p in pendingDestroy.ToArray())
            {
                if (p.due > Time.timeD + 1e-5)
                {
                    continue;
                }
                pendingDestroy.Remove(p);
                DestroyNow(p.obj);
            }
            objects.RemoveAll(g => g.isDestroyed);
            behaviours.RemoveAll(b => b.isDestroyed);
            scriptableObjects.RemoveAll(s => s.isDestroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.isDestroyed)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    var all = new List<GameObject>();
                    Collect(go, all);
                    foreach (var g in all)
                    {
                        foreach (var c in g.components.ToArray())
                        {
                            if (c is Behaviour b && b.enabledState) { b.enabledState = false; Call(b, "OnDisable", null); }
                        }
                    }
                    foreach (var g in all)
                    {
                        foreach (var c in g.components.ToArray())
                        {
                            if (c is Behaviour b && b.awoken && !b.isDestroyed)
                            {
                                Call(b, "OnDestroy", null);
                            }
                        }
                    }
                    go.transform.parentInternal?.children.Remove(go.transform);
                    go.transform.parentInternal = null;
                    foreach (var g in all)
                    {
                        g.isDestroyed = true;
                        foreach (var c in g.components)
                        {
                            Kill(c);
                        }
                    }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component comp:
                    if (comp is Behaviour b2)
                    {
                        if (b2.enabledState) { b2.enabledState = false; Call(b2, "OnDisable", null); }
                        if (b2.awoken)
                        {
                            Call(b2, "OnDestroy", null);
                        }
                    }
                    comp.gameObject?.components.Remove(comp);
                    Kill(comp);
                    break;
                case ScriptableObject so:
                    Call(so, "OnDisable", null);
                    Call(so, "OnDestroy", null);
                    so.isDestroyed = true;
                    break;
                default:
                    obj.isDestroyed = true;
                    break;
            }
        }

        private static void Kill(Component c)
        {
            c.isDestroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                invokes.RemoveAll(i => i.owner == (object)mb);
            }
            if (c is Behaviour b)
            {
                pendingStart.Remove(b);
            }
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var t in go.transform.children)
            {
                Collect(t.gameObject, into);
            }
        }
    }
}
