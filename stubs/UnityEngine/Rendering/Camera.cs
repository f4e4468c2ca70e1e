// Stand-in for UnityEngine (Camera, ParticleSystem): an orthographic camera's screen/world maths (rotation ignored) and a
// particle system's play state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> all = new List<Camera>();
        private float m_OrthographicSize = 5f;
        private float m_Near = 0.3f;

        static Camera() { EngineLoop.Resetting += () => all.Clear(); }
        public Camera() { all.Add(this); }

        /// <summary>The first enabled camera of an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c == null);
                foreach (var c in all)
                {
                    if (c.enabled && !c.gameObject.isAsset && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float nearClipPlane { get => m_Near; set => m_Near = value; }
        /// <summary>
        /// This is read-only here and always the screen width over its height, while a Unity
        /// camera's aspect can also be set.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        private Vector2 HalfExtent => new Vector2(m_OrthographicSize * aspect, m_OrthographicSize);

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            var h = HalfExtent;
            return new Vector3(c.x + (p.x * 2 - 1) * h.x, c.y + (p.y * 2 - 1) * h.y, c.z + p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private float m_Started;
        private bool m_Loop = true;
        private float m_Duration = 5f;
        private Color m_StartColor = Color.white;

        /// <summary>A non-looping system stops by itself after its duration.</summary>
        public bool isPlaying => m_Playing && (m_Loop || Time.time - m_Started < m_Duration);
        [Obsolete] public Color startColor { get => m_StartColor; set => m_StartColor = value; }
        /// <summary>Plays the children's systems too.</summary>
        public void Play()
        {
            m_Playing = true;
            m_Started = Time.time;
            foreach (var p in GetComponentsInChildren<ParticleSystem>())
            {
                if (p != this) { p.m_Playing = true; p.m_Started = Time.time; }
            }
        }
    }
}
