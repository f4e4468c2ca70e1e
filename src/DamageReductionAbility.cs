/*
 * Timed effect that adds an amount to the shooter's health bonusDamageEffect for the effect's
 * duration and takes it away afterwards. InitData applies the change and starts the timer, Update
 * ends it once the time passes, and OnDisable ends it if the object is disabled earlier.
 * isStopEffect starts true and is cleared only by InitData, so the amount is subtracted once per
 * application.
 */
using UnityEngine;

public class DamageReductionAbility : BaseBonusEffect
{
    float timeEndEffect;
    BaseHealth baseHealth;

    bool isStopEffect=true;

    public override void InitData(CharacterMainController characterShoot, CharacterMainController characterTarget, BonusEffect bonusEffect, AbilityData abilityData)
    {
        base.InitData(characterShoot, characterTarget, bonusEffect, abilityData);
        // Attached to the shooter's effect container so the effect travels with the shooter.
        transform.parent = characterShoot.RendersController.effectContainer;
        Debug.Log("reduce dmg");
        timeEndEffect = Time.time + bonusEffectData.EffectDuration;
        baseHealth = characterShoot.GetComponent<CharacterHealthController>();
        // DestroyEffect subtracts exactly this amount, so the two expressions must stay matched.
        baseHealth.bonusDamageEffect += (bonusEffectData.PowerPercent/100);
        isStopEffect = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (isStopEffect)
            return;
        if (Time.time>timeEndEffect&&baseHealth!=null)
        {
            Debug.Log("stop reduce dmg");
            if (!isStopEffect)
            {
                // Detached from the character before it goes back to the pool.
                transform.parent = null;
                this.DestroyEffect();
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
            if (baseHealth != null)
            {
                Debug.Log("stop reduce dmg");
                this.DestroyEffect();
            }
        }
    }

    public override void DestroyEffect()
    {
        // Set before despawning so a later OnDisable returns early instead of subtracting again.
        isStopEffect = true;
        baseHealth.bonusDamageEffect -= (bonusEffectData.PowerPercent / 100);
        SimplePool.Despawn(gameObject);
    }
}
