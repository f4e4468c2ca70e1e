/*
 * Runs a timed spinning effect attached to its owner. Spawn parents it to the owner's effect
 * container, hides the guns, flags the owner as avoiding effects and starts the ability's bonus
 * effects, and Update ends it after lastingDuration. While active, each character inside the
 * trigger takes power damage at most once per tick, a tick being lastingDuration divided by
 * damageInstanceMax; clearing listHealth at each tick lets the same targets be hit again.
 * StopUltimate restores the owner and returns this object to the pool, and OnDisable calls it if
 * the effect is still running.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class IcyTornado : BaseAbility
{
    /// <summary>
    /// Time.time at which the effect ends.
    /// </summary>
    float timeEndUltimate;
    float timeOut;
    float timeOutDefault;
    int indexHealth;
    /// <summary>
    /// True while idle, so Update and OnDisable do nothing until Spawn starts the effect.
    /// </summary>
    bool isStopEffect = true;

    /// <summary>
    /// Targets already damaged in the current tick.
    /// </summary>
    List<CharacterHealthController> listHealth = new List<CharacterHealthController>();

    private void Update()
    {
        if (isStopEffect)
        {
            return;
        }
        if (Time.time > timeEndUltimate)
        {
            // Detaches before despawning so the pooled object is not left under the character.
            this.transform.parent = null;
            StopUltimate();
        }
        else if (timeOut > 0)
        {
            timeOut -= Time.deltaTime;
        }
        else
        {
            // Example: lastingDuration 3 and damageInstanceMax 6 give a 0.5 s tick, so a target
            // standing inside can be hit about six times.
            timeOut = timeOutDefault;
            listHealth.Clear();
        }
    }

    public override void InitAbility(CharacterMainController controller, Ability ability)
    {
        base.InitAbility(controller, ability);
        SetAbilityLayer();
    }

    public override void InitAbilityData(AbilityData data)
    {
        this.abilityData = data;
        InitObjectGiveDamage();
    }
    public override void InitAbilityLevel(int level, int grade)
    {
        this.abilityData = abilityStat.GetAbilityData(level, grade);
        InitObjectGiveDamage();
    }

    public override void InitObjectGiveDamage()
    {
        InitData(GIVE_DAMAGE_TYPE.ABILITY, true, 0, abilityData.power, this.targetCharacter);
    }

    public override void Spawn(Vector2 direction, Vector3 position, GameObject targetObj)
    {
        targetCharacter.MoveController.canLookonMove = false;

        // The int divisor is promoted to float; with damageInstanceMax 0 the tick is infinite, so
        // each target is hit only once.
        timeOutDefault = abilityData.lastingDuration / abilityData.damageInstanceMax;
        listHealth.Clear();
        this.transform.SetParent(targetCharacter.RendersController.effectContainer);
        this.transform.localPosition = Vector3.zero;
        timeEndUltimate = Time.time + abilityData.lastingDuration;
        targetCharacter.OnlyMove();
        // Bonus effects come from the pool and are parented to the same container so they follow
        // the character.
        for (int i = 0; i < abilityData.bonusEffect.Length; i++)
        {
            BonusEffect bonus = GameDB.Instance.bonusEffectManager.GetBonusEffect(abilityData.bonusEffect[i]);
            var effect = SimplePool.Spawn(bonus.bonusEffectPrefab);
            BaseBonusEffect effectObject = effect.GetComponent<BaseBonusEffect>();
            effectObject.InitData(targetCharacter, null, bonus, abilityData);
            effect.transform.SetParent(targetCharacter.RendersController.effectContainer);
        }
        targetCharacter.ShootController.gunBehind.SetActive(false);
        targetCharacter.ShootController.gunFront.SetActive(false);

        targetCharacter.isAvoidEffect = true;
        isStopEffect = false;
    }

    public void StopUltimate()
    {
        // Set first so that if OnDisable fires during the despawn below, it returns early instead
        // of repeating this.
        isStopEffect = true;
        targetCharacter.StopUltimate();
        targetCharacter.EnableInput();
        SimplePool.Despawn(gameObject);
        targetCharacter.ShootController.gunBehind.SetActive(true);
        targetCharacter.ShootController.gunFront.SetActive(true);
        targetCharacter.isAvoidEffect = false;
    }
    /// <summary>
    /// Runs every physics step while overlapping; the list check limits damage to one hit per
    /// target per tick.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        CharacterHealthController health = collision.GetComponent<CharacterHealthController>();
        if (health != null && !listHealth.Contains(health))
        {
            health.TakeDamage(abilityData.power, this);
            listHealth.Add(health);
        }
    }
    private void OnDisable()
    {
        if (isStopEffect)
        {
            return;
        }
        StopUltimate();
    }
}
