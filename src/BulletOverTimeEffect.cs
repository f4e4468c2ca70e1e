/*
 * Damage-over-time effect attached to a target. Setup stores the tick data, starts the clock and
 * registers the object as an EFFECT_OVERTIME damage source. Update then deals damage every
 * 1/tickRate seconds until tickCount runs out and the object returns to the pool.
 */
using UnityEngine;

public class OvertimeEffectData
{
    public int damage;
    public float tickRate;
    public int tickCount;
    public OvertimeEffectData(int damage, float tickRate, int tickCount)
    {
        this.damage = damage;
        this.tickCount = tickCount;
        this.tickRate = tickRate;
    }
}
public class BulletOverTimeEffect : ObjectGiveDamage
{
    int tickCount;
    float tickRate;
    CharacterMainController characterShoot;
    CharacterHealthController characterHealth;
    float lastTimeTickrate;
    bool isInit;
    OvertimeEffectData data;

    public void Setup(OvertimeEffectData data, CharacterMainController characterShoot, CharacterHealthController characterHealth)
    {
        isInit = true;
        this.data = data;
        tickRate = data.tickRate;
        lastTimeTickrate = Time.time;
        tickCount = data.tickCount;
        damage = data.damage;
        this.characterShoot = characterShoot;
        this.characterHealth = characterHealth;

        InitObjectGiveDamage();
    }

    public override void InitObjectGiveDamage()
    {
        InitData(GIVE_DAMAGE_TYPE.EFFECT_OVERTIME, true, 0, damage, characterShoot);
    }

    private void Update()
    {
        if (isInit)
        {
            if (Time.time - lastTimeTickrate >= 1 / tickRate)
            {
                tickCount--;
                characterHealth.TakeDamage(damage, this);
                // The tick time advances by one interval rather than jumping to now, keeping a
                // fixed schedule. For example, tickRate 2 with tickCount 4 hits every 0.5 s and
                // ends after 2 s.
                lastTimeTickrate += 1 / tickRate;

                if (tickCount <= 0)
                {
                    SimplePool.Despawn(gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Refills the remaining ticks without moving the clock, so a repeat hit extends the effect
    /// instead of stacking a second one.
    /// </summary>
    public void Reset()
    {
        tickCount = data.tickCount;
    }
}
