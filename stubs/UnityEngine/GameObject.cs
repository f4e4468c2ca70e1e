// Stand-in for UnityEngine (GameObject): components, activation, tag/layer, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool dontDestroyOnLoad;
        private bool m_Active = true;
        private Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = EngineLoop.assetScopes > 0;
            EngineLoop.Register(this);
            var t = components.FirstOrDefault(c => typeof(Transform).IsAssignableFrom(c)) ?? typeof(Transform);
            m_Transform = (Transform)Activator.CreateInstance(t, true);
            m_Transform.gameObject = this;
            this.components.Add(m_Transform);
            foreach (var c in components)
            {
                if (!typeof(Transform).IsAssignableFrom(c))
                {
                    AddComponent(c);
                }
            }
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => m_Active;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.parentInternal)
                {
                    if (!t.gameObject.m_Active)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_Active = value;
            bool now = activeInHierarchy;
            if (was == now)
            {
                return;
            }
            if (now)
            {
                EngineLoop.ActivateHierarchy(this);
            }
            else
            {
                EngineLoop.DeactivateHierarchy(this);
            }
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>A Transform subclass (RectTransform) replaces the Transform; required components are added first.</summary>
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(m_Transform))
                {
                    return m_Transform;
                }
                var nt = (Transform)Activator.CreateInstance(componentType, true);
                nt.gameObject = this;
                nt.TakeOver(m_Transform);
                m_Transform.isDestroyed = true;
                components[0] = m_Transform = nt;
                return nt;
            }
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var rt in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (rt != null && GetComponent(rt) == null)
                    {
                        AddComponent(rt);
                    }
                }
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (!c.isDestroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => !c.isDestroyed && type.IsInstanceOfType(c)).ToArray();

        /// <summary>Only components on active objects, unless includeInactive; GetComponentsInChildren always searches the object itself.</summary>
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)InChildren(typeof(T), includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type type) => InChildren(type, false).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive, true).Cast<T>().ToArray();
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (var t = m_Transform; t != null; t = t.parentInternal)
            {
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(type) is Component c)
                {
                    return c;
                }
            }
            return null;
        }

        private IEnumerable<Component> InChildren(Type type, bool includeInactive, bool self = false)
        {
            if (!includeInactive && !self && !activeInHierarchy)
            {
                yield break;
            }
            foreach (var c in GetComponents(type))
            {
                yield return c;
            }
            foreach (var child in m_Transform.children.ToArray())
            {
                if (includeInactive || child.gameObject.m_Active)
                {
                    foreach (var c in child.gameObject.InChildren(type, includeInactive, self))
                    {
                        yield return c;
                    }
                }
            }
        }

        /// <summary>Active object by name, or by path "a/b" (a leading '/' means a root object).</summary>
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var go in EngineLoop.SceneObjects)
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
                {
                    continue;
                }
                var t = go.m_Transform;
                int i = parts.Length - 1;
                while (i > 0 && t.parentInternal != null && t.parentInternal.gameObject.name == parts[i - 1]) { t = t.parentInternal; i--; }
                if (i == 0 && (!rooted || t.parentInternal == null))
                {
                    return go;
                }
            }
            return null;
        }
    }
}
