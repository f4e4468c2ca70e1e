/*
 * Ammo that, per shot, takes one pooled bullet, attaches it to the weapon's current attack point
 * and sizes it by how far it would travel. It reuses StraightAmmor's setup but replaces its spawn
 * routine: no coroutine, no rows or lines, and the bullet stays parented to the weapon instead of
 * flying free.
 */
using UnityEngine;

public class FlameThrower : StraightAmmor
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public override void SpawnBullet(CharacterShootController characterShootController, Transform attackment, Vector2 direction, float lifeTime, bool isFirstBullet = false, float timeDelay=0)
    {
        int layerCharacter = characterShootController.gameObject.layer;
        // Characters on layer 8 get bulletPlayerPrefab; every other layer gets bulletEnemyPrefab.
        if (layerCharacter == 8)
            bulletPrefab = bulletPlayerPrefab;
        else
            bulletPrefab = bulletEnemyPrefab;
        // The bullet's life is taken from weaponData.lifeTime rather than the lifeTime argument.
        Spawn(characterShootController,attackment,direction,isFirstBullet);
    }

    void Spawn(CharacterShootController characterShootController, Transform attackment, Vector2 direction, bool isFirstBullet = false)
    {
        characterShootController.CharacterWeapon.ShowGunBurst();
        BaseBullet bullet = SimplePool.Spawn(bulletPrefab);
        bullet.transform.parent = null;
        // Both lifetime slots are filled with speed × lifeTime here, where the other ammo classes
        // pass times.
        BulletData bulletData = new BulletData(this.weaponStat.BulletType, this.weaponStat.ShootType != SHOOT_TYPE.HURL, this.weaponStat.ShootType== SHOOT_TYPE.WAVE, this.weaponData.speed, this.weaponData.speed * this.weaponData.lifeTime, this.weaponData.speed * this.weaponData.lifeTime, this.currentDamage, this.weaponStat.BulletSize, this.weaponStat.Radius, this.weaponStat.OvertimePercent, this.weaponStat.TickRate, this.weaponStat.TickCount, this.weaponStat.SpreadCount, this.weaponStat.SpreadLifeTime, this.weaponStat.MaxBounce, this.weaponStat.BounceLifeTimeBonus, this.weaponStat.SpreadAngle, this.weaponStat.AmmoDelay);
        // Scaled by travel distance: speed 10 and lifeTime 0.5 give 5 × BULLET_SCALE.
        bullet.transform.localScale = new Vector3(1f, 1f, 1f) * (bulletData.speed * weaponData.lifeTime * GameConst.BULLET_SCALE);
        // Kept under the current attack point at zero local position so it moves with the weapon.
        bullet.transform.parent = characterShootController.CharacterWeapon.AttackmentCurrent;
        bullet.transform.localPosition = Vector3.zero;
        bullet.Init(characterShootController.CharacterController, bulletData, weaponStat.shakeExploision);
        Vector3 scale = bullet.transform.localScale;
        // Absolute values keep the bullet's own scale positive on both axes after Init and
        // re-parenting.
        scale.x = Mathf.Abs(scale.x);
        scale.y = Mathf.Abs(scale.y);
        bullet.transform.localScale = scale;
        bullet.transform.localEulerAngles = Vector3.zero;
        // The prefab must carry a FlameThrowerBullet component, or this call fails.
        bullet.GetComponent<FlameThrowerBullet>().SetTimeOutEachBullet(weaponData.lifeTime);
    }

}
