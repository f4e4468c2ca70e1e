/*
 * Serializable bot tuning entry: a code name, shot success percent and two delay values.
 */
using UnityEngine;

[System.Serializable]
public class AIStyle
{
    public string CodeName;
    public float shotSuccessPercent = 1;
    public WeltaTro.ValueObject autoAttackDelay, autoSkillDelay;
}
