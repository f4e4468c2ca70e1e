/*
 * Passive that shortens weapon reloadTime by the level's percent and writes the weapon data back.
 */
using UnityEngine;

public class ReloadSpeedUp : BasePassive
{
    private CharacterWeaponController weaponController;

    public override void InitPassiveLevel(int level)
    {
        passiveData = passiveStat.GetPassiveData(level - 1);
        weaponController = characterMainController.GetComponent<CharacterWeaponController>();
        WeaponData weaponData = weaponController.GetWeaponData();
        // For example, reloadTime 2 with 30 percent becomes 1.4.
        weaponData.reloadTime = (weaponData.reloadTime * (100 - passiveData.percent)) / 100;
        weaponController.ChangeWeaponData(weaponData);
    }
}
