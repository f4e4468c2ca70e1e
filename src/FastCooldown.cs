/*
 * Passive that shortens every skill cooldown by the level's percent, both in the skill button GUI
 * and in the character's skill data.
 */
using UnityEngine;

public class FastCooldown : BasePassive
{
    public override void InitPassiveLevel(int level)
    {
        // Levels are 1-based, while passive data is indexed from 0.
        passiveData = passiveStat.GetPassiveData(level - 1);
        Singleton<GUIManager>.Instance.buttonSkillManager.ChangeCoolDownDefault(passiveData.percent);
        SkillData[] skillDatas = characterMainController.SkillController.GetSkillData();
        for (int i = 0; i < skillDatas.Length; i++)
        {
            // For example, cooldown 10 with 20 percent becomes 10 * 80 / 100 = 8.
            skillDatas[i].coolDown = (skillDatas[i].coolDown * (100 - passiveData.percent)) / 100;
        }
        characterMainController.SkillController.ChangeSkillData(skillDatas);
    }
}
