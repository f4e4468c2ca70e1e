/*
 * Raises ability power by the passive's percent for this level, using entry level minus one, and
 * writes the changed data back through the ability controller.
 */
using UnityEngine;

public class AbilityDamageUp : BasePassive
{
    CharacterAbilityController abilityController;
    public override void InitPassiveLevel(int level)
    {
        passiveData = passiveStat.GetPassiveData(level - 1);
        abilityController = characterMainController.GetComponent<CharacterAbilityController>();
        AbilityData abilityData = abilityController.GetAbilityData();
        // For example, power 50 with percent 20 gives 50 * 120 / 100 = 60.
        abilityData.power = (int)(abilityData.power * (100 + passiveData.percent) / 100);
        abilityController.ChangeAbilityData(abilityData);
    }
}
