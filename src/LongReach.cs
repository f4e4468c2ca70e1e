/*
 * Passive that lengthens projectile lifeTime by the level's percent and writes the weapon data
 * back.
 */
using UnityEngine;

public class LongReach : BasePassive
{
    private CharacterWeaponController characterWeaponController;

    public override void InitPassiveLevel(int level)
    {
        passiveData = passiveStat.GetPassiveData(level - 1);
        characterWeaponController = characterMainController.GetComponent<CharacterWeaponController>();
        WeaponData weaponData = characterWeaponController.GetWeaponData();
        // For example, lifeTime 2 with 25 percent becomes 2 * 125 / 100 = 2.5.
        weaponData.lifeTime = (weaponData.lifeTime * (100 + passiveData.percent)) / 100;
        characterWeaponController.ChangeWeaponData(weaponData);
    }
}
