/*
 * Ammo that fires each shot as a timed volley of rows, each row holding BulletLine bullets.
 * SetupData turns the stats into layout values: rows per shot, delays that spread the volley over
 * fireRate, side offsets for parallel lines and angle steps for a fan. SpawnBullet picks the
 * prefab by the shooter's layer and starts IESpawnBullet, which builds each bullet, boosts the
 * first one when asked, places it side by side or at an angle, and waits between bullets and rows.
 * OnDisable stops any volley still running.
 */
using System.Collections;
using UnityEngine;

public class HurlAmmor : BaseAmmor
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
    float delayEachRow = 0f;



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

        bulletPadding = weaponStat.BulletSize;
        // Centres the lines on the aim: 3 lines with BulletSize 0.5 start at -0.5, giving slots
        // -0.5, 0 and 0.5.
        startOffset = -weaponStat.BulletSize  * (weaponStat.BulletLine - 1) / 2;
        // Angle is split across the gaps between bullets: Angle 60 over 4 bullets gives 20-degree
        // steps starting at -30.
        angleEachBullet = weaponStat.Angle / (weaponStat.BulletCountPerAmmo-1);
        startAngle = -angleEachBullet * (weaponStat.BulletCountPerAmmo - 1) / 2;
    }

    public override void SpawnBullet(CharacterShootController characterShootController, Transform attackment, Vector2 direction, float lifeTime, bool isFirstBullet = false, float timeDelay=0)
    {
        int layerCharacter = characterShootController.gameObject.layer;
        if (layerCharacter == 8)
            bulletPrefab = bulletPlayerPrefab;
        else
            bulletPrefab = bulletEnemyPrefab;
        // Runs as a coroutine on this component, so a volley spans frames and ends if the
        // component is disabled.
        StartCoroutine(IESpawnBullet(characterShootController, attackment, direction,lifeTime, isFirstBullet, timeDelay));
    }

    IEnumerator IESpawnBullet(CharacterShootController characterShootController, Transform attackment, Vector2 direction,float lifeTime, bool isFirstBullet = false, float timeDelay=0)
    {
        for (int i = 0; i < numberRow; i++)
        {
            for (int j = 0; j < weaponStat.BulletLine; j++)
            {
                // Rebuilt for each bullet from the current damage, so a bonus changed mid-volley
                // reaches the later bullets.
                BulletData bulletData = new BulletData(this.weaponStat.BulletType, this.weaponStat.ShootType != SHOOT_TYPE.HURL, this.weaponStat.ShootType == SHOOT_TYPE.WAVE, this.weaponData.speed, lifeTime-timeDelay, this.weaponData.lifeTime, this.currentDamage, this.weaponStat.BulletSize, this.weaponStat.Radius, this.weaponStat.OvertimePercent, this.weaponStat.TickRate, this.weaponStat.TickCount, this.weaponStat.SpreadCount, this.weaponStat.SpreadLifeTime, this.weaponStat.MaxBounce, this.weaponStat.BounceLifeTimeBonus, this.weaponStat.SpreadAngle, this.weaponStat.AmmoDelay);
                BaseBullet bullet = SimplePool.Spawn(bulletPrefab);
                bullet.transform.localScale = new Vector3(1f, 1f, 1f) * (bulletData.size*GameConst.BULLET_SCALE);
                bullet.Init(characterShootController.CharacterController, bulletData, weaponStat.shakeExploision);          

                // Only bullet i = 0, j = 0 of a first shot gets the extra multiplier.
                if (isFirstBullet && damageBonusFirstBullet>1&&i + j==0)
                {
                    bullet.ChangeDamage(bulletData.damage*damageBonusFirstBullet);
                    bullet.SetTrickser();
                }

                if (weaponStat.Angle == 0)
                {
                    bullet.transform.position = attackment.transform.position;
                    bullet.Shot(direction);
                    // After Shot sets the orientation, the bullet moves sideways along its up axis
                    // to its line slot and forward by speed × timeDelay.
                    bullet.transform.position = bullet.transform.position + (startOffset + j % weaponStat.BulletLine * bulletPadding) * bullet.transform.up.normalized + timeDelay*bullet.transform.right* bulletData.speed;
                }
                    
                else
                {
                    bullet.transform.position = attackment.transform.position;
                    // In fan mode each line index gets its own angle, with no sideways offset or
                    // forward shift.
                    bulletAngle = startAngle + j % weaponStat.BulletCountPerAmmo * angleEachBullet;
                    bullet.ShotWithAngle(direction, bulletAngle);
                }
                // No wait after the last line in a row; the row delay follows straight away.
                if (j < weaponStat.BulletLine-1)
                {
                    yield return new WaitForSeconds(this.delayEachBulletInRow);
                }
            }
            // Also waits after the final row, which only delays the coroutine's end.
            yield return new WaitForSeconds(this.delayEachRow);
        }
        yield break;
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
