// The editor's own hands as typed commands: `add TYPE [X Y]` drops a new object with that component
// into the scene, `call NAME.METHOD [ARGS]` presses a component's inspector button (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class EditorCommands
{
    public static void Run(string[] words)
    {
        if (words.Length < 2)
        {
            Console.WriteLine("Usage: add TYPE [X Y] / call NAME.METHOD [ARGS]");
            return;
        }
        if (words[0] == "add")
        {
            Add(words[1], Commands.Number(words, 2, 0f), Commands.Number(words, 3, 0f));
        }
        else
        {
            Call(words[1], words.Skip(2).ToArray());
        }
    }

    /// <summary>A new object named after the component, as dropping it into the scene makes.</summary>
    public static Component Add(string typeName, float x, float y)
    {
        Type type = GameType(typeName);
        if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
        {
            Console.WriteLine("No component type " + typeName);
            return null;
        }
        // A type with a prefab kept for the editor (Resources "Editor/TYPE") is dropped in as that prefab.
        GameObject prefab = Resources.Load<GameObject>("Editor/" + type.Name);
        GameObject go = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject(type.Name);
        go.name = type.Name;
        go.transform.position = new Vector3(x, y, 0f);
        Component component = go.GetComponent(type) ?? go.AddComponent(type);
        Wiring.Serialized(component);
        Console.WriteLine("Added " + type.Name + " at (" + x + ", " + y + ")");
        return component;
    }

    /// <summary>
    /// Calls a public method of a component on an active object, found by object name or component
    /// type name; a static method needs only the type. An argument @FILE passes the file's text.
    /// NAME.FIELD [VALUE] shows or sets a public field instead, as the inspector does.
    /// </summary>
    public static object Call(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        string name = dot > 0 ? target.Substring(0, dot) : target, methodName = target.Substring(dot + 1);
        if (args.Length <= 1 && Field(name, methodName, args.FirstOrDefault()))
        {
            return null;
        }
        Component component = Components(name).FirstOrDefault(c => Method(c.GetType(), methodName, args.Length) != null);
        Type type = component != null ? component.GetType() : GameType(name);
        if (typeof(UnityEngine.Purchasing.IStoreListener).IsAssignableFrom(type))
        {
            Console.WriteLine(type.Name + " is a store listener: gems come only from a purchase through the store, so call refuses its methods");
            return null;
        }
        MethodInfo method = type == null ? null : Method(type, methodName, args.Length);
        if (method == null || (component == null && !method.IsStatic))
        {
            Console.WriteLine("No active " + name + " with a public " + methodName + " taking " + args.Length + " arguments");
            return null;
        }
        ParameterInfo[] parameters = method.GetParameters();
        object[] values = new object[parameters.Length];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = i < args.Length ? Value(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
        }
        try
        {
            object result = method.Invoke(method.IsStatic ? null : component, values);
            if (method.ReturnType != typeof(void))
            {
                Console.WriteLine(methodName + " returned " + Show(result));
            }
            return result;
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
            return null;
        }
    }

    /// <summary>Components of active objects with that name, then components of that type.</summary>
    static IEnumerable<Component> Components(string name)
    {
        var all = EngineLoop.SceneObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Component>()).ToList();
        return all.Where(c => c.name == name).Concat(all.Where(c => c.GetType().Name == name));
    }

    /// <summary>Shows a public field, or sets it when a value is given.</summary>
    static bool Field(string name, string fieldName, string text)
    {
        foreach (Component c in Components(name))
        {
            FieldInfo f = c.GetType().GetField(fieldName, BindingFlags.Public | BindingFlags.Instance);
            if (f != null && text == null)
            {
                Console.WriteLine(name + "." + fieldName + " is " + Show(f.GetValue(c)));
                return true;
            }
            if (f != null)
            {
                object value = typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) ? Asset(f.FieldType, text) : Value(text, f.FieldType);
                f.SetValue(c, value);
                Console.WriteLine(name + "." + fieldName + " = " + Show(value));
                return true;
            }
        }
        return false;
    }

    /// <summary>The object of that type with that name: in the scene, or an asset already loaded.</summary>
    static UnityEngine.Object Asset(Type type, string name)
    {
        var all = Resources.FindObjectsOfTypeAll<UnityEngine.Object>()
            .Select(o => type == typeof(GameObject) && o is Component c ? c.gameObject : o).Where(type.IsInstanceOfType).ToList();
        UnityEngine.Object found = all.FirstOrDefault(o => o.name == name);
        if (found == null)
        {
            Console.WriteLine("No " + type.Name + " named " + name + "; there are: " + string.Join(", ", all.Select(o => o.name).Distinct()));
        }
        return found;
    }

    static Type GameType(string name)
    {
        return new[] { typeof(PvPManager).Assembly, typeof(GameObject).Assembly }
            .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name || t.FullName == name);
    }

    static MethodInfo Method(Type type, string name, int count)
    {
        return type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == name && count <= m.GetParameters().Length
                && m.GetParameters().Count(p => !p.HasDefaultValue) <= count);
    }

    static object Value(string text, Type type)
    {
        if (text.StartsWith("@"))
        {
            text = File.ReadAllText(text.Substring(1));
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, text, true);
        }
        if (type == typeof(Vector2) || type == typeof(Vector3))
        {
            float[] v = text.Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).Concat(new[] { 0f, 0f }).ToArray();
            return type == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v[2]);
        }
        return type == typeof(object) ? text : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static string Show(object result)
    {
        if (result == null || result is string || result.GetType().IsPrimitive || result is UnityEngine.Object)
        {
            return result == null ? "null" : result.ToString();
        }
        return JsonUtility.ToJson(result);
    }
}
