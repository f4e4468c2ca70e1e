/*
 * Adds each damage amount to a running total and logs the new total.
 */
using UnityEngine;
public class CharacterUltimateController : MonoBehaviour
{
	private float currentDamage;
	public void AddDamage(float damage)
	{
		currentDamage += damage;
		Debug.Log("Current Damage Charge: " + currentDamage);
	}
}
