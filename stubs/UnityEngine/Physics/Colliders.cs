// Stand-in for UnityEngine (Rigidbody2D, Collider2D, Box/Circle/PolygonCollider2D, PhysicsMaterial2D): bodies and shapes in world space for Physics2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
        /// <summary>
        /// Only bounciness is kept. Unity's PhysicsMaterial2D also has a friction value.
        /// </summary>
        public float bounciness { get; set; }
        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    /// <summary>
    /// Only velocity and isKinematic exist here, and nothing in this stub applies gravity. Unity's
    /// Rigidbody2D also has mass, gravityScale and drag, and its dynamic bodies fall under gravity.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        [NonSerialized] private Vector2 m_Velocity;
        private bool m_IsKinematic;

        public Rigidbody2D() { Physics2D.Register(this); }
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
    }

    /// <summary>A collider's outline in world space: paths of 1 point (circle), 2 points (capsule) or a closed polygon, grown by radius.</summary>
    internal sealed class Shape2D
    {
        public readonly List<Vector2[]> paths = new List<Vector2[]>();
        public float radius;
        public Vector2 min, max;

        public void Close()
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (var p in paths)
            {
                foreach (var v in p) { min = Vector2.Min(min, v); max = Vector2.Max(max, v); }
            }
            min -= Vector2.one * radius;
            max += Vector2.one * radius;
        }
    }

    public class Collider2D : Behaviour
    {
        private Vector2 m_Offset;
        private bool m_IsTrigger;
        private PhysicsMaterial2D m_Material;

        protected Collider2D() { Physics2D.Register(this); }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public PhysicsMaterial2D sharedMaterial { get => m_Material; set => m_Material = value; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        public Bounds bounds
        {
            get
            {
                var s = Shape();
                var b = new Bounds(new Vector3(0, 0, transform.position.z), Vector3.zero);
                if (s.paths.Count > 0)
                {
                    b.SetMinMax(new Vector3(s.min.x, s.min.y, b.center.z), new Vector3(s.max.x, s.max.y, b.center.z));
                }
                return b;
            }
        }

        internal Shape2D Shape()
        {
            var s = new Shape2D();
            BuildShape(s);
            s.Close();
            return s;
        }

        internal virtual void BuildShape(Shape2D s) { }
        internal Vector2 World(Vector2 local) => transform.TransformPoint(local + m_Offset);
        internal float WorldScale { get { var l = transform.lossyScale; return Mathf.Max(Mathf.Abs(l.x), Mathf.Abs(l.y)); } }
    }

    public class BoxCollider2D : Collider2D
    {
        private Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }

        internal override void BuildShape(Shape2D s)
        {
            var h = m_Size / 2;
            s.paths.Add(new[] { World(new Vector2(-h.x, -h.y)), World(new Vector2(h.x, -h.y)), World(new Vector2(h.x, h.y)), World(new Vector2(-h.x, h.y)) });
        }
    }

    public class CircleCollider2D : Collider2D
    {
        private float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }

        internal override void BuildShape(Shape2D s)
        {
            s.paths.Add(new[] { World(Vector2.zero) });
            s.radius = m_Radius * WorldScale;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        private List<Vector2[]> m_Paths = new List<Vector2[]> { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };

        public int pathCount
        {
            get => m_Paths.Count;
            set
            {
                while (m_Paths.Count > value)
                {
                    m_Paths.RemoveAt(m_Paths.Count - 1);
                }
                while (m_Paths.Count < value)
                {
                    m_Paths.Add(new Vector2[0]);
                }
            }
        }
        public void SetPath(int index, Vector2[] points)
        {
            if (index < 0 || index >= m_Paths.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "Path " + index + " does not exist (pathCount " + m_Paths.Count + ").");
            }
            m_Paths[index] = points == null ? new Vector2[0] : (Vector2[])points.Clone();
        }

        internal override void BuildShape(Shape2D s)
        {
            foreach (var p in m_Paths)
            {
                if (p.Length == 0)
                {
                    continue;
                }
                var w = new Vector2[p.Length];
                for (int i = 0; i < p.Length; i++)
                {
                    w[i] = World(p[i]);
                }
                s.paths.Add(w);
            }
        }
    }
}
