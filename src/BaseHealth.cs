/*
 * Holds a character's health, armor and protection flags, and filters each hit before handing it
 * to onTakeDamage subscribers. TakeDamage never lowers currentHealth itself. AddHealth raises
 * health up to initHealth.
 */
using UnityEngine;

public class BaseHealth : CharacterComponent
{ 

	public delegate void OnTakeDamage(float damage, ObjectGiveDamage objectDamage);

	public delegate void OnGetHealth(float health);

	public delegate void OnDie();

	public int initHealth;

	public float currentHealth;

	private bool _canTakeDamage = false;
	public bool CanTakeDamage{ 
		get { 
			return _canTakeDamage;
		}
		set { 
			_canTakeDamage = value;
		}
	}

	public bool canTakeDamageFromClient = true;

	public OnTakeDamage onTakeDamage;

	public OnGetHealth onGetHealth;

	public OnDie onDie;

	public bool isShieldProtecting = false;

	public bool isReflectionProtecting = false;

	public float bonusDamageEffect = 0f;

	public float armor = 0;

	/// <summary>
	/// Any one guard drops the hit silently: damage disabled, the client flag off, a shield up,
	/// already dead, a source that cannot deal damage, or a bullet while reflection is on. Example:
	/// 100 damage with bonusDamageEffect 0.5 becomes 50, and a bullet against 10 armor then becomes
	/// 40.
	/// </summary>
	public virtual void TakeDamage (float damage, ObjectGiveDamage objectDamage)
	{
		
		if (!CanTakeDamage)
			return;
        if (!canTakeDamageFromClient)
        {
            return;
        }
		if (isShieldProtecting)
			return;
		if (currentHealth <= 0)
			return;
        
        if (!objectDamage.canGiveDamage)
            return;
		if (isReflectionProtecting && (objectDamage.typeGiveDamage == GIVE_DAMAGE_TYPE.BULLET))
			return;
		damage *= (1 - bonusDamageEffect);
		if (objectDamage.typeGiveDamage == GIVE_DAMAGE_TYPE.BULLET)
			damage -= armor;
		if (damage <= 0)
			return;
		if (onTakeDamage != null) {
			onTakeDamage(damage, objectDamage);
			// Flushes Photon's queued outgoing commands at once.
			PhotonNetwork.networkingPeer.SendOutgoingCommands();
		}
	}

	public void AddHealth (float health)
	{
		// Health is clamped at initHealth, but onGetHealth still gets the requested amount: at 90
		// of 100, adding 20 leaves 100 and reports 20.
		currentHealth += health;
		if (currentHealth > initHealth) {
			this.currentHealth = this.initHealth;
		}
        if (onGetHealth != null)
        {
            onGetHealth(health);
        }
	}

	public void SetArmor (float armor)
	{
		this.armor = armor;
	}

	public void ChangeArmor (float bonusArmor)
	{
		this.armor += bonusArmor;
	}
}
