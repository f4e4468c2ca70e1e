/*
 * Stores one bonus effect's trigger, effect, duration, power and tick settings alongside its
 * prefab.
 */
using System;
using UnityEngine;

[Serializable]
public class BonusEffect : ScriptableObject
{
	public int ID;
	public string Trigger;
	public string Effect;
	public float EffectDuration;
	public float PowerPercent;
	public float PowerPerTick;
	public int TickRate;
	public int TickCount;
	public BaseBonusEffect bonusEffectPrefab;
}
