// The editor's own hands as typed commands: `add TYPE [X Y]` drops a new object with that component
// into the scene, `call NAME.METHOD [ARGS]` presses a component's inspector button (see README).
using System;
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
        var go = new GameObject(type.Name);
        go.transform.position = new Vector3(x, y, 0f);
        Component component = go.AddComponent(type);
        Console.WriteLine("Added " + type.Name + " at (" + x + ", " + y + ")");
        return component;
    }

    /// <summary>
    /// Calls a public method of a component on an active object, found by object name or component
    /// type name; a static method needs only the type. An argument @FILE passes the file's text.
    /// </summary>
    public static object Call(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        string name = dot > 0 ? target.Substring(0, dot) : target, methodName = target.Substring(dot + 1);
        Component component = EngineLoop.SceneObjects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.GetComponents<Component>().Where(c => o.name == name || c.GetType().Name == name))
            .FirstOrDefault(c => Method(c.GetType(), methodName, args.Length) != null);
        Type type = component != null ? component.GetType() : GameType(name);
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
