/*
 * Pushes a target character away from this effect's position when activated, and returns itself to
 * the pool once the bonus effect's duration has passed. InitData must run before Active, since it
 * sets the knockback force and the end time.
 */
using System.Collections.Generic;
using UnityEngine;

public class KnockbackBonusEffect : BaseBonusEffect
{
    int power;
    float forceConfig;
    float timeEndEffect;
    Vector2 directionKnockback;
    CharacterMainController targetController;
    List<CharacterMoveController> listCharacterMove = new List<CharacterMoveController>();
	
    public override void InitData(CharacterMainController characterShoot, CharacterMainController characterTarget, BonusEffect bonusEffect, AbilityData abilityData)
    {
        base.InitData(characterShoot, characterTarget, bonusEffect, abilityData);
       
        // Force is range per second of effect, e.g. effectiveRange 3 over an EffectDuration of 0.5
        // gives 6.
        this.forceConfig = abilityData.effectiveRange / bonusEffectData.EffectDuration;
        this.power = abilityData.power;
        this.timeEndEffect = Time.time + bonusEffect.EffectDuration;
    }
	
    private void Update()
    {
		
        if (Time.time > timeEndEffect)
        {
            // Detaches before despawning so the pooled object is not left under its parent.
            this.transform.parent = null;
            SimplePool.Despawn(this.gameObject);
        }
    }

    public override void Active()
    {
        CharacterMoveController targetController = characterTarget.GetComponent<CharacterMoveController>();
        if (targetController != null)
        {
            // Points from this effect toward the target so the push moves it away; the assignment
            // to Vector2 drops z, and normalizing leaves strength to forceConfig alone.
            directionKnockback = targetController.transform.position - transform.position;
            directionKnockback = directionKnockback.normalized;
            this.targetController = targetController.GetComponent<CharacterMainController>();
            targetController.KnockBack(forceConfig, directionKnockback);

        }
    }
}
