// Stand-in for UnityEngine (Animator, RuntimeAnimatorController, AnimationClip, AnimatorStateInfo, StateMachineBehaviour): parameters
// and the current state are held; Play makes a state current (its length is the controller's clip of that name) and runs the
// controller's state behaviours. No transitions, no poses.
using System;
using System.Collections.Generic;
using UnityEngine.Experimental.Director;

namespace UnityEngine.Experimental.Director
{
    public struct AnimatorControllerPlayable { }
}

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Seconds; every clip here lasts one.</summary>
        public float length => 1f;
    }

    /// <summary>Host-built controller: clips named after states (first one is the default state) and the state behaviours.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        public StateMachineBehaviour[] behaviours { get; set; } = new StateMachineBehaviour[0];
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float length { get; internal set; }
        public bool IsName(string name) => name == stateName || name == "Base Layer." + stateName;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
    }

    public class Animator : Behaviour
    {
        private RuntimeAnimatorController m_Controller;
        [NonSerialized] private float m_Speed = 1f;
        [NonSerialized] private Dictionary<string, object> m_Params = new Dictionary<string, object>();
        [NonSerialized] private string m_State;
        [NonSerialized] private float m_Elapsed, m_Last;
        [NonSerialized] private StateMachineBehaviour[] m_Behaviours;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set { m_Controller = value; m_Behaviours = null; m_State = null; m_Params.Clear(); }
        }
        public float speed { get => m_Speed; set { Tick(); m_Speed = value; } }

        public void SetBool(string name, bool value) => m_Params[name] = value;
        public bool GetBool(string name)
        {
            object v;
            return m_Params.TryGetValue(name, out v) && v is bool b && b;
        }
        public void SetFloat(string name, float value) => m_Params[name] = value;
        public void SetInteger(string name, int value) => m_Params[name] = value;
        public int GetInteger(string name)
        {
            object v;
            return m_Params.TryGetValue(name, out v) && v is int i ? i : 0;
        }
        /// <summary>A trigger stays set (no transition consumes it).</summary>
        public void SetTrigger(string name) => m_Params[name] = true;

        public void Play(string stateName) => Play(stateName, -1);
        /// <summary>
        /// The layer argument is ignored and only one layer exists. The state change and the
        /// behaviours' OnStateExit and OnStateEnter calls happen at once inside Play, whereas Unity
        /// applies Play at the next Animator update.
        /// </summary>
        public void Play(string stateName, int layer)
        {
            var old = GetCurrentAnimatorStateInfo(0);
            bool changed = State != stateName;
            m_State = stateName;
            m_Elapsed = 0f;
            m_Last = Time.time;
            if (!changed)
            {
                return;
            }
            var now = GetCurrentAnimatorStateInfo(0);
            foreach (var b in Behaviours())
            {
                b.OnStateExit(this, old, 0);
            }
            foreach (var b in Behaviours()) { b.OnStateEnter(this, now, 0); b.OnStateEnter(this, now, 0, default); }
        }

        /// <summary>
        /// The layer index is ignored. The info carries only the state name and the clip length,
        /// with no normalized time, unlike Unity's per-layer AnimatorStateInfo.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Tick();
            float len = Length(State);
            return new AnimatorStateInfo { stateName = State, length = len };
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => Array.ConvertAll(Array.FindAll(Behaviours(), b => b is T), b => (T)b);

        private string State => m_State ??= m_Controller != null && m_Controller.animationClips.Length > 0 && m_Controller.animationClips[0] != null ? m_Controller.animationClips[0].name : "";

        private float Length(string state)
        {
            if (m_Controller != null)
            {
                foreach (var c in m_Controller.animationClips)
                {
                    if (c != null && c.name == state)
                    {
                        return c.length;
                    }
                }
            }
            return 0f;
        }

        private void Tick()
        {
            if (enabled)
            {
                m_Elapsed += (Time.time - m_Last) * m_Speed;
            }
            m_Last = Time.time;
        }

        /// <summary>Each Animator gets its own copies of the controller's behaviours, as in Unity.</summary>
        private StateMachineBehaviour[] Behaviours() =>
            m_Behaviours ??= m_Controller == null ? new StateMachineBehaviour[0] : Array.ConvertAll(m_Controller.behaviours, b => Instantiate(b));
    }
}
