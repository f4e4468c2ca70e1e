// The editor's wiring: fills each serialized reference a builder left empty; and the serializer's defaults and the
// new child object that the builders share.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class Wiring
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Assembly engine = typeof(GameObject).Assembly, game = typeof(GameDB).Assembly;

    /// <summary>Fills every empty public/[SerializeField] Object field of the game's components under root: a child of
    /// the owner named after the field or the owner's own component, else (game types) the object of that type already
    /// built, else a blank one made under the owner; null arrays and lists become empty and other serializable classes
    /// (events) are made, as the serializer does. Stand-ins' own fields are left alone, and so are what the code or the
    /// builder sets: the game's data (tables and their rows), a link to another of the owner's own kind (the next step),
    /// a slot for a character (a character, its parts, the AI's target) and, in a prefab, game behaviours outside it.</summary>
    public static void Fill(GameObject root)
    {
        var done = new HashSet<Component>();
        bool inScene = EngineLoop.SceneObjects.Contains(root);
        for (int pass = 0; pass < 8; pass++)
        {
            var todo = root.GetComponentsInChildren<Component>(true).Where(c => c.GetType().Assembly != engine && done.Add(c)).ToList();
            if (todo.Count == 0)
            {
                return;
            }
            foreach (Component c in todo)
            {
                Serialized(c);
                foreach (FieldInfo f in Saved(c).Where(f => typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
                {
                    Fill(c, f, root, inScene);
                }
            }
        }
    }

    /// <summary>What Unity's serializer gives the empty fields of an object it loads (a component, a table row): "" for
    /// a string, empty arrays and lists, and an object of each [Serializable] class (made without a constructor where it
    /// has no empty one).</summary>
    public static void Serialized(object owner)
    {
        foreach (FieldInfo f in Saved(owner).Where(f => f.GetValue(owner) == null))
        {
            Type type = f.FieldType;
            if (type == typeof(string))
            {
                f.SetValue(owner, "");
            }
            else if (type.IsArray)
            {
                f.SetValue(owner, Array.CreateInstance(type.GetElementType(), new int[type.GetArrayRank()]));
            }
            else if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType && !type.IsInterface)
            {
                f.SetValue(owner, Activator.CreateInstance(type));
            }
            else if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(UnityEngine.Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type))
            {
                f.SetValue(owner, type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type));
            }
        }
    }

    /// <summary>The fields Unity saves: public or [SerializeField], not readonly, const or [NonSerialized], of the game's
    /// classes (stand-ins' own fields are left alone).</summary>
    static IEnumerable<FieldInfo> Saved(object owner)
    {
        for (Type t = owner.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                if (!f.IsInitOnly && !f.IsLiteral && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)))
                {
                    yield return f;
                }
            }
        }
    }

    static void Fill(Component owner, FieldInfo f, GameObject root, bool inScene)
    {
        Type type = f.FieldType;
        if (f.GetValue(owner) is UnityEngine.Object o && o != null || typeof(ScriptableObject).IsAssignableFrom(type) && type.Assembly == game
            || type.IsInstanceOfType(owner))
        {
            return;
        }
        bool character = typeof(CharacterMainController).IsAssignableFrom(type) || typeof(CharacterComponent).IsAssignableFrom(type)
            || f.DeclaringType == typeof(CharacterAIMainController);
        if (Find(owner, f.Name, type, root, inScene) is UnityEngine.Object found)
        {
            f.SetValue(owner, found);
        }
        else if (!character && !(!inScene && typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != engine))
        {
            f.SetValue(owner, Make(owner, f.Name, type));
        }
    }

    static string Plain(string name)
    {
        return name.TrimStart('_').ToLowerInvariant();
    }

    static UnityEngine.Object Find(Component owner, string field, Type type, GameObject root, bool inScene)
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
        if (inScene)
        {
            all = all.Concat(EngineLoop.SceneObjects);
        }
        return all.Select(g => Pick(g, type)).FirstOrDefault(x => x != null);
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
            var go = Child(owner.gameObject, field);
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

    /// <summary>A new empty object under parent (with a RectTransform under a RectTransform).</summary>
    public static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        if (parent.transform is RectTransform)
        {
            go.AddComponent<RectTransform>();
        }
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
