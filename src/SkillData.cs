/*
 * A serializable bundle of one skill's numbers, which the constructor fills field by field. In the
 * skills shown, power is direct damage and powerPercent is a percentage speed bonus. powerPerTick,
 * tickRate and tickCount together drive burns. aoe is the melee hit radius, speed sets movement,
 * effectiveRange is a jump or roll distance, and effectiveDuration is a buff's length in seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillData
{
    public int id;
    public SKILL_TYPE skillType;
    public int power;
    public float powerPercent;
    public float powerPerTick;
    public int tickRate;
    public int tickCount;
    public float aoe;
    public float speed;
    public float castRange;
    public int angle;
    public float effectiveRange;
    public float effectiveDuration;
    public float lastingDuration;
    public float coolDown;

    public SkillData(int id, SKILL_TYPE skillType, int power, float powerPercent, float powerPerTick, int tickRate, int tickCount, float aoe, float speed, float castRange, int angle, float effectiveRange, float effectiveDuration, float lastingDuration, float coolDown)
    {
        this.id = id;
        this.skillType = skillType;
        this.power = power;
        this.powerPercent = powerPercent;
        this.powerPerTick = powerPerTick;
        this.tickRate = tickRate;
        this.tickCount = tickCount;
        this.aoe = aoe;
        this.speed = speed;
        this.castRange = castRange;
        this.angle = angle;
        this.effectiveRange = effectiveRange;
        this.effectiveDuration = effectiveDuration;
        this.lastingDuration = lastingDuration;
        this.coolDown = coolDown;
    }
}
