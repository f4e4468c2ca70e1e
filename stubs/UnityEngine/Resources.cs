// Stand-in for UnityEngine (Resources, TextAsset, ScriptableObject): host-registered assets and data files under the output's Resources/ folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        protected ScriptableObject() { EngineLoop.scriptableObjects.Add(this); }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Created(so);
            return so;
        }
        internal static void Created(ScriptableObject so)
        {
            EngineLoop.Call(so, "Awake", null);
            EngineLoop.Call(so, "OnEnable", null);
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;
        public TextAsset(byte[] bytes, string name) { m_Bytes = bytes; this.name = name; }
        public string text
        {
            get
            {
                var s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public override string ToString() => text;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Func<Object>> factories = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        private static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml" };

        /// <summary>Host: the asset found at this path (as if under a Resources folder).</summary>
        public static void Register(string path, Object asset) => assets[Norm(path)] = asset;
        /// <summary>Host: made on first load (as an asset, inside AssetScope), then kept.</summary>
        public static void RegisterFactory(string path, Func<Object> factory) => factories[Norm(path)] = factory;
        internal static void Clear() { assets.Clear(); factories.Clear(); }
        private static string Norm(string path) => path.Replace('\\', '/').Trim('/');
        private static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            var a = Registered(path);
            if (a != null)
            {
                return Match(a, systemTypeInstance);
            }
            // Apart from registered assets, only text files on disk are found, so an unregistered
            // asset of any other type loads as null; Unity loads any asset type from a Resources
            // folder.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            return LoadFile(path);
        }

        private static Object Registered(string path)
        {
            Object a;
            if (assets.TryGetValue(path, out a) && (object)a != null && !a.isDestroyed)
            {
                return a;
            }
            Func<Object> f;
            if (factories.TryGetValue(path, out f))
            {
                using (EngineLoop.AssetScope())
                {
                    return assets[path] = f();
                }
            }
            return null;
        }

        private static Object Match(Object a, Type type)
        {
            if (a == null)
            {
                return null;
            }
            if (type.IsInstanceOfType(a))
            {
                return a;
            }
            if (a is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        private static TextAsset LoadFile(string path)
        {
            foreach (var ext in textExtensions)
            {
                var file = Path.Combine(Folder, path + ext);
                if (File.Exists(file))
                {
                    // Each call reads the file again and returns a new TextAsset, whereas Unity
                    // hands back the same loaded asset for repeated loads of a path.
                    return new TextAsset(File.ReadAllBytes(file), Path.GetFileName(path));
                }
            }
            return null;
        }

        /// <summary>Every live object of the type: assets, inactive and scene objects, ScriptableObjects.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var all = new List<T>();
            foreach (var so in EngineLoop.scriptableObjects)
            {
                if (!so.isDestroyed && so is T t)
                {
                    all.Add(t);
                }
            }
            foreach (var go in EngineLoop.objects)
            {
                if (go.isDestroyed)
                {
                    continue;
                }
                if (go is T g)
                {
                    all.Add(g);
                }
                foreach (var c in go.components)
                {
                    if (!c.isDestroyed && c is T tc)
                    {
                        all.Add(tc);
                    }
                }
            }
            foreach (var a in assets.Values)
            {
                if (a is T ta && !ta.isDestroyed && !all.Contains(ta))
                {
                    all.Add(ta);
                }
            }
            return all.ToArray();
        }
    }
}
