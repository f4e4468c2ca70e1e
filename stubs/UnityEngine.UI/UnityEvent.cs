// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent; listeners are kept and invoked for real.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Persistent listeners stand for the ones wired in the editor: Instantiate copies them, bound to the copies.
        private List<Delegate> m_PersistentCalls = new List<Delegate>();
        // Runtime listeners (AddListener) are not copied by Instantiate, as in Unity.
        [NonSerialized] private List<Delegate> calls;
        private List<Delegate> Calls => calls ??= new List<Delegate>();
        private List<Delegate> Persistent => m_PersistentCalls ??= new List<Delegate>();

        /// <summary>Removes the runtime listeners; persistent ones stay.</summary>
        public void RemoveAllListeners() { Calls.Clear(); }

        protected void Add(Delegate call)
        {
            if (call != null)
            {
                Calls.Add(call);
            }
        }
        protected void AddPersistent(Delegate call)
        {
            if (call != null)
            {
                Persistent.Add(call);
            }
        }
        protected Delegate[] Snapshot() { var all = new List<Delegate>(Persistent); all.AddRange(Calls); return all.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        /// <summary>Host side: a listener wired as in the editor (kept by Instantiate).</summary>
        public void AddPersistentListener(UnityAction call) { AddPersistent(call); }
        public void Invoke()
        {
            foreach (UnityAction c in Snapshot())
            {
                c();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> c in Snapshot())
            {
                c(arg0);
            }
        }
    }
}
