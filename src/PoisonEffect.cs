/*
 * Poisons one health controller. SetupData hits for power at once, then Update deals powerPerTick
 * every 1/tickRate seconds until tickCount ticks are spent, and then returns the object to the
 * pool. The object's own give-damage data, built from powerPerTick, is passed as the source of
 * each hit.
 */
using UnityEngine;

public class PoisonEffect : ObjectGiveDamage
{
    int tickRate;
    int tickCount;
    int powerPerTick;
    int power;
    CharacterMainController shootController;
    CharacterHealthController healthController;
    float timePerTick;
    float timeLastEffect;

    public void SetupData(CharacterMainController shootController, CharacterHealthController healthController, int tickRate, int tickCount, int powerPerTick, int power)
    {
        this.shootController = shootController;
        this.healthController = healthController;
        this.tickCount = tickCount;
        this.tickRate = tickRate;
        this.powerPerTick = powerPerTick;
        this.power = power;
        // tickRate is in ticks per second, so a tickRate of 4 gives a tick every 0.25 seconds. It
        // must not be zero.
        timePerTick = 1f / tickRate;
        timeLastEffect = Time.time + timePerTick;
        // The damage data has to exist before the first TakeDamage call uses this object as the
        // source.
        InitObjectGiveDamage();
        healthController.TakeDamage(power, this);
    }

    public override void InitObjectGiveDamage()
    {
        // Every hit reports powerPerTick as its amount, including the opening hit of power.
        InitData(GIVE_DAMAGE_TYPE.SKILL, true, 0, powerPerTick, shootController);
    }

    void Update()
    {
        if (tickCount > 0)
        {
            if (Time.time >= timeLastEffect)
            {
                // Moving the schedule forward by the interval, instead of restarting from
                // Time.time, keeps the ticks on a fixed grid. At most one tick fires per frame.
                timeLastEffect += timePerTick;
                healthController.TakeDamage(powerPerTick,this);
                tickCount--;
            }
        }
        else
        {
            // The object is detached before despawning so the pooled object does not stay under
            // the character.
            transform.parent = null;
            SimplePool.Despawn(gameObject);
        }
    }
}
