/*
 * Timed speed boost on the caster. InitData attaches the effect to the caster, passes 1 +
 * PowerPercent/100 to ChangeBaseSpeed and starts a timer; DestroyEffect passes the reciprocal and
 * returns the object to the pool. It runs from Update once the time passes, or from OnDisable if
 * disabled earlier. isStopEffect starts true and only InitData clears it, so an instance that was
 * never initialised does nothing.
 */
using UnityEngine;

public class MoveSpeedUpAbility : BaseBonusEffect
{
    float timeEndEffect;
    bool isStopEffect=true;
    public override void InitData(CharacterMainController characterShoot, CharacterMainController characterTarget, BonusEffect bonusEffect, AbilityData abilityData)
    {
        base.InitData(characterShoot, characterTarget, bonusEffect, abilityData);
        transform.parent = characterShoot.RendersController.effectContainer;
        Debug.Log("Speed up");
        timeEndEffect = Time.time + bonusEffect.EffectDuration;
        characterShoot.MoveController.ChangeBaseSpeed(1+bonusEffect.PowerPercent/100);
        isStopEffect = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (isStopEffect)
            return;
        if (Time.time>timeEndEffect)
        {
            Debug.Log("Speed down");
            if (!isStopEffect)
            {
                transform.parent = null;
                DestroyEffect();
            }
        }
    }

    private void OnDisable()
    {
        if (isStopEffect)
        {
            return;
        }
        else
        {
            Debug.Log("Speed down");
            DestroyEffect();
        }
    }

    public override void DestroyEffect()
    {
        // Set before despawning so OnDisable returns early instead of restoring the speed twice.
        isStopEffect = true;
        // Reciprocal of the factor given in InitData, so a 1.25 boost is undone by 0.8.
        characterShoot.MoveController.ChangeBaseSpeed(1 / (1 + bonusEffectData.PowerPercent / 100));
        SimplePool.Despawn(gameObject);
    }
}
