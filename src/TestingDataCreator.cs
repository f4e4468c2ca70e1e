/*
 * Writes a fixed player state from inspector-filled fields into saved data. ApplyData sets gold,
 * gems and level, then per-entry hero, skill, weapon and passive values through DataManager, and
 * finally builds chest records and saves them through GameContext; ClearData wipes the data with
 * DataManager.CleanUp. Every array must be assigned, even if empty, since the loops read its
 * Length.
 */
using System;
using UnityEngine;


public class TestingDataCreator : MonoBehaviour
{
    public int gold;
    public int gem;
    public int userLevel;
    public HeroTestData[] heroTestData;
    public SkillTestData[] skillTestData;
    public WeaponTestData[] weaponTestData;
    public PassiveTestData[] passiveTestData;
    public ChestTestData[] chestTestData;
    
    public void ClearData()
    {
        DataManager.CleanUp();
    }
    public void ApplyData()
    {
        DataManager.SetGold(gold);
        DataManager.SetGem(gem);

        DataManager.SetUserLevel(userLevel);
        for (int i = 0; i < heroTestData.Length; i++)
        {
            // Marks the hero as owned before setting its grade, level and experience.
            DataManager.SetHeroOwned(heroTestData[i].hero.ID);
            DataManager.SetHeroGrade(heroTestData[i].hero.ID,heroTestData[i].grade);
            DataManager.SetHeroLevel(heroTestData[i].hero.ID, heroTestData[i].level);
            DataManager.SetHeroEXP(heroTestData[i].hero.ID, heroTestData[i].exp);
        }

        for (int i = 0; i < skillTestData.Length; i++)
        {
            DataManager.SetSkillLevel(skillTestData[i].skill.ID,skillTestData[i].level);
            DataManager.SetSkillCard(skillTestData[i].skill.ID,skillTestData[i].numberCard);
         }

        for (int i = 0; i < weaponTestData.Length; i++)
        {
            DataManager.SetWeaponLevel(weaponTestData[i].weapon.ID, weaponTestData[i].level);
            DataManager.SetWeaponCard(weaponTestData[i].weapon.ID, weaponTestData[i].numberCard);
        }
        for (int i = 0; i < passiveTestData.Length; i++)
        {
            DataManager.SetPassiveLevel(passiveTestData[i].passive.ID, passiveTestData[i].level);
            DataManager.SetPassiveCard(passiveTestData[i].passive.ID, passiveTestData[i].numberCard);
        }
        // Each chest's index is its position in chestTestData, so slot order follows the inspector
        // array.
        PlayerChestInfo[] chestData = new PlayerChestInfo[chestTestData.Length];
        for (int i = 0; i < chestTestData.Length; i++)
        {
            chestData[i] = new PlayerChestInfo();
            chestData[i].index = i;
            chestData[i].id = chestTestData[i].chest.ID;
            chestData[i].isUnlocking = chestTestData[i].isUnlocking;
            DateTime t = DateUtils.TimeNow;
            // timeUnlock must match dd/MM/yyyy/HH:mm:ss exactly; on failure the out value is lost,
            // so the current local time is used. A parsed value has DateTimeKind.Unspecified.
            if (!System.DateTime.TryParseExact(chestTestData[i].timeUnlock, "dd/MM/yyyy/HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture,System.Globalization.DateTimeStyles.None, out t))
                t = DateUtils.TimeNow;
            chestData[i].timeStartUnlock = t;
        }
        GameContext.SaveChestInfo(chestData);
        Debug.Log("--- DATA CREATING SUCCESSFUL ---");
    }
}
/// <summary>
/// Serializable so Unity shows these entries in the inspector arrays above.
/// </summary>
[Serializable]
public class HeroTestData
{
    public Hero hero;
    public int grade;
    public int level;
    public int exp;
}

[Serializable]
public class SkillTestData
{
    public SkillStat skill;
    public int level;
    public int numberCard;

}
[Serializable]
public class WeaponTestData
{
    public WeaponStat weapon;
    public int level;
    public int numberCard;

}

[Serializable]
public class PassiveTestData
{
    public Passive passive;
    public int level;
    public int numberCard;

}

[Serializable]
public class ChestTestData
{
    public ChestProportion chest;
    public bool isUnlocking;
    [SerializeField]
    public string timeUnlock = "21/03/2018/13:00:00";
}
