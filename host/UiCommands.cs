// Typed commands of the start (see README): tap and type on the active UI.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class UiCommands
{
    public static void Run(string[] words)
    {
        if (words.Length < 2)
        {
            Console.WriteLine("Usage: tap NAME | type NAME TEXT");
            return;
        }
        if (words[0] == "type")
        {
            InputField field = Find(words[1], go => go.GetComponent<InputField>() != null)?.GetComponent<InputField>();
            string text = string.Join(" ", words.Skip(2));
            Console.WriteLine(field != null && field.Type(text) ? "Typed " + text : "No active input field " + words[1]);
            return;
        }
        GameObject target = Find(words[1], go => go.GetComponent<Button>() != null || go.GetComponent<Toggle>() != null
            || go.GetComponent<IPointerClickHandler>() != null || go.GetComponent<IPointerDownHandler>() != null);
        bool done = false;
        if (target != null && target.GetComponent<Button>() is Button button)
        {
            done = button.Press();
        }
        else if (target != null && target.GetComponent<Toggle>() is Toggle toggle)
        {
            done = toggle.Press();
        }
        else if (target != null)
        {
            EventSystem.Tap(target);
            done = true;
        }
        Console.WriteLine(done ? "Tapped " + Path(target.transform) : "No active button " + words[1]);
        EngineLoop.Frame();
    }

    /// <summary>The last made active object whose name or path ends with name (popups come last).</summary>
    static GameObject Find(string name, Func<GameObject, bool> can)
    {
        return EngineLoop.SceneObjects.Where(go => go.activeInHierarchy && can(go)
            && (go.name == name || Path(go.transform).EndsWith("/" + name))).LastOrDefault();
    }

    public static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
