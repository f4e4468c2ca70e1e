/*
 * Freezes and stuns a character for a duration and adds 0.5 to its bonusDamageEffect, which
 * BaseHealth.TakeDamage uses to halve incoming damage. Update undoes both and despawns once the
 * end time passes.
 */
using UnityEngine;

public class FreezeEffect : MonoBehaviour
{
	CharacterMoveController characterMove;
	CharacterMainController characterShoot;
	BaseHealth baseHealth;
	float timeEndEffect;

	void Update()
	{
		if (Time.time > timeEndEffect)
		{
			characterMove.isFreeze = false;
			baseHealth.bonusDamageEffect-=0.5f;
			SimplePool.Despawn(gameObject);
		}
		else
		{
			characterMove.isFreeze = true;
		}
	}
	

	public void SetData(CharacterMainController shootController, CharacterMoveController characterMove, float duration)
	{
		this.characterShoot = shootController;
        this.characterMove = characterMove;
        this.baseHealth = characterMove.GetComponent<BaseHealth>();
		timeEndEffect = Time.time + duration;
		characterMove.GetComponent<CharacterMainController>().Stun(duration);
      
        characterMove.isFreeze = true;
        baseHealth.bonusDamageEffect += 0.5f;
    }
	void OnDisable()
	{
		if (characterMove != null)
		{
			characterMove.isFreeze = false;
		}
		timeEndEffect = Time.time-1;
	}
	/// <summary>
	/// Extends the freeze and restarts the stun without adding the damage modifier again, so one
	/// effect removes exactly what it added.
	/// </summary>
	public void ResetDuration(float duration)
	{
		timeEndEffect = Time.time + duration;
		characterMove.GetComponent<CharacterMainController> ().StopStun ();
		characterMove.GetComponent<CharacterMainController>().Stun(duration);
	}
}
