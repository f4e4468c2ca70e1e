/*
 * Applies a passive level by reading entry level minus one and passing its value to the health
 * controller's SetArmor.
 */
using UnityEngine;

public class ArmorUp : BasePassive
{
    public override void InitPassiveLevel(int level)
    {
        passiveData = passiveStat.GetPassiveData(level - 1);
        CharacterHealthController healthController = characterMainController.GetComponent<CharacterHealthController>();
        healthController.SetArmor(passiveData.value);
    }
}
