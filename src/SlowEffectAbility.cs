/*
 * Timed slow on the target. InitData attaches the effect to the target, passes PowerPercent/100 to
 * its ChangeBaseSpeed and starts a timer; StopUltimate passes the reciprocal and returns the
 * object to the pool, called from Update once the time passes or from OnDisable if disabled
 * earlier.
 */
using UnityEngine;

public class SlowEffectAbility : BaseBonusEffect
{
    float timeEndEffect;
    bool isStopEffect=false;
    public override void InitData(CharacterMainController characterShoot, CharacterMainController characterTarget, BonusEffect bonusEffect, AbilityData abilityData)
    {
        base.InitData(characterShoot, characterTarget, bonusEffect, abilityData);
        transform.parent = characterTarget.RendersController.effectContainer;
        Debug.Log("Slow Effect");
        timeEndEffect = Time.time + bonusEffect.EffectDuration;
        // The factor is PowerPercent/100 itself, so PowerPercent must be non-zero for
        // StopUltimate's reciprocal.
        characterTarget.MoveController.ChangeBaseSpeed(bonusEffectData.PowerPercent/100);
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
                StopUltimate();
            }
        }
    }

    void StopUltimate()
    {
        // Set first so the OnDisable raised by despawning returns without restoring the speed
        // twice.
        isStopEffect = true;
        // Reciprocal undoes InitData: a factor of 0.5 is restored by 2.
        characterTarget.MoveController.ChangeBaseSpeed(1 / (bonusEffectData.PowerPercent / 100));
        SimplePool.Despawn(gameObject);
    }

    private void OnDisable()
    {
        
        if (isStopEffect)
        {
            return;
        }
        else
        {
            StopUltimate();
        }
    }
}
