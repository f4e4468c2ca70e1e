/*
 * Defines the common base for ability objects that deal damage on behalf of a character, plus the
 * plain record of an ability's numbers. A caller first calls InitAbility to bind the owning
 * character and ability stats, then InitAbilityLevel or InitAbilityData to fill abilityData, and
 * finally Spawn to put the effect into play. Subclasses decide how the data is loaded and what
 * spawning does.
 */
using UnityEngine;

public abstract class BaseAbility : ObjectGiveDamage
{
    public Ability abilityStat;
    public AbilityData abilityData;

    public virtual void InitAbility(CharacterMainController controller, Ability ability)
    {
        this.targetCharacter = controller;
        this.abilityStat = ability;
    }

    /// <summary>
    /// Maps the owner's layer to a matching ability layer so hits can be told apart by side: an
    /// owner on layer 8 gives 9, an owner on 11 gives 14, and any other owner layer leaves this
    /// object's layer unchanged. InitAbility must have set targetCharacter first.
    /// </summary>
    public virtual void SetAbilityLayer()
    {
        if (targetCharacter.gameObject.layer == 8)
        {
            this.gameObject.layer = 9;

        }
        else if (targetCharacter.gameObject.layer == 11)
        {
            this.gameObject.layer = 14;
        }
    }
    /// <summary>
    /// Does nothing by default; subclasses that launch or place an effect override it, and each
    /// decides what the position argument means.
    /// </summary>
    public virtual void Spawn(UnityEngine.Vector2 direction, UnityEngine.Vector3 position, UnityEngine.GameObject targetObj)
    {
    }
    public abstract void InitAbilityLevel(int level,int grade);
    public abstract void InitAbilityData(AbilityData data);

}
/// <summary>
/// Holds one ability's tuning values, set field by field in the constructor; the bonusEffect array
/// and the icon are stored as references, not copied.
/// </summary>
public class AbilityData
{
    public SKILL_CAST_TYPE castBehavior;
    public int power;
    public float aoe;
    public float speed;
    public float castRange;
    public float effectiveRange;
    public float angle;
    public float lastingDuration;
    public float projectileCount;
    public float projectileSize;
    public int damageInstanceMax;
    public int abilityPoint;
    public int pointGainPerDmgDealt;
    public int pointGainPerSecond;
    public int[] bonusEffect;
    public int summon;
    public Sprite icon;
    public AbilityData(SKILL_CAST_TYPE castBehavior, int power, float aoe, float speed, float castRange, float effectiveRange, float angle, float lastingDuration, float projectileCount, float projectileSize, int damageInstanceMax, int abilityPoint, int pointGainPerDmgDealt, int pointGainPerSecond, int[] bonusEffect,int summon,Sprite icon)
    {
        this.castBehavior = castBehavior;
        this.power = power;
        this.aoe = aoe;
        this.speed = speed;
        this.castRange = castRange;
        this.effectiveRange = effectiveRange;
        this.angle = angle;
        this.lastingDuration = lastingDuration;
        this.projectileCount = projectileCount;
        this.projectileSize = projectileSize;
        this.damageInstanceMax = damageInstanceMax;
        this.abilityPoint = abilityPoint;
        this.pointGainPerDmgDealt = pointGainPerDmgDealt;
        this.pointGainPerSecond = pointGainPerSecond;
        this.bonusEffect = bonusEffect;
        this.summon = summon;
        this.icon = icon;
    }
}
