// Stand-in for UnityEngine (Object): identity, Unity's `== null` for destroyed objects, Instantiate (hierarchy copy), Destroy, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        internal int instanceId = NewId();
        internal static int NewId() => ++nextId;
        /// <summary>Set when the object is really destroyed (end of frame); `== null` is true from then on.</summary>
        internal bool isDestroyed;
        internal bool destroyPending;
        private string m_Name = "";

        public string name
        {
            get => this is Component c ? (c.gameObject != null ? c.gameObject.name : m_Name) : m_Name;
            set
            {
                if (this is Component c && c.gameObject != null)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    m_Name = value ?? "";
                }
            }
        }
        public int GetInstanceID() => instanceId;
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && isDestroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.isDestroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            EngineLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.dontDestroyOnLoad = true;
            }
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Find(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => Find(type).FirstOrDefault();

        /// <summary>Scene objects on active GameObjects (no assets), then ScriptableObjects.</summary>
        private static IEnumerable<Object> Find(Type type)
        {
            foreach (var go in EngineLoop.SceneObjects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                // When the requested type is Object itself, only GameObjects are yielded and their
                // components are skipped, whereas Unity's search by Object also returns
                // components.
                if (type.IsAssignableFrom(typeof(GameObject))) { yield return go; continue; }
                foreach (var c in go.components)
                {
                    if (!c.isDestroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                foreach (var so in EngineLoop.scriptableObjects)
                {
                    if (!so.isDestroyed && type.IsInstanceOfType(so))
                    {
                        yield return so;
                    }
                }
            }
        }
    }
}
