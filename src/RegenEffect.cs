/*
 * Heals one health controller over time. InitData adds power at once, then Update adds
 * powerPerTick every 1/tickRate seconds for tickCount ticks, then despawns. Each heal on the main
 * player spawns a green floating number from the pool.
 */
using UnityEngine;

public class RegenEffect : MonoBehaviour
{
    int tickRate;
    int tickCount;
    float powerPerTick;
    int power;
    CharacterMainController shootController;
    CharacterHealthController healthController;
    float timeLastEffect;
    float timePerTick;

    public void InitData(CharacterMainController shootController, CharacterHealthController healthController, SkillData skillData)
    {
        this.shootController = shootController;
        this.healthController = healthController;
        this.tickRate = skillData.tickRate;
        this.tickCount = skillData.tickCount;
        // Kept as a float so fractional per-tick heals reach AddHealth. The floating text shows it
        // cut to an int.
        this.powerPerTick = skillData.powerPerTick;
        this.power = skillData.power;
        healthController.AddHealth(power);
        // Floating numbers are only spawned for the main player's character.
        if(healthController.CharacterController.isMainPlayer)
        {
            TextDamage textHeal = SimplePool.Spawn<TextDamage>(Singleton<IngamePoolObject>.Instance.textDamage);
            // The text is placed 0.3 above the health text, with a random horizontal shift between
            // -0.3 and 0.2 so repeated numbers do not overlap exactly.
            textHeal.transform.position = healthController.textHealth.transform.position + new Vector3(Random.Range(-0.3f, 0.2f), 0.3f, 0);
            textHeal.SetColor(Color.green);
            textHeal.SetDamage((int)powerPerTick);
        }
        
        // For example, a tickRate of 2 gives a 0.5-second interval, with the first tick one
        // interval after setup.
        timePerTick = 1f / tickRate;
        timeLastEffect = Time.time + timePerTick;
    }

    void Update()
    {
        if (tickCount > 0)
        {
            if (Time.time > timeLastEffect)
            {
                tickCount--;
                // The schedule advances by a fixed step, so the timing does not drift with frame
                // length. At most one tick fires per frame.
                timeLastEffect += timePerTick;
                healthController.AddHealth(powerPerTick);
                if (healthController.CharacterController.isMainPlayer)
                {
                    TextDamage textHeal = SimplePool.Spawn<TextDamage>(Singleton<IngamePoolObject>.Instance.textDamage);
                    textHeal.transform.position = healthController.textHealth.transform.position + new Vector3(Random.Range(-0.3f, 0.2f), 0.3f, 0);
                    textHeal.SetColor(Color.green);
                    textHeal.SetDamage((int)powerPerTick);
                }
            }
        }
        else
        {
            // Detached before being returned to the pool.
            transform.parent = null;
            SimplePool.Despawn(gameObject);
        }
    }
}
