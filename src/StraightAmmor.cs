/*
 * Fires each shot as a coroutine-driven volley of numberRow rows, each of BulletLine bullets,
 * either side by side or fanned across Angle. SetupData derives the row count, the delays spread
 * over fireRate and the spacing from the stats, and must run before SpawnBullet. SpawnBullet picks
 * the prefab by the shooter's layer and starts IESpawnBullet, which flashes the gun, builds and
 * initialises each bullet, boosts the first one of a first shot, places it, and waits between
 * bullets and rows. FlameThrower reuses this setup with its own spawn routine; OnDisable cancels a
 * running volley.
 */
using System.Collections;
using UnityEngine;

public class StraightAmmor : BaseAmmor
{
    Vector3 bulletPos = Vector3.zero;
    float bulletPadding;
    float startOffset;
    float angleEachBullet = 0;
    float startAngle;
    float bulletAngle;

    int numberRow;
    int numberLine;

    float delayEachBulletInRow;
    float delayEachRow = 0;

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
        // Integer division: 6 bullets in 2 lines give 3 rows, while 5 in 2 give 2. BulletLine must
        // be at least 1.
        numberRow = weaponStat.BulletCountPerAmmo / weaponStat.BulletLine; // when line, number row = 1
        if (weaponStat.Consecutive == 1)
        {
            // Consecutive mode fires bullets one at a time: fireRate 0.6 with 6 bullets waits 0.1
            // s between bullets and after each row.
            delayEachRow = this.weaponData.fireRate / this.weaponStat.BulletCountPerAmmo;
            delayEachBulletInRow = delayEachRow;
        }
        else
        {
            // Otherwise lines in a row fire together and rows are spaced evenly: fireRate 0.6 over
            // 3 rows gives 0.2 s.
            delayEachRow = this.weaponData.fireRate / numberRow;
            delayEachBulletInRow = 0;
        }
            
        // Spacing is scaled by BULLET_SCALE like the bullet itself: BulletSize 0.5 with 3 lines
        // gives slots at -0.5, 0 and 0.5 times BULLET_SCALE.
        bulletPadding = stat.BulletSize*GameConst.BULLET_SCALE;
        startOffset = -stat.BulletSize*GameConst.BULLET_SCALE * (weaponStat.BulletLine-1) / 2;
        // The fan divides Angle across the gaps between lines: Angle 30 with 4 lines gives
        // 10-degree steps starting at -15.
        angleEachBullet = weaponStat.Angle / (weaponStat.BulletLine-1);
        startAngle = -angleEachBullet * (weaponStat.BulletLine-1) / 2;
    }

    public override void SpawnBullet(CharacterShootController characterShootController, Transform attackment, Vector2 direction, float lifeTime, bool isFirstBullet = false, float timeDelay=0)
    {
        int layerCharacter = characterShootController.gameObject.layer;
        if (layerCharacter == 8)
            bulletPrefab = bulletPlayerPrefab;
        else
            bulletPrefab = bulletEnemyPrefab;
        base.SpawnBullet(characterShootController, attackment, direction);
        // The lifeTime argument is not forwarded; the coroutine takes bullet life from weaponData.
        StartCoroutine(IESpawnBullet( characterShootController, attackment, direction, isFirstBullet,timeDelay));
    }

    IEnumerator IESpawnBullet(CharacterShootController characterShootController, Transform attackment, Vector2 direction, bool isFirstBullet=false, float timeDelay=0)
    {

        for (int i = 0; i < numberRow; i++)
        {
            for (int j = 0; j < weaponStat.BulletLine; j++)
            {
                // The muzzle flash repeats for every bullet in the volley.
                characterShootController.CharacterWeapon.ShowGunBurst();
                BaseBullet bullet = SimplePool.Spawn(bulletPrefab);
                // The third flag is also set when canScale is on, not only for wave shots;
                // currentDamage is read per bullet, so bonuses changed mid-volley apply.
                BulletData bulletData = new BulletData(weaponStat.BulletType, weaponStat.ShootType != SHOOT_TYPE.HURL, weaponStat.ShootType == SHOOT_TYPE.WAVE || weaponStat.canScale, this.weaponData.speed, this.weaponData.lifeTime, this.weaponData.lifeTime-timeDelay, this.currentDamage, this.weaponStat.BulletSize, this.weaponStat.Radius, this.weaponStat.OvertimePercent, this.weaponStat.TickRate, this.weaponStat.TickCount, this.weaponStat.SpreadCount, this.weaponStat.SpreadLifeTime, this.weaponStat.MaxBounce, this.weaponStat.BounceLifeTimeBonus, this.weaponStat.SpreadAngle, this.weaponStat.AmmoDelay);
                bullet.transform.localScale = new Vector3(1f, 1f, 1f) * (bulletData.size * GameConst.BULLET_SCALE);
                bullet.Init(characterShootController.CharacterController, bulletData, weaponStat.shakeExploision);


                // Only bullet i = 0, j = 0 of a first shot gets the extra multiplier, and only
                // when it is above 1.
                if (isFirstBullet && damageBonusFirstBullet > 1 && i + j == 0)
                {
                    bullet.ChangeDamage(bulletData.damage * damageBonusFirstBullet);
                    bullet.SetTrickser();
                }

                if (weaponStat.Angle == 0)
                {
                    bullet.transform.position = attackment.transform.position;
                    bullet.Shot(direction);
                    // After Shot sets the orientation, the bullet moves sideways along its up axis
                    // to its line slot and forward by speed × timeDelay.
                    bullet.transform.position = bullet.transform.position + (startOffset + j % weaponStat.BulletLine * bulletPadding) * bullet.transform.up.normalized + timeDelay * bullet.transform.right * bulletData.speed;
                }                  
                else
                {
                    bullet.transform.position = attackment.transform.position;
                    bulletAngle = startAngle + j % weaponStat.BulletCountPerAmmo * angleEachBullet;
                    bullet.ShotWithAngle(direction, bulletAngle);
                    // The fan branch shifts only forward by speed × timeDelay, with no sideways
                    // offset.
                    bullet.transform.position = bullet.transform.position +timeDelay * bullet.transform.right * bulletData.speed;
                }
                if (j < weaponStat.BulletLine-1)
                {
                    // A zero delay skips the yield, so non-consecutive lines all spawn in the same
                    // frame.
                    if (this.delayEachBulletInRow != 0)
                    {
                        yield return new WaitForSeconds(this.delayEachBulletInRow);
                    }
                
                }
            }
            // Also waits after the final row, which only delays the coroutine's end.
            yield return new WaitForSeconds(this.delayEachRow);
        }
        yield break;
    }

    private void OnDisable()
    {
        // Stops any volley still running when the component is disabled.
        StopAllCoroutines();
    }

}
