/*
 * Poison area created by a skill. SetData stores the shooter and tick settings, clears the record
 * of hit characters, picks the collision layer from the shooter's layer and initializes the base
 * damage object. A character that enters or stays in the trigger is poisoned at most once per
 * SetData, and only if it can take damage and is not avoiding effects. Poisoning can send an
 * online effect call, then attaches a pooled PoisonEffect to the target's effect container;
 * ApplyEffect does the same from SkillData without that call.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrapPoisonExplosion : ObjectGiveDamage
{
    private int tickRate;
    private int tickCount;
    private int damagePerTick;
    private float timeLastDamage;
    private float timeEndSkill;
    private SkillStat skillStat;
    private int level;
    public PoisonEffect poisonEffectPrefab;
    private List<CharacterHealthController> listCharacterHealth = new List<CharacterHealthController>();

    public override void InitObjectGiveDamage()
    {
        InitData(GIVE_DAMAGE_TYPE.EFFECT_NORMAL, true, 0f, damage, targetCharacter);
    }

    public void SetData(CharacterMainController shootController, float damage, int tickRate, int tickCount, int damagePerTick)
    {
        targetCharacter = shootController;
        this.damage = damage;
        this.tickRate = tickRate;
        this.tickCount = tickCount;
        this.damagePerTick = damagePerTick;
        // Clearing the list lets each SetData call start a new round of hits.
        listCharacterHealth.Clear();
        SetSkillLayer();
        InitObjectGiveDamage();
    }

    public void SetSkillData(SkillStat skill, int level)
    {
        skillStat = skill;
        this.level = level;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        OnObjectEnter(collision);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Stay is handled too, so a character already inside when the area starts still gets hit,
        // and the list limits it to one hit.
        OnObjectEnter(collision);
    }

    private void OnObjectEnter(Collider2D collision)
    {
        CharacterHealthController characterHealthController = collision.GetComponent<CharacterHealthController>();
        if (characterHealthController != null)
        {
            if (!characterHealthController.CanTakeDamage) return;
            if (characterHealthController.CharacterController.isAvoidEffect) return;
            if (!listCharacterHealth.Contains(characterHealthController))
            {
                // The character is recorded even when canGiveDamage is false, so it is not
                // poisoned later in this round.
                if (canGiveDamage)
                {
                    ApplyEffectToObject(characterHealthController, true);
                }
                listCharacterHealth.Add(characterHealthController);
            }
        }
    }

    public virtual void SetSkillLayer()
    {
        // A shooter on layer 8 gives layer 9, and one on layer 11 gives layer 14; any other layer
        // leaves the current layer unchanged.
        if (targetCharacter.gameObject.layer == 8)
        {
            gameObject.layer = 9;
            return;
        }

        if (targetCharacter.gameObject.layer == 11)
        {
            gameObject.layer = 14;
            return;
        }
    }

    public void ApplyEffectToObject(CharacterHealthController temp, bool sendRPC)
    {
        if (sendRPC)
        {
            temp.CharacterController.OnlineApplyEffect(
                    skillStat.ID,
                    level,
                    0,
                    GIVE_DAMAGE_TYPE.SKILL
                    );
        }

        PoisonEffect poison = SimplePool.Spawn<PoisonEffect>(poisonEffectPrefab);
        // damage is truncated to int for the effect, so 12.7 becomes 12.
        poison.SetupData(targetCharacter, temp, tickRate, tickCount, damagePerTick, (int)damage);
        poison.transform.parent = temp.CharacterController.RendersController.effectContainer;
        poison.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Applies poison from the skill data's ticks and damage per tick.
    /// </summary>
    public void ApplyEffect(CharacterMainController characterShoot, CharacterMainController target, SkillData data)
    {
        PoisonEffect poison = SimplePool.Spawn<PoisonEffect>(poisonEffectPrefab);
        poison.SetupData(characterShoot, target.HealthController, data.tickRate, data.tickCount, (int)data.powerPerTick, 0);
        poison.transform.parent = target.RendersController.effectContainer;
        poison.transform.localPosition = Vector3.zero;
    }
}
