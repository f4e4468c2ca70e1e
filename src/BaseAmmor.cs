/*
 * Base component for a weapon's ammo. SetupData stores the weapon's stat and data objects and
 * seeds currentDamage from the base damage, and subclasses override SpawnBullet to create the
 * bullets. Damage bonuses are kept as one running multiplier on the base damage, and a separate
 * multiplier is held for the first bullet of a first shot.
 */
using UnityEngine;

public class BaseAmmor : MonoBehaviour
{
    protected WeaponStat weaponStat;
    protected WeaponData weaponData;
    public int currentDamage;
    public BaseBullet bulletPlayerPrefab;
    public BaseBullet bulletEnemyPrefab;
    public BaseBullet bulletPrefab;
    protected float bonusDamage=1;
    protected float damageBonusFirstBullet = 1;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    /// <summary>
    /// Must run before either damage bonus method, because both read weaponData.
    /// </summary>
    public virtual void SetupData(WeaponStat stat, WeaponData weaponData)
    {
        this.weaponStat = stat;
        this.weaponData = weaponData;
        this.currentDamage = this.weaponData.damage;
    }

    public virtual void SpawnBullet(CharacterShootController characterShootController, Transform attackment, Vector2 direction, float lifeTime= -1f, bool isFirstBullet = false, float timedelay=0)
    {
        
    }

    /// <summary>
    /// Subclasses apply this only when it is above 1, and only to the first bullet of a first shot.
    /// </summary>
    public void SetTrickster(float bonusDamage)
    {
        damageBonusFirstBullet = bonusDamage;
    }

    public void IncreaseDamageBonus(float percent)
    {
        Debug.Log("Increase Damage Bonus");
        bonusDamage *= percent;
        // Recomputed from the base damage, so bonuses compound only through bonusDamage: damage 10
        // after two calls with 1.2 gives 1.44 and currentDamage 14 after truncation.
        currentDamage = (int)((float)weaponData.damage * bonusDamage);
    }

    public void DecreaseDamageBonus(float percent)
    {
        Debug.Log("Decrease Damage Bonus");
        // Dividing by the same percent undoes a matching IncreaseDamageBonus call.
        bonusDamage /= percent;
        currentDamage = (int)((float)weaponData.damage * bonusDamage);
    }
}
