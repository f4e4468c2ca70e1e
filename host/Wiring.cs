// The editor's wiring: fills each serialized reference a builder left empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Wiring
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Assembly engine = typeof(GameObject).Assembly;

    /// <summary>Fills every empty public/[SerializeField] Object field of the game's components under root: a child of
    /// the owner named after the field or the owner's own component, else (game types) the object of that type already
    /// built, else a blank one made under the owner (in a prefab, game behaviours outside it stay empty: the code sets
    /// them); null arrays and lists become empty and other serializable classes (events) are made, as the serializer
    /// does. Stand-ins' own fields are left alone.</summary>
    public static void Fill(GameObject root)
    {
        var done = new HashSet<Component>();
        for (int pass = 0; pass < 8; pass++)
        {
            var todo = root.GetComponentsInChildren<Component>(true).Where(c => c.GetType().Assembly != engine && done.Add(c)).ToList();
            if (todo.Count == 0)
            {
                return;
            }
            foreach (Component c in todo)
            {
                for (Type t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        if (!f.IsInitOnly && !f.IsLiteral && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)))
                        {
                            Fill(c, f, root);
                        }
                    }
                }
            }
        }
    }

    static void Fill(Component owner, FieldInfo f, GameObject root)
    {
        Type type = f.FieldType;
        object value = f.GetValue(owner);
        if (value is UnityEngine.Object o && o != null)
        {
            return;
        }
        if (type.IsArray && value == null)
        {
            f.SetValue(owner, Array.CreateInstance(type.GetElementType(), new int[type.GetArrayRank()]));
        }
        else if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType && value == null && !type.IsInterface)
        {
            f.SetValue(owner, Activator.CreateInstance(type));
        }
        else if (value == null && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(UnityEngine.Object).IsAssignableFrom(type)
            && type.IsClass && type.GetConstructor(Type.EmptyTypes) != null)
        {
            f.SetValue(owner, Activator.CreateInstance(type));
        }
        else if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            bool prefab = !EngineLoop.SceneObjects.Contains(root);
            if (Find(owner, f.Name, type, root) is UnityEngine.Object found)
            {
                f.SetValue(owner, found);
            }
            else if (!(prefab && typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != engine))
            {
                f.SetValue(owner, Make(owner, f.Name, type));
            }
        }
    }

    static string Plain(string name)
    {
        return name.TrimStart('_').ToLowerInvariant();
    }

    static UnityEngine.Object Find(Component owner, string field, Type type, GameObject root)
    {
        foreach (Transform t in owner.GetComponentsInChildren<Transform>(true))
        {
            if (t != owner.transform && Plain(t.name) == Plain(field) && Pick(t.gameObject, type) is UnityEngine.Object named)
            {
                return named;
            }
        }
        if (typeof(Component).IsAssignableFrom(type) && !typeof(Transform).IsAssignableFrom(type) && owner.GetComponent(type) is Component own)
        {
            return own;
        }
        if (type.Assembly == engine || type == typeof(GameObject))
        {
            return null;
        }
        var all = root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject);
        if (EngineLoop.SceneObjects.Contains(root))
        {
            all = all.Concat(EngineLoop.SceneObjects);
        }
        return all.Select(g => Pick(g, type)).FirstOrDefault(x => x != null)
            ?? Resources.FindObjectsOfTypeAll<ScriptableObject>().FirstOrDefault(type.IsInstanceOfType);
    }

    static UnityEngine.Object Pick(GameObject go, Type type)
    {
        return type == typeof(GameObject) ? go : typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
    }

    static UnityEngine.Object Make(Component owner, string field, Type type)
    {
        if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
        {
            return null;
        }
        if (typeof(ScriptableObject).IsAssignableFrom(type))
        {
            return ScriptableObject.CreateInstance(type);
        }
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            var go = new GameObject(field);
            if (owner.transform is RectTransform)
            {
                go.AddComponent<RectTransform>();
            }
            go.transform.SetParent(owner.transform, false);
            if (typeof(UnityEngine.UI.Selectable).IsAssignableFrom(type))
            {
                go.AddComponent<UnityEngine.UI.Image>();
            }
            if (type == typeof(UnityEngine.UI.Button))
            {
                new GameObject("Text", typeof(RectTransform), typeof(UnityEngine.UI.Text)).transform.SetParent(go.transform, false);
            }
            return type == typeof(GameObject) ? go : go.GetComponent(type) ?? go.AddComponent(type);
        }
        var blank = (UnityEngine.Object)Activator.CreateInstance(type, true);
        blank.name = field;
        return blank;
    }
}
