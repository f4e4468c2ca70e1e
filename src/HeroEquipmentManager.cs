/*
 * Builds a random opponent loadout from fractional stat inputs. GetPlayerOnlineInfo rounds each
 * input down or up at random, picks hero ID 4 to 6 and skin 0 to 2. It then draws a class-matching
 * weapon, up to two skills and up to grade minus one passives from the chest cards at that user
 * level. Each level caps the allowed rarity through GetMaxRarity. Each drawn item's level is then
 * lowered by GetRarityBonusLevel, so the stored level is relative to its rarity.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroEquipmentManager
{
    public static PlayerOnlineInfor GetPlayerOnlineInfo(float userLevel, float grade, float level, float weapon, float skill, float passive)
    {
        PlayerOnlineInfor players = new PlayerOnlineInfor();
        players.GradeCharacter = Mathf.FloorToInt(grade);
        // A coin flip chooses floor or ceil, so level 4.3 becomes 4 or 5 with equal odds.
        int a = Random.Range(0, 2);

        if (a == 0)
        {
            players.LevelCharacter = Mathf.FloorToInt(level);
        }
        else
        {
            players.LevelCharacter = Mathf.CeilToInt(level);
        }

        // Integer Random.Range excludes the maximum, so the hero ID is 4, 5 or 6 and the skin is
        // 0, 1 or 2.
        players.SelectCharacter = Random.Range(4, 7);
        players.idSkin = Random.Range(0,3);
        Hero hero = GameDB.Instance.heroStatManager.GetHeroByID(players.SelectCharacter);
        
        int levelUser = 0;
        a = Random.Range(0, 2);
        if (a == 0)
        {
            levelUser = Mathf.FloorToInt(userLevel);
        }
        else
        {
            levelUser = Mathf.CeilToInt(userLevel);
        }

        a = Random.Range(0, 2);
        int level2 = 0;
        if (a == 0)
        {
            level2 = Mathf.FloorToInt(weapon);
        }
        else
        {
            level2 = Mathf.CeilToInt(weapon);
        }

        // The weapon level is forced to at least 1, whereas skills and passives are skipped at 0.
        if(level2 == 0)
        {
            level2 = 1;
        }

        RARITY rarity;
        RARITY rarity2 = RARITY.COMMON;
        // Cards at or below this rarity qualify. For example, weapon level 7 allows up to EPIC.
        rarity = GetMaxRarity(level2);
        List<ChestContent> chestContents = GameDB.Instance.chestContentManager.GetCardByUserLevelAndType(levelUser, CARD_TYPE.WEAPON);
        List<WeaponStat> weapons = new List<WeaponStat>();
        for(int i = 0; i < chestContents.Count; i++)
        {
            if(chestContents[i].Rarity <= rarity)
            {
                WeaponStat weaponStat = GameDB.Instance.weaponStatManager.GetWeaponByID(chestContents[i].TypeID);
                // Only weapons for the chosen hero's class are kept.
                if(weaponStat.HeroClass == hero.Class)
                {
                    weapons.Add(weaponStat);
                }
            }
        }
        WeaponStat selectedWeapon = weapons[Random.Range(0, weapons.Count)];
        players.idWeapon = selectedWeapon.ID;
        // For example, level 7 with an EPIC weapon stores 7 - 5 = 2.
        players.levelWeapon = level2 - GetRarityBonusLevel(selectedWeapon.Rarity);
        //Level SKILL
        
        int[] skills = new int[0];
        int[] skillLevels = new int[0];

        a = Random.Range(0, 2);
        level2 = 0;
        if (a == 0)
        {
            level2 = Mathf.FloorToInt(skill);
        }
        else
        {
            level2 = Mathf.CeilToInt(skill);
        }

        // Skills are drawn only when the rounded skill level is above 0. Otherwise the empty
        // arrays are stored.
        if(level2 > 0)
        {
            rarity = GetMaxRarity(level2);

            chestContents.Clear();
            chestContents = GameDB.Instance.chestContentManager.GetCardByUserLevelAndType(levelUser, CARD_TYPE.SKILL);
            List<SkillStat> skillStats = new List<SkillStat>();
            for (int i = 0; i < chestContents.Count; i++)
            {
                if (chestContents[i].Rarity <= rarity)
                {
                    SkillStat skillStat = GameDB.Instance.skillStatManager.GetSkillByID(chestContents[i].TypeID);
                    if(skillStat != null)
                    {
                        skillStats.Add(skillStat);
                    }
                }
            }
            // At most two skills are drawn, or fewer when fewer cards qualify.
            if(skillStats.Count >= 2)
            {
                skills = new int[2];
                skillLevels = new int[2];
            }
            else
            {
                skills = new int[skillStats.Count];
                skillLevels = new int[skillStats.Count];
            }
            

            for(int i = 0; i < skills.Length; i++)
            {
                skillLevels[i] = level2;

                // A random remaining skill is picked and then removed, so no skill repeats within
                // one loadout.
                a = Random.Range(0, skillStats.Count);
                if(skillStats[a] == null)
                {
                    continue;
                }
                rarity2 = skillStats[a].Rarity;
                skills[i] = skillStats[a].ID;
                // For example, level 4 with a RARE skill stores 4 - 2 = 2.
                skillLevels[i] -= GetRarityBonusLevel(rarity2);
                skillStats.RemoveAt(a);
            }
        }
        players.idSkills = skills;
        players.levelSkills = skillLevels;

        //PASSIVE;
        a = Random.Range(0, 2);
        level2 = 0;
        int[] passives = new int[0];
        int[] passiveLevel = new int[0];
        if (a == 0)
        {
            level2 = Mathf.FloorToInt(passive);
        }
        else
        {
            level2 = Mathf.CeilToInt(passive);
        }
        if(level2 > 0)
        {
            rarity = GetMaxRarity(level2);
            Debug.Log("Max RARITY");
            chestContents.Clear();
            chestContents = GameDB.Instance.chestContentManager.GetCardByUserLevelAndType(levelUser, CARD_TYPE.PASSIVE);
            List<Passive> passiveStats = new List<Passive>();
            for (int i = 0; i < chestContents.Count; i++)
            {
                if (chestContents[i].Rarity <= rarity)
                {
                    passiveStats.Add(GameDB.Instance.passiveStatManager.GetPassiveById(chestContents[i].TypeID));
                }
            }
            // The passive count is GradeCharacter - 1, capped by the number of qualifying cards.
            // For example, grade 3 with five cards draws two passives.
            if (passiveStats.Count >= players.GradeCharacter - 1)
            {
                passives = new int[players.GradeCharacter - 1];
                passiveLevel = new int[players.GradeCharacter - 1];
            }
            else
            {
                passives = new int[passiveStats.Count];
                passiveLevel = new int[passiveStats.Count];
            }

            for (int i = 0; i < passives.Length; i++)
            {
                passiveLevel[i] = level2;
                // Each picked passive is removed, so none repeats.
                a = Random.Range(0, passiveStats.Count);
                passives[i] = passiveStats[a].ID;
                rarity2 = passiveStats[a].Rarity;
                passiveLevel[i] -= GetRarityBonusLevel(rarity2);
                passiveStats.RemoveAt(a);   
            }
        }

        players.idPassives = passives;
        players.levelPassives = passiveLevel;

        // The character level drops by 7 per grade. For example, grade 2 at level 18 ends at 18 -
        // 14 = 4.
        players.LevelCharacter -= players.GradeCharacter*7;

        string s = "Output Hero: " + players.SelectCharacter + " - weapon: " + players.idWeapon + "-level weapon: " + players.levelWeapon;
        s += "-SKILLS: ";
        for (int i = 0; i < players.idSkills.Length; i++)
        {
            s += "[" + players.idSkills[i] + ":" + players.levelSkills[i] + "]";
        }
        
        return players;
    }

    /// <summary>
    /// Picks a random rarity unlocked by the level and lowers the level by that rarity's bonus.
    /// RARE unlocks from 3, EPIC from 6 and LEGENDARY from 9. For example, level 7 may become
    /// COMMON 7, RARE 5 or EPIC 2.
    /// </summary>
    public static void GetLevelAndRarity(ref int level, ref RARITY rarity)
    {
        List<RARITY> list = new List<RARITY>();
        list.Add(RARITY.COMMON);
        if (level >= 3)
        {
            list.Add(RARITY.RARE);
        }
        if (level >= 6)
        {
            list.Add(RARITY.EPIC);
        }
        if (level >= 9)
        {
            list.Add(RARITY.LEGENDARY);
        }
        rarity = list[Random.Range(0, list.Count)];
        level -= GetRarityBonusLevel(rarity);
    }

    /// <summary>
    /// Thresholds: below 3 gives COMMON, 3 to 5 RARE, 6 to 8 EPIC, and 9 or more LEGENDARY.
    /// </summary>
    public static RARITY GetMaxRarity(int level)
    {
        if(level < 3)
        {
            return RARITY.COMMON;
        }
        if(level < 6)
        {
            return RARITY.RARE;
        }
        if(level < 9)
        {
            return RARITY.EPIC;
        }
        return RARITY.LEGENDARY;
    }

    

    

    /// <summary>
    /// Returns a random weapon ID from cards of exactly this rarity at the user level, or 0 when
    /// none match. The at-most filter in GetPlayerOnlineInfo is not used here.
    /// </summary>
    public static int GetWeaponByCharacter(HERO_CLASS heroClass, RARITY rarity, int levelUser)
    {
        List<ChestContent> chestContents = GameDB.Instance.chestContentManager.GetCardByUserLevelAndType(levelUser, CARD_TYPE.WEAPON);
        List<WeaponStat> weapons = new List<WeaponStat>();
        for (int i = 0; i < chestContents.Count; i++)
        {
            if (chestContents[i].Rarity == rarity)
            {
                weapons.Add(GameDB.Instance.weaponStatManager.GetWeaponByID(chestContents[i].TypeID));
            }
        }
        if (weapons.Count > 0)
        {
            return weapons[Random.Range(0, weapons.Count)].ID;
        }
        else
        {
            return 0;
        }
        
    }

    /// <summary>
    /// Offset subtracted from a raw level: RARE 2, EPIC 5, LEGENDARY 8, and COMMON or any other
    /// value 0.
    /// </summary>
    public static int GetRarityBonusLevel(RARITY rarity)
    {
        int output = 0;

        switch (rarity)
        {
            case RARITY.RARE:
                output = 2;
                break;
            case RARITY.EPIC:
                output = 5;
                break;
            case RARITY.LEGENDARY:
                output = 8;
                break;

            default:
                break;
        }
        return output;
    }
}
