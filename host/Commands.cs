// The typed commands of the start.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Turns one typed line into a call on the command classes by its first word, and prints the active
/// UI for `screen`.
/// </summary>
public static class Commands
{
    /// <summary>Runs one typed command; false when the program should end (quit, or the game called Application.Quit).</summary>
    public static bool Run(string line)
    {
        // RemoveEmptyEntries drops the empty words that repeated spaces would leave, so "tap
        // Play" gives ["tap", "Play"]. A blank line gives no words and returns true, so the loop
        // goes on.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        // Each handler gets the whole array with the command word still at index 0, so its own
        // arguments start at index 1.
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                // With no number this runs the loop for 1; "wait 2.5" passes 2.5.
                EngineLoop.Run(Number(words, 1, 1f));
                break;
            case "tap":
            case "type":
            case "key":
                UiCommands.Run(words);
                break;
            case "move":
            case "aim":
            case "fire":
            case "skill":
                MatchCommands.Run(words);
                break;
            case "add":
            case "call":
                EditorCommands.Run(words);
                break;
            case "screen":
                Console.Write(Screen());
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
        // Reached after every command but quit, unknown ones included, so the program stops only
        // if the game asked to quit during it.
        return !Application.quitRequested;
    }

    public static float Number(string[] words, int index, float fallback)
    {
        // Parsed with the invariant culture so "0.5" reads the same under any locale. A missing
        // word gives the fallback: Number(["add", "Box", "3"], 3, 0f) is 0, since a length of 3 is
        // not above 3.
        return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : fallback;
    }

    /// <summary>The active UI: texts, buttons (with their caption), toggles and input fields, one line each.</summary>
    public static string Screen()
    {
        var text = new StringBuilder();
        text.Append("scene ").Append(SceneManager.GetActiveScene().name).Append('\n');
        // Only objects active in the hierarchy are listed, in EngineLoop.SceneObjects order. One
        // object can give several lines, for example a Toggle that also holds a Text.
        foreach (GameObject go in EngineLoop.SceneObjects.Where(o => o.activeInHierarchy))
        {
            string name = Name(go.transform);
            if (go.GetComponent<Button>() is Button b && b.enabled)
            {
                // The caption is the legacy Text on a child named "Text". That child is skipped at
                // the text check below, so it does not print twice.
                string caption = go.transform.Find("Text")?.GetComponent<Text>()?.text;
                // A disabled Button is left out, and a button that is not interactable is marked
                // "(off)".
                text.Append("  button ").Append(name).Append(string.IsNullOrEmpty(caption) ? "" : " \"" + caption + "\"").Append(b.interactable ? "" : " (off)").Append('\n');
            }
            if (go.GetComponent<Toggle>() is Toggle t && t.enabled)
            {
                text.Append("  toggle ").Append(name).Append(t.isOn ? " on" : " off").Append(t.interactable ? "" : " (off)").Append('\n');
            }
            if (go.GetComponent<InputField>() is InputField f)
            {
                text.Append("  input  ").Append(name).Append(" = \"").Append(f.text).Append("\"\n");
            }
            // Skips a button's caption child, which was already shown with its button. Newlines
            // are replaced by spaces so each entry stays on one line.
            if (go.GetComponent<Text>() is Text label && label.enabled && !string.IsNullOrEmpty(label.text)
                && !(go.name == "Text" && go.transform.parent != null && go.transform.parent.GetComponent<Button>() != null))
            {
                text.Append("  text   ").Append(name).Append(" = ").Append(label.text.Replace("\n", " ")).Append('\n');
            }
            // TMP texts are listed whether or not the component is enabled; only an empty text is
            // left out.
            if (go.GetComponent<TMPro.TMP_Text>() is TMPro.TMP_Text tmp && !string.IsNullOrEmpty(tmp.text))
            {
                text.Append("  text   ").Append(name).Append(" = ").Append(tmp.text.Replace("\n", " ")).Append('\n');
            }
        }
        // MatchCommands appends its own lines to the same builder after the UI lines.
        MatchCommands.Screen(text);
        return text.ToString();
    }

    /// <summary>The path from the nearest object above that holds a game component (a list entry, a chest slot, a
    /// popup), or else from the parent: "Twin Pistol/panelCard/textNumberCard".</summary>
    static string Name(Transform t)
    {
        // A root object has no owner, so it is shown by its own name.
        if (t.parent == null)
        {
            return t.name;
        }
        Transform owner = t.parent;
        // Climbs from the parent until an ancestor holds a MonoBehaviour from GameDB's assembly,
        // stopping at the root.
        while (owner.parent != null && !owner.GetComponents<MonoBehaviour>().Any(b => b.GetType().Assembly == typeof(GameDB).Assembly))
        {
            owner = owner.parent;
        }
        // The climb may stop at a root that holds no game component; then the direct parent is
        // used instead.
        if (!owner.GetComponents<MonoBehaviour>().Any(b => b.GetType().Assembly == typeof(GameDB).Assembly))
        {
            owner = t.parent;
        }
        // Shows the owner's name, then the part of t's path below the owner, found by cutting the
        // owner's path off the front of t's. This gives "Twin Pistol/panelCard/textNumberCard"
        // instead of the full path from the root.
        return UiCommands.Name(owner) + UiCommands.Path(t).Substring(UiCommands.Path(owner).Length);
    }
}
