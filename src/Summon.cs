/*
 * Summon stores per-grade rows of per-level stat tables. GetSummonData selects one grade row of
 * Hp, Armor and Power, reads the level entry from each, and copies them with the fixed stats into
 * a SummonData.
 */
using UnityEngine;

[System.Serializable]
public class Summon : ScriptableObject
{
	public int ID ;
	public string UnitName;
	public IntArray[] Hp;
	public IntArray[] Armor;
	public IntArray[] Power;
	public int AttackRate;
	public float AttackRange;
	public float MoveSpeed;
	public int BonusEffect;


	public SummonData GetSummonData(int level, int grade)
	{
		// grade indexes the outer arrays and level goes to IntArray.GetValue; grade 1, level 4
		// reads Hp[1].GetValue(4).
		SummonData data = new SummonData (ID, UnitName, Hp[grade].GetValue(level), Armor[grade].GetValue(level), Power[grade].GetValue(level), AttackRate, AttackRange, MoveSpeed, BonusEffect);
		return data;
	}
}
/// <summary>
/// Plain value holder for one summon's stats at a given level and grade.
/// </summary>
public class SummonData
{
	public int ID ;
	public string UnitName;
	public int Hp;
	public int Armor;
	public int Power;
	public int AttackRate;
	public float AttackRange;
	public float MoveSpeed;
	public int BonusEffect;

    public SummonData(int id, string unitName, int hp, int armor, int power, int attackRate, float attackRange, float moveSpeed, int bonusEffect)
    {
        ID = id;
        UnitName = unitName;
        Hp = hp;
        Armor = armor;
        Power = power;
        AttackRate = attackRate;
        AttackRange = attackRange;
        MoveSpeed = moveSpeed;
        BonusEffect = bonusEffect;
    }
}
