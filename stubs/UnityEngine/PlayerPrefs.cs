// Stand-in for UnityEngine (PlayerPrefs, JsonUtility): prefs kept in EngineLoop.DataFolder/prefs.json; JSON through Newtonsoft with Unity's field rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        /// <summary>Key -> int, float or string (a key has one type at a time, as in Unity).</summary>
        private static Dictionary<string, object> values;
        private static string FilePath => Path.Combine(EngineLoop.DataFolder, "prefs.json");

        internal static void Unload() => values = null;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null)
                {
                    return values;
                }
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath))
                {
                    return values;
                }
                foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                {
                    var v = (JObject)p.Value;
                    var t = (string)v["t"];
                    values[p.Name] = t == "i" ? (object)(int)v["v"] : t == "f" ? (float)v["v"] : (string)v["v"];
                }
                return values;
            }
        }

        public static void Save()
        {
            if (values == null)
            {
                return;
            }
            var o = new JObject();
            foreach (var kv in values)
            {
                o[kv.Key] = new JObject { ["t"] = kv.Value is int ? "i" : kv.Value is float ? "f" : "s", ["v"] = JToken.FromObject(kv.Value) };
            }
            Directory.CreateDirectory(EngineLoop.DataFolder);
            File.WriteAllText(FilePath, o.ToString());
        }

        /// <summary>
        /// Every set writes the whole file at once. Unity keeps PlayerPrefs changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        private static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        /// <summary>
        /// Only the overloads that take a default value exist for GetInt and GetFloat. Unity also
        /// has GetInt(key) and GetFloat(key), which return 0 when the key is missing.
        /// </summary>
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue;
        }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
        }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        /// <summary>
        /// This stub has no DeleteKey. Unity's PlayerPrefs can also remove a single key with
        /// DeleteKey.
        /// </summary>
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            FloatFormatHandling = FloatFormatHandling.DefaultValue,
        };

        /// <summary>
        /// There is no prettyPrint overload. Unity's JsonUtility also has ToJson(obj, prettyPrint)
        /// and FromJsonOverwrite, which fills an existing object; neither exists here.
        /// </summary>
        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, Formatting.None, settings);
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default;
            }
            if (typeof(Object).IsAssignableFrom(typeof(T)))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            }
            var obj = Activator.CreateInstance(typeof(T), true);
            JsonConvert.PopulateObject(json, obj, settings);
            return (T)obj;
        }

        /// <summary>Unity's rules: public or [SerializeField] fields, not [NonSerialized]/static/readonly; nested classes need [Serializable]; no properties.</summary>
        private sealed class UnityResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                var seen = new HashSet<string>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                     && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                            && Supported(f.FieldType) && seen.Add(f.Name))
                        {
                            list.Add(f);
                        }
                    }
                }
                return list;
            }

            private static bool Supported(Type t)
            {
                if (t.IsArray)
                {
                    return t.GetArrayRank() == 1 && Element(t.GetElementType());
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return Element(t.GetGenericArguments()[0]);
                }
                return Element(t);
            }
            private static bool Element(Type t) =>
                t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.Assembly == typeof(Object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && !t.IsInterface
                || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && t.Assembly != typeof(object).Assembly && !t.IsGenericTypeDefinition);

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                var f = (FieldInfo)member;
                p.Readable = p.Writable = true;
                p.ValueProvider = new FieldProvider(f);
                if (typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    p.Ignored = true;
                }
                return p;
            }

            /// <summary>Objects are made without constructor arguments (field initializers run when there is a parameterless constructor).</summary>
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                bool plain = objectType.IsValueType || objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
                if (!objectType.IsAbstract)
                {
                    c.DefaultCreator = plain ? () => Activator.CreateInstance(objectType, true) : () => RuntimeHelpers.GetUninitializedObject(objectType);
                }
                c.OverrideCreator = null;
                c.CreatorParameters.Clear();
                return c;
            }
        }

        /// <summary>Writes null strings, lists and nested classes the way Unity does: "", [] and a default object.</summary>
        private sealed class FieldProvider : IValueProvider
        {
            private readonly FieldInfo field;
            public FieldProvider(FieldInfo field) { this.field = field; }
            public void SetValue(object target, object value) => field.SetValue(target, value);
            public object GetValue(object target)
            {
                var v = field.GetValue(target);
                if (v != null)
                {
                    return v;
                }
                var t = field.FieldType;
                if (t == typeof(string))
                {
                    return "";
                }
                if (t.IsArray)
                {
                    return Array.CreateInstance(t.GetElementType(), 0);
                }
                if (typeof(IList).IsAssignableFrom(t) || !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    return Activator.CreateInstance(t);
                }
                return null;
            }
        }
    }
}
