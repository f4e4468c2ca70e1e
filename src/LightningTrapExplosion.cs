/*
 * A damage area spawned by LightningTrap. SetData stores the shooter and the skill values, clears
 * the hit list, rebuilds the damage data and sets the layer. Every character health that enters or
 * stays in its trigger is damaged once. Unless that character avoids effects, a pooled SockEffect
 * is also attached to its effect container. ApplyEffect attaches the same effect from a SkillData,
 * with no damage and no network call.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class LightningTrapExplosion : ObjectGiveDamage
{
    public SockEffect sockEffectPrefab;
    private CharacterMainController shootController;
    private float range;
    private float duration;
    private float percent;
    private float timeEndEffect;

    private SkillStat skillStat;
    private int level;

    /// <summary>
    /// Records the healths already hit by this spawn. SetData clears it because the pooled instance
    /// is reused.
    /// </summary>
    List<CharacterHealthController> listCharacterHealth = new List<CharacterHealthController>();

    public void SetData(CharacterMainController shootController, float damage, float range, float duration, float percent)
    {

        this.shootController = shootController;
        this.damage = damage;
        this.range = range;
        this.duration = duration;
        this.percent = percent;

        listCharacterHealth.Clear();

        // InitObjectGiveDamage reads damage and shootController, so it must run after those fields
        // are assigned.
        InitObjectGiveDamage();
        SetSkillLayer();
    }

    public void SetSkillData(SkillStat skill, int level)
    {
        skillStat = skill;
        this.level = level;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        OnSock(collision);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        OnSock(collision);
    }

    void OnSock(Collider2D collision)
    {
        CharacterHealthController temp = collision.GetComponent<CharacterHealthController>();
        if (temp != null && !listCharacterHealth.Contains(temp))
        {
            // A health that cannot take damage returns before it is recorded. Later stay events
            // therefore try it again while it is still inside the area.
            if (!temp.CanTakeDamage)
                return;

            // The health is recorded before damage is dealt, so further stay events skip it.
            listCharacterHealth.Add(temp);
            temp.TakeDamage(damage, this);

            // A character that avoids effects still takes the damage above; only the shock is
            // skipped.
            if (temp.CharacterController.isAvoidEffect)
            {
                return;
            }

            if (canGiveDamage)
            {
                ApplyEffectToObject(temp, true);
            }
        }
    }


    public override void InitObjectGiveDamage()
    {
        InitData(GIVE_DAMAGE_TYPE.EFFECT_NORMAL, true, 0, damage, shootController);
    }


    public virtual void SetSkillLayer()
    {
        // An owner on layer 8 puts this object on 9, and an owner on 11 puts it on 14. Any other
        // owner layer leaves the current layer unchanged.
        if (targetCharacter.gameObject.layer == 8)
        {
            gameObject.layer = 9;
        }
        else if (targetCharacter.gameObject.layer == 11)
        {
            gameObject.layer = 14;
        }

    }

    public void ApplyEffectToObject(CharacterHealthController health, bool sendRPC)
    {
        if (sendRPC)
        {
            // Uses skillStat and level, so SetSkillData must have been called before any hit.
            health.CharacterController.OnlineApplyEffect(skillStat.ID, level, 0, GIVE_DAMAGE_TYPE.SKILL);
        }
        SockEffect effect = SimplePool.Spawn<SockEffect>(sockEffectPrefab);

        effect.transform.parent = health.CharacterController.RendersController.effectContainer;
        effect.transform.localPosition = Vector3.zero;
        effect.SetData(targetCharacter, health.GetComponent<CharacterMoveController>(), duration);
    }


    /// <summary>
    /// Unlike ApplyEffectToObject, this deals no damage, makes no online call and takes its
    /// duration from data.effectiveDuration.
    /// </summary>
    public void ApplyEffect(CharacterMainController characterShoot, CharacterMainController target, SkillData data)
    {
        SockEffect effect = SimplePool.Spawn<SockEffect>(sockEffectPrefab);

        effect.transform.parent = target.RendersController.effectContainer;
        effect.transform.localPosition = Vector3.zero;
        effect.SetData(characterShoot, target.GetComponent<CharacterMoveController>(), data.effectiveDuration);
    }

}
