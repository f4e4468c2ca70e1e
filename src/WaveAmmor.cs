/*
 * Ammo that fires one bullet per shot at the attack point and keeps the prefab's own scale instead
 * of sizing it from BulletSize. It uses bulletPrefab as it stands, without choosing between the
 * player and enemy prefabs by layer, and both lifetimes come from weaponData rather than the
 * timeLife argument.
 */
using UnityEngine;

public class WaveAmmor : BaseAmmor
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public override void SetupData(WeaponStat stat, WeaponData weaponData)
    {
        base.SetupData(stat, weaponData);
    }

    public override void SpawnBullet(CharacterShootController characterShootController, Transform attackment, Vector2 direction, float timeLife, bool isFirstBullet = false, float timeDelay=0)
    {
        base.SpawnBullet(characterShootController, attackment, direction);
        // bulletPrefab must already be set, because this class never assigns it from the layer.
        BaseBullet bullet = SimplePool.Spawn(bulletPrefab);
        bullet.transform.position = attackment.position;
        bullet.transform.localScale = bulletPrefab.transform.localScale;
        // The third flag is true only for wave shoot types, and currentDamage carries any damage
        // bonus.
        BulletData bulletData = new BulletData(weaponStat.BulletType, weaponStat.ShootType != SHOOT_TYPE.HURL, weaponStat.ShootType == SHOOT_TYPE.WAVE, this.weaponData.speed, this.weaponData.lifeTime, this.weaponData.lifeTime, this.currentDamage, this.weaponStat.BulletSize, this.weaponStat.Radius, this.weaponStat.OvertimePercent, this.weaponStat.TickRate, this.weaponStat.TickCount, this.weaponStat.SpreadCount, this.weaponStat.SpreadLifeTime, this.weaponStat.MaxBounce, this.weaponStat.BounceLifeTimeBonus, this.weaponStat.SpreadAngle, this.weaponStat.AmmoDelay);
        bullet.Init(characterShootController.CharacterController, bulletData, weaponStat.shakeExploision);
    }
}
