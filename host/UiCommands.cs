// Typed commands of the start (see README): tap and type on the active UI; a bare tap clicks the screen, key presses
// a key for a frame.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class UiCommands
{
    public static void Run(string[] words)
    {
        // A lone "tap" holds mouse button 0 down for one frame and then releases it for another,
        // so the press and the release land in separate frames.
        if (words.Length < 2 && words[0] == "tap")
        {
            Input.SetMouseButton(0, true);
            EngineLoop.Frame();
            Input.SetMouseButton(0, false);
            EngineLoop.Frame();
            Console.WriteLine("Tapped the screen");
            return;
        }
        // Any other single-word command (or "tap" with no more words) only prints the usage line.
        if (words.Length < 2)
        {
            Console.WriteLine("Usage: tap [NAME] | type NAME TEXT | key NAME");
            return;
        }
        if (words[0] == "key")
        {
            // The key name is matched ignoring case, so "space" gives KeyCode.Space; a name that
            // is not a KeyCode makes Enum.Parse throw.
            KeyCode key = Enum.Parse<KeyCode>(words[1], true);
            Input.SetKey(key, true);
            EngineLoop.Frame();
            Input.SetKey(key, false);
            EngineLoop.Frame();
            Console.WriteLine("Pressed " + key);
            return;
        }
        if (words[0] == "type")
        {
            InputField field = Find(words[1], go => go.GetComponent<InputField>() != null)?.GetComponent<InputField>();
            // Every word after NAME is joined with single spaces: ["type", "Name", "hi", "there"]
            // gives "hi there".
            string text = string.Join(" ", words.Skip(2));
            Console.WriteLine(field != null && field.Type(text) ? "Typed " + text : "No active input field " + words[1]);
            return;
        }
        // The name is all the words after the first, so "tap Health Up" looks for "Health Up".
        string name = string.Join(" ", words.Skip(1));
        GameObject target = Find(name, go => go.GetComponent<Button>() != null || go.GetComponent<Toggle>() != null
            || go.GetComponent<IPointerClickHandler>() != null || go.GetComponent<IPointerDownHandler>() != null);
        bool done = false;
        // An exception thrown while pressing is logged (its inner exception if it has one) and
        // still counts as a tap.
        try
        {
            done = Press(target);
        }
        catch (Exception e)
        {
            Debug.LogException(e.InnerException ?? e);
            done = true;
        }
        // A null target is reported as "No active button"; a found one whose Button or Toggle
        // press returned false is reported as "Not interactable".
        Console.WriteLine(done ? "Tapped " + Path(target.transform) : (target == null ? "No active button " : "Not interactable: ") + name);
        EngineLoop.Frame();
    }

    /// <summary>
    /// A Button is tried first, then a Toggle; any other target is tapped through EventSystem and
    /// always counts as done.
    /// </summary>
    static bool Press(GameObject target)
    {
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
        return done;
    }

    /// <summary>The last made active object whose name or path ends with name (popups come last); "name#N" is the
    /// N-th one made (list entries).</summary>
    static GameObject Find(string name, Func<GameObject, bool> can)
    {
        string[] parts = name.Split('#');
        // The leading "/" makes only whole path segments match: "/Canvas/buttonEquip" does not end
        // with "/Equip".
        var found = EngineLoop.SceneObjects.Where(go => go.activeInHierarchy && can(go)
            && (go.name == parts[0] || ("/" + Path(go.transform)).EndsWith("/" + parts[0]))).ToList();
        // N counts from 1 in EngineLoop.SceneObjects order; an N past the end gives null.
        return parts.Length > 1 ? found.ElementAtOrDefault(int.Parse(parts[1]) - 1) : found.LastOrDefault();
    }

    public static string Path(Transform t)
    {
        return t.parent == null ? Name(t) : Path(t.parent) + "/" + Name(t);
    }

    /// <summary>A list entry (a spawned copy) goes by its label, the first text under it: "Health Up/buttonEquip".</summary>
    public static string Name(Transform t)
    {
        // Only a named child clone gets a label, taken from its first direct child with non-empty
        // Text or TMP_Text.
        if (t.name.EndsWith("(Clone)") && t.parent != null)
        {
            foreach (Transform child in t)
            {
                string label = child.GetComponent<Text>()?.text ?? child.GetComponent<TMPro.TMP_Text>()?.text;
                if (!string.IsNullOrEmpty(label))
                {
                    return label;
                }
            }
        }
        return t.name;
    }
}
