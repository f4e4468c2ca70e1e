using UnityEngine;

/// <summary>
/// Active stuns the target for the effect's duration.
/// </summary>
public class StunEffectAbility : BaseBonusEffect
{
    float timeEndEffect;

    public override void InitData(CharacterMainController characterShoot, CharacterMainController characterTarget, BonusEffect bonusEffect, AbilityData abilityData)
    {
        base.InitData(characterShoot, characterTarget, bonusEffect, abilityData);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void Active()
    {
        characterTarget.Stun(bonusEffectData.EffectDuration);
        // The object returns to the pool right away, because the stun timing is handled by the
        // target.
        SimplePool.Despawn(gameObject);
    }
}
