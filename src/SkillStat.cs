/*
 * Holds a skill's spreadsheet row, with per-level arrays for power, cooldown and durations.
 * GetSkillData builds a SkillData from a zero-based level index, and GetCurrentLevelData converts
 * the level stored in DataManager to that index.
 */
using UnityEngine;

[System.Serializable]
public class SkillStat : ScriptableObject
{
    public int ID;
    public string CodeName;
    public string Description;
    public Sprite icon;
    public SKILL_TYPE Type;
    public SKILL_CAST_TYPE CastBeviour;
    public HERO_CLASS HeroClass;
    public RARITY Rarity;
    public string Effect;
    public int[] Power;
    public int[] PowerPercent;  
    public int[] PowerPerTick;
    public int TickRate;
    public int TickCount;
    public float AOE;
    public float Speed;
    public float[] Cooldown;
    public float CastRange;
    public float EffectiveRange;
    public int Angle;
    public float[] EffectDuration;
    public float[] LastingDuration;


    public BaseSkill skillPrefab;
    public BaseSkill skillPrefabPlayer;
    public BaseSkill skillPrefabEnemy;

    [Header("Shop Data")]
    public Sprite imageOnCard;

    public override string ToString()
    {
        return CodeName+"_"+Cooldown.ToString();
    }
    public SkillData GetSkillData(int level)
    {
        Debug.Log(CodeName + ":" + level);
        // Power, PowerPercent, PowerPerTick, EffectDuration, LastingDuration and Cooldown are
        // indexed by level; every other value is shared across levels.
        SkillData data = new SkillData(ID, Type, Power[level], PowerPercent[level], PowerPerTick[level], TickRate, TickCount, AOE, Speed, CastRange, Angle,
                EffectiveRange, EffectDuration[level], LastingDuration[level], Cooldown[level]);
        return data;
    }
    public SkillData GetCurrentLevelData()
    {
        // Stored levels count from 1, so level 1 maps to index 0; a stored level of 0 or less is
        // clamped to index 0, the first-level data.
        int level = DataManager.GetSkillLevel(ID) - 1;
        if (level < 0)
        {
            level = 0;
        }
        return GetSkillData(level);
    }
}
