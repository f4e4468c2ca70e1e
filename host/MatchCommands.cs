// Typed commands of the match (see README): move, aim, fire, skill, and the characters' lines of `screen`.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class MatchCommands
{
    public static void Run(string[] words)
    {
        var gui = UnityEngine.Object.FindObjectOfType<GUIManager>();
        if (gui == null)
        {
            Console.WriteLine("Not in a match: " + words[0]);
            return;
        }
        var dir = new Vector2(Commands.Number(words, 1, 0f), Commands.Number(words, 2, 0f));
        switch (words[0])
        {
            case "move":
                var stick = gui.GetComponent<InputController>().joyStickMove;
                if (dir == Vector2.zero)
                {
                    stick.Release();
                }
                else
                {
                    stick.Hold(dir);
                }
                EngineLoop.Frame();
                break;
            case "aim":
            case "fire":
                // A joystick the game hides (the match intro, the control switch off) can't be touched.
                if (!gui.shootingJoystick.activeInHierarchy)
                {
                    Console.WriteLine("Not shown: " + gui.shootingJoystick.name);
                    return;
                }
                Drag(gui.shootingJoystick.GetComponent<SkillJoystick>(), dir.normalized, words[0] == "fire");
                break;
            case "skill":
                int n = (int)Commands.Number(words, 1, 1f);
                dir = new Vector2(Commands.Number(words, 2, 1f), Commands.Number(words, 3, 0f)).normalized;
                if (n == 3)
                {
                    Press(gui.buttonAbility.gameObject, dir, gui.buttonAbility.joystick);
                }
                else
                {
                    var buttons = gui.buttonSkillManager.listButtonSkill;
                    if (n < 1 || n > buttons.Count)
                    {
                        Console.WriteLine("No skill button " + n);
                        return;
                    }
                    Press(buttons[n - 1].gameObject, dir, buttons[n - 1].joystick);
                }
                break;
        }
    }

    /// <summary>The finger on the attack joystick: press, drag to dir, and on fire lift it there; a fire without a
    /// direction is a tap, which shoots at the nearest enemy.</summary>
    static void Drag(SkillJoystick stick, Vector2 dir, bool fire)
    {
        stick.OnPressed(Vector2.zero);
        stick.OnJoystickValue(dir);
        EngineLoop.Frame();
        if (fire && dir == Vector2.zero)
        {
            stick.OnClickAsButton(dir);
            EngineLoop.Frame();
        }
        else if (fire)
        {
            stick.OnJoystickEndDrag(dir);
            stick.OnReleased(dir);
            EngineLoop.Frame();
        }
    }

    static void Press(GameObject button, Vector2 dir, GameObject joystick)
    {
        if (joystick != null && joystick.activeInHierarchy && joystick.GetComponent<SkillJoystick>() is SkillJoystick stick)
        {
            Drag(stick, dir, true);
            return;
        }
        // A skill's joystick that the game hides can't be touched, nor its button in its place.
        if (joystick != null || !button.activeInHierarchy || !button.GetComponent<Button>().Press())
        {
            Console.WriteLine("Not ready: " + button.name);
        }
        EngineLoop.Frame();
    }

    /// <summary>Each character of the match: name, team, HP and position.</summary>
    public static void Screen(StringBuilder text)
    {
        foreach (var c in UnityEngine.Object.FindObjectsOfType<CharacterMainController>())
        {
            var info = c.OnlineController.playerData.PlayerInfor;
            var hp = c.GetComponent<CharacterHealthController>();
            var p = c.transform.position;
            text.Append(string.Format(CultureInfo.InvariantCulture, "[{0}] {1} team {2} HP {3}/{4} at ({5:0.0}, {6:0.0})\n",
                c.isMainPlayer ? "you" : c.AIController != null ? "bot" : "hero", string.IsNullOrEmpty(info.DisplayName) ? c.name : info.DisplayName, info.TeamCode,
                hp.currentHealth, hp.initHealth, p.x, p.y));
        }
    }
}
