/*
 * Passive that raises base health by a factor of 1 + percent / 100.
 */
using UnityEngine;

public class HealthUp : BasePassive
{
    private CharacterHealthController healthController;

    public override void InitPassiveLevel(int level)
    {
        passiveData = passiveStat.GetPassiveData(level - 1);
        healthController = characterMainController.GetComponent<CharacterHealthController>();
        // For example, percent 15 gives a factor of 1.15.
        healthController.ChangeBaseHealth(1 + (passiveData.percent / 100));
    }
}
