/*
 * Passive that scales weapon fireRate by (100 - percent) / 100 and writes the weapon data back.
 */
using UnityEngine;

public class FireRateUp : BasePassive
{
    public override void InitPassiveLevel(int level)
    {
        passiveData = passiveStat.GetPassiveData(level - 1);
        CharacterWeaponController characterWeapon = characterMainController.GetComponent<CharacterWeaponController>();
        WeaponData weaponData = characterWeapon.GetWeaponData();
        // For example, fireRate 0.5 with 20 percent becomes 0.4.
        weaponData.fireRate = (weaponData.fireRate * (100 - passiveData.percent)) / 100;
        characterWeapon.ChangeWeaponData(weaponData);
    }
}
