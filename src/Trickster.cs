/*
 * Passive that gives the current ammo a multiplier of (percent + 100) / 100 through SetTrickster.
 * For example, 20 percent gives 1.2.
 */
using UnityEngine;

public class Trickster : BasePassive
{
    private CharacterWeaponController weaponController;

    public override void InitPassiveLevel(int level)
    {
        passiveData = passiveStat.GetPassiveData(level - 1);
        weaponController = characterMainController.GetComponent<CharacterWeaponController>();
        weaponController.GetCurrentAmmor().SetTrickster(((passiveData.percent + 100) / 100));
    }
}
