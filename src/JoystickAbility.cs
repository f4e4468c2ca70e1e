/*
 * Declares an empty type that takes all its behaviour from SkillJoystick.
 */
using UnityEngine;

public class JoystickAbility : SkillJoystick
{
    
}
