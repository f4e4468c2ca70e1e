/*
 * Passive that raises every skill's power and powerPerTick by the level's percent and writes the
 * skill data back.
 */
using UnityEngine;

public class SkillDamageUp : BasePassive
{
    private CharacterSkillController skillController;

    public override void InitPassiveLevel(int level)
    {
        passiveData = passiveStat.GetPassiveData(level - 1);
        skillController = characterMainController.SkillController;
        SkillData[] skillDatas = skillController.GetSkillData();
        for (int i = 0; i < skillDatas.Length; i++)
        {
            // The float multiplier (100 + percent) / 100 is applied and the result truncated. For
            // example, power 45 with 10 percent gives 49.5, which becomes 49.
            skillDatas[i].power = (int)(((100 + passiveData.percent) / 100) * skillDatas[i].power);
            skillDatas[i].powerPerTick = (int)(((100 + passiveData.percent) / 100) * skillDatas[i].powerPerTick);
        }
        skillController.ChangeSkillData(skillDatas);
    }
}
