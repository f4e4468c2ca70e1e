/*
 * Holds one skill's fixed settings as a ScriptableObject; GetAbilityData picks values from the
 * per-grade Power and AbilityPoint tables and packs them with the rest into an AbilityData.
 */
using System;
using UnityEngine;

[Serializable]
public class Ability : ScriptableObject
{
	public int ID;
	public string SkillName;
	public SKILL_CAST_TYPE CastBehaviour;
	public IntArray[] Power;
	public float AoE;
	public float Speed;
	public float CastRange;
	public float EffectiveRange;
	public float Angle;
	public float LastingDuration;
	public float ProjectileCount;
	public float ProjectileSize;
	public int DmgInstanceMax;
	public IntArray[] AbilityPoint;
	public int PointGainPerDmgDealt;
	public int PointGainPerSecond;
	public int[] BonusEffect;
	public int Summon;
	public Sprite Icon;
	public BaseAbility abilityPrefab;

	public AbilityData GetAbilityData (int level, int grade)
	{
		try {
			level--;
			if (level < 0)
				level = 0;
            // Level is offset by 1 and grade by 3, both floored at 0, so level 4 at grade 5 reads
            // Power[2].GetValue(3).
            grade -= 3;
            if (grade < 0)
                grade = 0;
			AbilityData ad = new AbilityData (CastBehaviour, Power [grade].GetValue (level), AoE, Speed, CastRange, EffectiveRange, Angle, LastingDuration, ProjectileCount, ProjectileSize, DmgInstanceMax, AbilityPoint [grade].GetValue (level), PointGainPerDmgDealt, PointGainPerSecond, BonusEffect, Summon, Icon);
			return ad;
		} catch (Exception e) {
			// Any exception, such as a grade past the table length, is logged and turns into a
			// null result.
			UnityEngine.Debug.LogError (e.ToString ());
			return null;
		}
	}
}
