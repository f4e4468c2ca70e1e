using UnityEngine;

public class MobDataApply : MonoBehaviour
{
    public WeaponStat baseWeapon;
    private CharacterWeaponController weaponController;
    // Start is called before the first frame update
    void Start()
    {
        weaponController = GetComponent<CharacterWeaponController>();
        // Applies the base weapon at level 1 on start.
        weaponController.ApplyWeapon(baseWeapon, 1);
    }
}
