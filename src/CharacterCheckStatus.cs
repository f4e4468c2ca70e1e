/*
 * Tracks four busy flags for a character and answers whether it may act or heal. Other components
 * set the flags, and OnEnable clears them all. The check* fields only hold one call's intermediate
 * values.
 */
using UnityEngine;

public class CharacterCheckStatus : MonoBehaviour {
	private bool isShooting;
	private bool isTakingDamage;
	private bool isUsingSkill;
	private bool isUsingAbility;

	private bool checkisShooting;
	private bool checkisTakingDamage;
	private bool checkisUsingSkill;
	private bool checkisUsingAbility;

	public void OnEnable() {
		ResetState();
	}

	private void ResetState() {
		isShooting = false;
		isTakingDamage = false;
		isUsingAbility = false;
		isUsingSkill = false;
	}

	/// <summary>
	/// Each use flag set to false drops that state from the test. Taking damage is ignored by
	/// default, so CheckStateAvailable() still returns true when only isTakingDamage is set.
	/// </summary>
	public bool CheckStateAvailable(bool useShooting = true, bool useSkill = true, bool useAbility = true,
		bool useTakingDamage = false) {
		if (!useTakingDamage)
			checkisTakingDamage = false;
		else
			checkisTakingDamage = isTakingDamage;

		if (!useShooting)
			checkisShooting = false;
		else
			checkisShooting = isShooting;

		if (!useSkill)
			checkisUsingSkill = false;
		else
			checkisUsingSkill = isUsingSkill;

		if (!useAbility)
			checkisUsingAbility = false;
		else
			checkisUsingAbility = isUsingAbility;

		return !checkisShooting && !checkisUsingSkill && !checkisUsingAbility && !checkisTakingDamage;
	}

	/// <summary>
	/// Like CheckStateAvailable with all four flags counted and none excludable.
	/// </summary>
	public bool CheckStateHealingAvailable() {
		return !isShooting && !isTakingDamage && !isUsingSkill && !isUsingAbility;
	}

	public void SetShooting(bool isShooting) {
		this.isShooting = isShooting;
	}

	public void SetTakingDamage(bool isTakingDmg) {
		isTakingDamage = isTakingDmg;
	}

	public void SetUsingSkill(bool isUsingSkill) {
		this.isUsingSkill = isUsingSkill;
	}

	public void SetUsingAbility(bool isUsingAbility) {
		this.isUsingAbility = isUsingAbility;
	}
}
