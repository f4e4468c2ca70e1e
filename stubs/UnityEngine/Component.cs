// Stand-in for UnityEngine (Component, Behaviour, MonoBehaviour, coroutine yield types): component access, enabled state, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get => m_GameObject; internal set => m_GameObject = value; }
        public Transform transform => m_GameObject?.transform;
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string tag) => m_GameObject.tag == tag;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

        /// <summary>Engine-side message (physics callbacks...): calls the named method on every MonoBehaviour of this
        /// object that has it (one parameter gets <paramref name="arg"/>, none gets nothing). True if any was called.</summary>
        public bool SendMessageToBehaviours(string methodName, object arg)
        {
            if (m_GameObject == null || m_GameObject.isAsset)
            {
                return false;
            }
            bool any = false;
            foreach (var c in m_GameObject.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.isDestroyed)
                {
                    any |= EngineLoop.Call(mb, methodName, arg);
                }
            }
            return any;
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        /// <summary>Lifecycle state: Awake ran / OnEnable ran without a matching OnDisable / Start ran.</summary>
        internal bool awoken, enabledState, started;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                EngineLoop.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => enabledState && !isDestroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.root == routine)
                {
                    EngineLoop.StopCoroutine(c);
                }
            }
        }
        public void StopCoroutine(Coroutine routine) => EngineLoop.StopCoroutine(routine);
        public void StopAllCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                EngineLoop.StopCoroutine(c);
            }
        }

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time);
    }

    // ---- coroutine yield types ----
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal double wakeTime;
        internal int yieldFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0)
                {
                    until = Time.unscaledTimeD + waitTime;
                }
                // Here the deadline is read from Time.unscaledTimeD with a 1e-5 s tolerance;
                // Unity's WaitForSecondsRealtime reads Time.realtimeSinceStartup.
                if (Time.unscaledTimeD + 1e-5 >= until) { until = -1; return false; }
                return true;
            }
        }
        public override void Reset() => until = -1;
    }
}
