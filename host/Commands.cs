// The typed commands of the start.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>Runs one typed command; false when the program should end.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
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
        return true;
    }

    public static float Number(string[] words, int index, float fallback)
    {
        return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : fallback;
    }

    /// <summary>Printed after the UI by the match (each character's name, team, HP and position).</summary>
    public static Action<StringBuilder> PrintMatch;

    /// <summary>The active UI: texts, buttons, toggles and input fields, one line each.</summary>
    public static string Screen()
    {
        var text = new StringBuilder();
        text.Append("scene ").Append(SceneManager.GetActiveScene().name).Append('\n');
        foreach (GameObject go in EngineLoop.SceneObjects.Where(o => o.activeInHierarchy))
        {
            string name = go.transform.parent == null ? go.name : UiCommands.Name(go.transform.parent) + "/" + UiCommands.Name(go.transform);
            if (go.GetComponent<Button>() is Button b && b.enabled)
            {
                text.Append("  button ").Append(name).Append(b.interactable ? "" : " (off)").Append('\n');
            }
            if (go.GetComponent<Toggle>() is Toggle t && t.enabled)
            {
                text.Append("  toggle ").Append(name).Append(t.isOn ? " on" : " off").Append(t.interactable ? "" : " (off)").Append('\n');
            }
            if (go.GetComponent<InputField>() is InputField f)
            {
                text.Append("  input  ").Append(name).Append(" = \"").Append(f.text).Append("\"\n");
            }
            if (go.GetComponent<Text>() is Text label && label.enabled && !string.IsNullOrEmpty(label.text))
            {
                text.Append("  text   ").Append(name).Append(" = ").Append(label.text.Replace("\n", " ")).Append('\n');
            }
            if (go.GetComponent<TMPro.TMP_Text>() is TMPro.TMP_Text tmp && !string.IsNullOrEmpty(tmp.text))
            {
                text.Append("  text   ").Append(name).Append(" = ").Append(tmp.text.Replace("\n", " ")).Append('\n');
            }
        }
        PrintMatch?.Invoke(text);
        return text.ToString();
    }
}
