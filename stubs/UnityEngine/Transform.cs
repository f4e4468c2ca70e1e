// Stand-in for UnityEngine (Transform): parenting, local/world position, rotation and scale, sibling order, child lookup.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentInternal;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 m_LocalPosition;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;
        /// <summary>The angles last set through localEulerAngles, read back as set (0..360) while the rotation is unchanged.</summary>
        private Vector3? m_EulerHint;

        protected Transform() { }

        /// <summary>A replacing transform (RectTransform) takes over the old one's place in the hierarchy.</summary>
        internal void TakeOver(Transform old)
        {
            m_LocalPosition = old.m_LocalPosition; m_LocalRotation = old.m_LocalRotation; m_LocalScale = old.m_LocalScale; m_EulerHint = old.m_EulerHint;
            parentInternal = old.parentInternal;
            if (parentInternal != null)
            {
                parentInternal.children[parentInternal.children.IndexOf(old)] = this;
            }
            children.AddRange(old.children);
            foreach (var c in children)
            {
                c.parentInternal = this;
            }
            old.children.Clear();
            old.parentInternal = null;
        }

        internal void CopyLocal(Transform src)
        {
            m_LocalPosition = src.m_LocalPosition; m_LocalRotation = src.m_LocalRotation; m_LocalScale = src.m_LocalScale; m_EulerHint = src.m_EulerHint;
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set { m_LocalRotation = value.normalized; m_EulerHint = null; } }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles
        {
            get => m_EulerHint ?? m_LocalRotation.eulerAngles;
            set
            {
                localRotation = Quaternion.Euler(value);
                m_EulerHint = new Vector3(Deg(value.x), Deg(value.y), Deg(value.z));
            }
        }
        private static float Deg(float a) => (a % 360f + 360f) % 360f;

        public Vector3 position
        {
            get => parentInternal == null ? m_LocalPosition : parentInternal.TransformPoint(m_LocalPosition);
            set => localPosition = parentInternal == null ? value : parentInternal.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentInternal == null ? m_LocalRotation : parentInternal.rotation * m_LocalRotation;
            set => localRotation = parentInternal == null ? value : Quaternion.Inverse(parentInternal.rotation) * value;
        }
        public Vector3 eulerAngles
        {
            get => parentInternal == null ? localEulerAngles : rotation.eulerAngles;
            set
            {
                if (parentInternal == null)
                {
                    localEulerAngles = value;
                }
                else
                {
                    rotation = Quaternion.Euler(value);
                }
            }
        }
        public Vector3 lossyScale => parentInternal == null ? m_LocalScale : Vector3.Scale(parentInternal.lossyScale, m_LocalScale);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        // ---- points and directions ----
        public Vector3 TransformPoint(Vector3 p)
        {
            var local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return parentInternal == null ? local : parentInternal.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentInternal != null)
            {
                p = parentInternal.InverseTransformPoint(p);
            }
            return Div(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        private static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

        // ---- movement ----
        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : TransformDirection(translation);

        // ---- hierarchy ----
        public Transform parent { get => parentInternal; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentInternal || p == this)
            {
                return;
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentInternal?.children.Remove(this);
            parentInternal = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p == null ? scale : Div(scale, p.lossyScale);
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive && !nowActive)
            {
                EngineLoop.DeactivateHierarchy(gameObject);
            }
            else if (!wasActive && nowActive)
            {
                EngineLoop.ActivateHierarchy(gameObject);
            }
        }
        public Transform root { get { var t = this; while (t.parentInternal != null) { t = t.parentInternal; } return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetSiblingIndex(int index)
        {
            if (parentInternal == null)
            {
                // A root has no sibling order here, so the call does nothing, whereas in Unity it
                // reorders the scene's root objects.
                return;
            }
            var list = parentInternal.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>Child by name, or by path "a/b/c" below this transform; inactive children are found too.</summary>
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part == "")
                {
                    continue;
                }
                Transform next = null;
                foreach (var c in t.children)
                {
                    if (c.gameObject.name == part) { next = c; break; }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }
        /// <summary>
        /// This enumerates a snapshot of the children, so children reparented during a foreach are
        /// still visited, whereas Unity's enumerator reads the live child list by index.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
