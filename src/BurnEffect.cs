/*
 * Deals damage over time. SetData arms a tick interval of 1/tickRate seconds and a tick budget.
 * Update applies one SKILL hit from the shooter per interval and returns the object to the pool
 * once the budget is spent.
 */
using UnityEngine;
public class BurnEffect : ObjectGiveDamage 
{
	CharacterMainController characterShoot;
	CharacterHealthController characterHealth;
	int tickRate;
	int tickCount  = 100;
	float timeOutEachDamage;
	float timeLastDamage;
	void Start ()
	{
	}
	
	void Update ()
	{
		if (tickCount > 0)
		{
			if (Time.time > timeLastDamage)
			{
				// Stepping by a fixed interval keeps ticks on schedule, and at most one tick fires
				// per frame; for example, tickRate 4 gives a hit every 0.25 s.
				timeLastDamage += timeOutEachDamage;
				tickCount --;
				characterHealth.TakeDamage(damage, this);
			}
		}
		else
		{
			SimplePool.Despawn(gameObject);
		}
	}

	public void SetData(CharacterMainController characterShoot, CharacterHealthController characterHealth, int damage, int tickRate, int tickCount)
	{
		this.characterShoot = characterShoot;
		this.characterHealth = characterHealth;
		this.damage = damage;
		this.tickRate = tickRate;
		this.tickCount = tickCount;

		timeOutEachDamage = 1.0f/tickRate;
		timeLastDamage = Time.time;
		InitObjectGiveDamage();
	}
	public override void InitObjectGiveDamage()
	{
		InitData (GIVE_DAMAGE_TYPE.SKILL, true, 0, damage, characterShoot);
	}
}
