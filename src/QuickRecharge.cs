/*
 * Passive that passes the level's percent to the ability button's ChangeDamageDealtPercent, but
 * only for a player character. For other characters it only stores the level data.
 */
using UnityEngine;

public class QuickRecharge : BasePassive
{
    private CharacterAbilityController abilityController;

    public override void InitPassiveLevel(int level)
    {
        abilityController = characterMainController.AbilityController;
        passiveData = passiveStat.GetPassiveData(level - 1);
        if (abilityController.isPlayer)
        {
            Singleton<GUIManager>.Instance.buttonAbility.ChangeDamageDealtPercent(passiveData.percent);
        }
    }
}
