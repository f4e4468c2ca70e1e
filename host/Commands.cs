// The typed commands of the start.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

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

    /// <summary>The active objects of the scene, one line each, indented by depth.</summary>
    public static string Screen()
    {
        var text = new StringBuilder();
        foreach (GameObject root in EngineLoop.SceneObjects.Where(o => o.transform.parent == null && o.activeInHierarchy))
        {
            Print(root.transform, 0, text);
        }
        MatchCommands.Screen(text);
        return text.Length == 0 ? "(empty scene)\n" : text.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder text)
    {
        text.Append(' ', depth * 2).Append(t.name).Append('\n');
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf)
            {
                Print(t.GetChild(i), depth + 1, text);
            }
        }
    }
}
