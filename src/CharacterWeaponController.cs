/*
 * Runs a character's gun. ApplyWeapon builds level-scaled WeaponData, and InitWeapon spawns the
 * front and back gun visuals, the ammo object and the magazine bar. Fire and FireWithDelay store
 * the shot's parameters in fields. FireBullet then starts a coroutine that spawns the bullet and
 * moves timeShootEnable forward, and Update, CanShoot and Fire all compare Time.time against that
 * value. Target picks the aim point and sets the `distance` field, which GetTargetPos later reads.
 * SetSkillTarget and SetAbilityTarget temporarily replace range, speed and lifetime, and
 * ResetWeapon restores the weapon's values. Update does nothing until ApplyWeapon has set isInit.
 */
using static GameUtils;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterWeaponController : CharacterComponent
{
    public WeaponStat weaponStat;
    public Transform gunParentFront;
    public Transform gunParentBehind;
    public SpriteRenderer bulletCount;
    public GameObject objSepreat;
    public GameObject objRange;
    Color colorBulletEnable;
    Color colorBuleltDisable;
    private Transform attackmentFront;
    private Transform attackmentBehind;
    public Transform _attackmentCurrent;
    /// <summary>
    /// Uses the muzzle of whichever gun is active in the hierarchy (front first) when both exist.
    /// If only one exists and nothing is cached, it uses that one, and with neither it falls back
    /// to gunParentFront. When one is missing and a value is already cached, the cached value is
    /// kept.
    /// </summary>
    public Transform AttackmentCurrent
    {
        get
        {
            // return attack tu vu khi dang hien thi
            if (attackmentFront != null && attackmentBehind != null)
            {
                _attackmentCurrent = (attackmentFront.gameObject.activeInHierarchy) ? attackmentFront : attackmentBehind;
            }
            else if(_attackmentCurrent==null)
            {
                if(attackmentFront == null && attackmentBehind == null)
                {
                    _attackmentCurrent = gunParentFront;
                }else
                _attackmentCurrent = (attackmentFront == null) ? attackmentBehind : attackmentFront;
            }
            return _attackmentCurrent;
        }
    }
    public WeaponTargetController targetObj;

    [SerializeField] BaseAmmor ammorNormal;
    /// <summary>
    /// Shots left in the current magazine. FireBullet refills it to AmmoCount as soon as it reaches
    /// zero.
    /// </summary>
    public int numberShoot;
    WeaponData weaponData;
    float timeReloadDefault = 0;
    /// <summary>
    /// Also used by Fire and FireWithDelay as the length of the attacking animation and of
    /// ShowAllRenderInTime.
    /// </summary>
    float timeShootDefault = 0;

    float timeOutReload;
    float timeOutShoot;

    /// <summary>
    /// Time.time after which the next shot is allowed. During a reload it is also the end point of
    /// the reload bar's interpolation.
    /// </summary>
    float timeShootEnable;
    float timeStartReloading;
    Vector3 targetPos;
    public float currentLifeTime;
    public float currentSpeed;
    /// <summary>
    /// Flight time to the aimed point, computed by Target and capped at currentLifeTime, then
    /// handed to SpawnBullet.
    /// </summary>
    public float targetLifeTime;

    /// <summary>
    /// Zero means unlimited: auto-targeting takes the first enemy, ShowRange stays hidden, and
    /// Target aims at the character itself when an indicator exists.
    /// </summary>
    public float currentRange;
    public SHOOT_TYPE currentShootType;

    bool isInit;
    bool isTargeting;
    bool isReloading;
    float targetWidth;
    CharacterCheckStatus statusChecking;
    /// <summary>
    /// Calls GetComponent on every access; the result is not cached.
    /// </summary>
    CharacterMainController mainController
    {
        get
        {
            return GetComponent<CharacterMainController>();
        }
    }
    void Start()
    {
        if (attackmentFront == null&&attackmentBehind == null)
        {
            _attackmentCurrent = gunParentFront;
        }
        statusChecking = GetComponent<CharacterCheckStatus>();
        colorBulletEnable = GameConfigurations.Instance.colorBulletActive;
        colorBuleltDisable = GameConfigurations.Instance.colorBulletDisable;
    }

    /// <summary>
    /// Clears reload state on re-enable, so Update stops animating the bar until the next reload
    /// starts.
    /// </summary>
    void OnEnable()
    {
        timeStartReloading = Time.time;
        isReloading = false;
    }
    private void Update()
    {
        if (!isInit) return;
        bulletCount.color = Time.time > timeShootEnable ? colorBulletEnable : colorBuleltDisable;
        // Caches the muzzle so the Attackment property returns this frame's value.
        attackment = AttackmentCurrent;
        if (weaponStat.weapon != null)
        {
            // The indicator is white once the cooldown has passed and red while it is still
            // running.
            if (Time.time > timeShootEnable)
            {
                if(targetObj!=null)
                {
                    targetObj.rangeObj.color = Color.white;
                    targetObj.targetTransform.color = Color.white;
                    targetObj.lineRender.SetColors(Color.white, Color.white);
                }
            }
            else
            {
                if (targetObj != null)
                {
                    targetObj.rangeObj.color = Color.red;
                    targetObj.targetTransform.color = Color.red;
                    targetObj.lineRender.SetColors(Color.red, Color.red);
                }
            }
            // Without an indicator assigned, the character is never treated as targeting.
            isTargeting = targetObj != null && targetObj.gameObject.activeInHierarchy;
        }
        if(isReloading)
        {
            // Fraction of the reload that has elapsed. With fireRate 0.5, reloadTime 1.5 and no
            // delay, the span is 2 s, so 1 s in gives t = 0.5 and a half-width bar.
            float t = (Time.time - timeStartReloading) / (timeShootEnable - timeStartReloading);
            if(t>=1)
            {
                t = 1;
                isReloading = false;
            }
            bulletCount.transform.localScale = new Vector3(t, 1, 1);
        }
    }

    /// <summary>
    /// Scratch fields shared by the targeting methods; `target` is reused by both
    /// GetTargetAutoShoot and GetAlly.
    /// </summary>
    List<CharacterMainController> listEnemy;
    List<CharacterMainController> listAlly;
    GameObject target;
    GameObject targetNoValid;

    float minDistance;
    float minDistanceNoValid;
    Vector3 dis;
    Transform attackment;
    /// <summary>
    /// Returns the nearest enemy within currentRange that has active renders and a clear shot.
    /// Failing that, it returns the nearest visible enemy that is blocked or out of range, or null.
    /// Example: with range 5, A blocked at 3 and B clear at 4, B is chosen; if B were blocked too,
    /// A would be.
    /// </summary>
    public GameObject GetTargetAutoShoot()
    {
        target = null;
        targetNoValid = null;
        listEnemy = PvPManager.Instance.Team_other;
        // Starts at the range so only enemies inside it qualify, then shrinks to each closer clear
        // enemy found.
        minDistance = currentRange;
        // Enemies 100 or more units away never become the fallback.
        minDistanceNoValid = 100;
        if (listEnemy.Count == 0)
        {
            return null;
        }
        // With zero range the first list entry is returned without checking whether it is active
        // or visible.
        if(currentRange==0)
        {
            target = listEnemy[0].gameObject;
            return target;
        }
        for (int i = 0; i < listEnemy.Count; i++)
        {
            if (listEnemy[i].gameObject != null && listEnemy[i].gameObject.activeInHierarchy)
            {
                // Distance is measured on the XY plane only, to the enemy's raw position.
                dis = listEnemy[i].transform.position - transform.position;
                dis.z = 0;
                if (listEnemy[i].RendersController.isActive)
                {
                    if (dis.magnitude <= minDistance)
                    {
                        // The line-of-fire check aims at a point offset up and forward by
                        // OFFSET_CHARACTER.
                        if (mainController.CheckCanShootToTarget(listEnemy[i].transform.position + Vector3.up * GameConst.OFFSET_CHARACTER + Vector3.forward * GameConst.OFFSET_CHARACTER))
                        {
                            target = listEnemy[i].gameObject;
                            minDistance = dis.magnitude;
                        }
                        else if (dis.magnitude < minDistanceNoValid)
                        {
                            minDistanceNoValid = dis.magnitude;
                            targetNoValid = listEnemy[i].gameObject;
                        }
                    }
                    else if (dis.magnitude < minDistanceNoValid)
                    {
                        minDistanceNoValid = dis.magnitude;
                        targetNoValid = listEnemy[i].gameObject;
                    }
                }
            }
        }
        if (target == null)
        {
            return targetNoValid;
        }
        return target;
    }

    /// <summary>
    /// Returns the nearest ally within range with a clear shot, or this character's own object when
    /// none qualifies. With zero range it returns listAlly[0] directly.
    /// </summary>
    public GameObject GetAlly()
    {
        target = null;
        listAlly = PvPManager.Instance.Team_me; 
        minDistance = currentRange;
        if (currentRange == 0)
        {
            target = listAlly[0].gameObject;
            if(listAlly[0] == mainController)
            {
                this.minDistance = currentRange;
            }
            return target;
        }
        // The loop starts at index 1, so the first entry is only ever returned through the
        // zero-range branch.
        for (int i = 1; i < listAlly.Count; i++)
        {
            if (listAlly[i].gameObject != null && listAlly[i].gameObject.activeInHierarchy)
            {
                // Unlike the enemy search, distance here is measured to the offset point.
                dis = listAlly[i].transform.position + Vector3.up * GameConst.OFFSET_CHARACTER +Vector3.forward*GameConst.OFFSET_CHARACTER - transform.position;
                dis.z = 0;
                if (dis.magnitude <= minDistance && mainController.CheckCanShootToTarget(listAlly[i].transform.position + Vector3.up * GameConst.OFFSET_CHARACTER + Vector3.forward * GameConst.OFFSET_CHARACTER))
                {
                    target = listAlly[i].gameObject;
                    minDistance = dis.magnitude;
                }
            }
        }
        if(target==null)
        {
            target = gameObject;
        }
        return target;
    }
    public Transform Attackment
    {
        get
        {
            return attackment;
        }
    }

    public bool IsTargeting()
    {
        return isTargeting;
    }

    Vector3 distance;
    /// <summary>
    /// Clamps the aim point to the projectile's maximum travel and sets targetLifeTime. Example:
    /// speed 10 and lifetime 0.5 give 5 units; a target 8 away would take 0.8 s, so the point is
    /// pulled back to 5 units and targetLifeTime becomes 0.5.
    /// </summary>
    public Vector3 Target(Vector3 target)
    {
        if (targetObj == null)
        {
            // Without an indicator the flight time is measured from the muzzle, but the clamped
            // point is laid out from the character's position.
            distance = target - AttackmentCurrent.position;
            distance.z = 0;
            targetPos = target;
            targetLifeTime = distance.magnitude / currentSpeed;
            if (targetLifeTime > currentLifeTime)
            {
                targetPos = transform.position + distance.normalized * currentLifeTime * currentSpeed;
                targetLifeTime = currentLifeTime;
            }
            // The returned point keeps the caller's z.
            targetPos.z = target.z;
            // Leaves `distance` relative to the character, so GetTargetPos must run after Target
            // to use the current direction.
            distance = target - transform.position;
            distance.z = 0;
        }
        else
        {
            // With zero range the indicator is neither moved nor rotated, and targetLifeTime keeps
            // its previous value.
            if (currentRange == 0)
            {
                targetPos = transform.position;
            }
            else
            {
                // The range circle and indicator are shown only for the main player; other
                // characters still get the computation.
                if(mainController.isMainPlayer == true)
                {
                    objRange.SetActive(true);
                    targetObj.gameObject.SetActive(true);
                }
                // With an indicator, the range object's position is the origin for both the clamp
                // and the rotation.
                distance = target - objRange.transform.position;
                distance.z = 0;
                targetLifeTime = distance.magnitude / currentSpeed;
                targetPos = target;
                if (targetLifeTime > currentLifeTime)
                {
                    targetPos = objRange.transform.position + distance.normalized * currentLifeTime * currentSpeed;
                    targetLifeTime = currentLifeTime;
                }
                targetPos.z = target.z;
                // Rotates the indicator to the aim direction plus 180 degrees.
                float angle = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg+180;
                targetObj.transform.localEulerAngles = new Vector3(0, 0, angle);
                targetObj.SetPos(targetPos);
                distance = target - transform.position;
                distance.z = 0;
            }
        }
        return targetPos;
    }

    /// <summary>
    /// Straight, non-penetrating shots cast a 2D ray from the muzzle along `distance`, up to the
    /// maximum travel, against the shield and wall layers. The result is the hit point, or the
    /// full-travel point when nothing is hit. Every other case returns `target` unchanged.
    /// </summary>
    public Vector3 GetTargetPos(Vector3 target)
    {
        Vector3 rs = target;
        LayerMask mask = (1 << (int)CharacterLayer.Shield);
        if (this.weaponStat.BulletType != BULLET_TYPE.PENATRATE)
        {
            mask = mask | (1 << (int)CharacterLayer.Wall);
        }
        if (weaponStat.ShootType == SHOOT_TYPE.STRAIGHT && weaponStat.BulletType != BULLET_TYPE.PENATRATE)
        {
            RaycastHit2D hit = Physics2D.Raycast(AttackmentCurrent.position, distance, currentLifeTime * currentSpeed, mask);
            if (hit.collider != null)
            {
                rs = hit.point;
                rs.z = target.z;
            }
            else
            {
                rs = AttackmentCurrent.position + distance.normalized * currentLifeTime * currentSpeed;
                rs.z = target.z;
            }
        }
        return rs;
    }
    CharacterShootController _ShootController;
    Vector2 _direction;
    GameActionCallBack _OnCompleteShotEvent;
    int _bulletID = 0;
    bool firstBullet;
    public CharacterWeapon weaponFront;
    public CharacterWeapon weaponBehind;
    /// <summary>
    /// Does nothing and returns false while the cooldown runs. Otherwise it stores the shot
    /// parameters for the spawn coroutine and starts the attacking animation. With fireOnEvent set,
    /// FireBullet is skipped and must be called separately. The callback runs once, when
    /// IEAnimAttacking ends.
    /// </summary>
    public bool Fire(CharacterShootController controller, Vector2 direction, int bulletID,bool fireOnEvent=false, GameActionCallBack OnCompleteShotAction=null)
    {
        if (Time.time > timeShootEnable)
        {
            this._bulletID = bulletID;
            this._ShootController = controller;
            this._direction = direction;
            this._OnCompleteShotEvent = OnCompleteShotAction;
            controller.LookDirection(direction);
            if(!fireOnEvent)
                FireBullet();
            // Shakes the camera only for the main player and only when the duration is positive;
            // strength is scaled by vibrato.
            if (controller.CharacterController.isMainPlayer && weaponStat.shakeFire.Duration>0)
            {
                GameManager.Instance.camShake.Shake(weaponStat.shakeFire.Duration, weaponStat.shakeFire.Strength*weaponStat.shakeFire.vibrato, weaponStat.shakeFire.vibrato);
            }
            mainController.RendersController.ShowAllRenderInTime(timeShootDefault);
            StartCoroutine(IEAnimAttacking(controller, timeShootDefault));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ignores the cooldown and passes the delay on to FireBullet. It does not replace
    /// _OnCompleteShotEvent, so any callback stored by an earlier Fire still runs.
    /// </summary>
    public void FireWithDelay(CharacterShootController controller, Vector2 direction,Vector3 gunPos, int bulletID,long delayTime,int numberShot)
    {
        if (!gameObject.activeSelf)
            return;
        Debug.Log(gameObject.name + " FIRE WITH DELAY "+bulletID+"_"+direction);
        this._bulletID = bulletID;
        this._ShootController = controller;
        this._direction = direction;
        controller.LookDirection(direction);
        FireBullet(delayTime);
        mainController.RendersController.ShowAllRenderInTime(timeShootDefault);
        StartCoroutine(IEAnimAttacking(controller, timeShootDefault));
    }

    /// <summary>
    /// Waits DELAY_SHOOT only when no delay was given. Fields are read after the wait, so an
    /// UpdateShootDirection call made meanwhile changes the bullet's direction. Only bullet ID 0
    /// spawns anything.
    /// </summary>
    IEnumerator IESpawnBullet(float timeDelay)
    {
        if (timeDelay==0)
        {
            yield return new WaitForSeconds(GameConst.DELAY_SHOOT);
        }
        if (_bulletID == 0)
        {
            ammorNormal.SpawnBullet(_ShootController, targetObj.transform,this._direction, targetLifeTime,firstBullet,timeDelay);
        }
    }

    public void UpdateShootDirection(Vector2 direction)
    {
        _direction = direction;
    }

    public Vector3 GetLastDirection()
    {
        return _direction;
    }

    public void SetTargetDirection(Vector3 direction)
    {
    }

    /// <summary>
    /// Example with AmmoCount 3, fireRate 0.3, AmmoDelay 0.1 and reloadTime 1: the first two shots
    /// each allow the next one 0.4 s later. The third empties the magazine, refills it to 3 and
    /// allows the next shot 1.3 s later, with the reload bar animating.
    /// </summary>
    public void FireBullet(float timeDelay=0)
    {
        if (ammorNormal == null || !gameObject.activeSelf)
            return;
        // True only when the magazine was full before this shot.
        firstBullet = (numberShoot == this.weaponStat.AmmoCount);
        StartCoroutine(IESpawnBullet(timeDelay));
        numberShoot--;      
        // Subtracting the delay counts the time already waited against the cooldown.
        timeShootEnable = Time.time + weaponData.fireRate-timeDelay;
        if (numberShoot <= 0)
        {
            numberShoot = weaponStat.AmmoCount;
            timeShootEnable += weaponData.reloadTime;
            timeStartReloading = Time.time;
            isReloading = true;
        }
        else
        {
            timeShootEnable += weaponStat.AmmoDelay;
        }
        // Shows the fraction left; right after a reload this is 1, but Update overwrites it with
        // reload progress while isReloading.
        bulletCount.transform.localScale = new Vector3(numberShoot * 1.0f / weaponStat.AmmoCount, 1, 1);
    }

    public bool CanShoot()
    {
        return Time.time > timeShootEnable;
    }

    /// <summary>
    /// Marks the character as attacking and shooting and stops it turning toward its movement for
    /// `time` seconds. It then undoes all three, resets the gun, and invokes and clears the stored
    /// callback.
    /// </summary>
    IEnumerator IEAnimAttacking(CharacterShootController controller, float time)
    {
        controller.SetAttacking(true);
        controller.CharacterController.MoveController.canLookonMove = false;
        statusChecking.SetShooting(true);
        yield return new WaitForSeconds(time);
        controller.SetAttacking(false);
        controller.CharacterController.MoveController.canLookonMove = true;
        controller.ResetGun();
        statusChecking.SetShooting(false);
        if(_OnCompleteShotEvent!=null)
        {
            _OnCompleteShotEvent();
            _OnCompleteShotEvent = null;
        }
    }

    public void AnimAttack(CharacterShootController controller, float time)
    {
        StartCoroutine(IEAnimAttacking(controller, time));
    }

    public BaseAmmor GetCurrentAmmor()
    {
        return ammorNormal;
    }

    /// <summary>
    /// Only the first call has any effect. Levels below 1 count as 1. Damage is DamagePerBullet
    /// times DAMAGE_UP_LEVEL to the power level-1, truncated; with a factor of 2, base 100 at level
    /// 3 gives 400.
    /// </summary>
    public void ApplyWeapon(WeaponStat stat,int level)
    {
        if (isInit)
            return;
        weaponStat = stat;
        if(level<1)
        {
            level = 1;
        }
        int damage = (int)(weaponStat.DamagePerBullet * Mathf.Pow(GameConst.DAMAGE_UP_LEVEL, level - 1));

        // The fire rate comes from ShootDuration and the reload time from AmmoRechargeTime.
        weaponData = new WeaponData(weaponStat.Speed, weaponStat.LifetimeDuration, weaponStat.AmmoRechargeTime, damage, weaponStat.ShootDuration, weaponStat.BounceLifeTimeBonus);
        timeReloadDefault = weaponData.reloadTime;
        timeShootDefault = weaponData.fireRate;
        currentLifeTime = weaponData.lifeTime;
        currentSpeed = weaponData.speed;
        // Spread bullets get SpreadLifeTime added on top of the base lifetime.
        if (weaponStat.BulletType == BULLET_TYPE.SPREAD)
        {
            currentLifeTime += weaponStat.SpreadLifeTime;
        }
        InitWeapon();
        isInit = true;
    }

    /// <summary>
    /// Spawns each gun and the ammo object only if they are still missing, so later calls reuse
    /// them. Every call configures the indicator, lays out the magazine separators, refills the
    /// magazine, clears the cooldown and recomputes range. ChangeWeaponData and DoubleDamage call
    /// it again.
    /// </summary>
    public void InitWeapon()
    {
        if (weaponStat.weapon != null)
        {
            //Initial Weapon
            if (weaponFront == null)
            {
                weaponFront = SimplePool.Spawn(weaponStat.weapon);
                // The gun fills in attackmentFront through the ref, and AttackmentCurrent reads
                // that later.
                weaponFront.ApplyGunFront(this, gunParentFront, ref attackmentFront);
            }
            if (weaponBehind == null)
            {
                weaponBehind = SimplePool.Spawn(weaponStat.weapon);
                weaponBehind.ApplyGunBack(this, gunParentBehind, ref attackmentBehind);
            }
            
            if (targetObj != null)
            {
                targetObj.SetupTarget(weaponStat.ShootType, weaponStat.Angle, weaponData.speed * currentLifeTime, weaponStat.Radius);
                targetObj.SetBulletType(weaponStat.BulletType);
            }
            Vector2 scale = bulletCount.GetComponent<SpriteRenderer>().size;
            // Separators are evenly spaced: a bar 3 wide with 4 ammo gets separators at x = 0.75,
            // 1.5 and 2.25, drawn at z -0.2.
            float spaceX = scale.x / weaponStat.AmmoCount;
            for (int i = 1; i < weaponStat.AmmoCount; i++)
            {
                GameObject newObj = SimplePool.Spawn(objSepreat);
                newObj.transform.parent = bulletCount.transform.parent;
                newObj.transform.localScale = Vector3.one;
                newObj.transform.localPosition = new Vector3(i * spaceX, 0.0f, -0.2f);
            }
        }
        numberShoot = weaponStat.AmmoCount;
        timeShootEnable = Time.time;
        bulletCount.transform.localScale = Vector3.one;

        //Initial Ammor
        if (ammorNormal == null && weaponStat.baseAmmor != null)
        {
            ammorNormal = SimplePool.Spawn(weaponStat.baseAmmor);
            ammorNormal.transform.parent = transform;
            ammorNormal.transform.localPosition = Vector3.zero;
        }
        // The ammo object receives the current stats and data on every call, so damage changes
        // reach it.
        ammorNormal.SetupData(weaponStat, weaponData);

        // Objects on layer 11 hide the ammo bar and the range circle.
        if (gameObject.layer == 11)
        {
            bulletCount.transform.parent.gameObject.SetActive(false);
            objRange.SetActive(false);
        }

        // The indicator's width is twice the bullet size times the number of bullet lines.
        targetWidth = weaponStat.BulletSize * 2 * weaponStat.BulletLine;
        if(targetObj!=null)
        targetObj.SetTargetWidth(targetWidth);
        // Range is speed times lifetime; speed 10 and lifetime 0.6 give 6.
        currentRange = weaponData.speed * currentLifeTime;
        if (weaponStat.ShootType == SHOOT_TYPE.HURL)
        {
            // The hurl circle adds Radius and uses the base lifetime without the spread bonus.
            objRange.transform.localScale = (weaponData.speed * weaponData.lifeTime + weaponStat.Radius) * Vector3.one;
        }
        else
        {
            objRange.transform.localScale = weaponData.speed * currentLifeTime * Vector3.one;
        }
        currentShootType = weaponStat.ShootType;
    }

    public WeaponData GetWeaponData()
    {
        return weaponData;
    }

    /// <summary>
    /// Unlike ApplyWeapon this is not guarded by isInit, and through InitWeapon it also refills the
    /// magazine and clears the cooldown.
    /// </summary>
    public void ChangeWeaponData(WeaponData newData)
    {
        weaponData = newData;
        timeReloadDefault = weaponData.reloadTime;
        timeShootDefault = weaponData.fireRate;
        currentLifeTime = weaponData.lifeTime;
        currentSpeed = weaponData.speed;
        if (weaponStat.BulletType == BULLET_TYPE.SPREAD)
        {
            currentLifeTime += weaponStat.SpreadLifeTime;
        }
        InitWeapon();
    }

    /// <summary>
    /// Maps the skill's cast behaviour to a shoot type and overrides speed, lifetime and range with
    /// the skill's values until ResetWeapon runs. Lifetime is castRange divided by speed, so speed
    /// times lifetime equals castRange; for example range 8 at speed 16 gives 0.5 s.
    /// </summary>
    public void SetSkillTarget(SkillStat stat)
    {
        SkillData data = stat.GetCurrentLevelData();
        SHOOT_TYPE shootType = SHOOT_TYPE.STRAIGHT;
        if (stat.CastBeviour == SKILL_CAST_TYPE.TARGET_WAVE)
            shootType = SHOOT_TYPE.WAVE;
        if (stat.CastBeviour == SKILL_CAST_TYPE.TARGET_HURL)
            shootType = SHOOT_TYPE.HURL;
        currentShootType = shootType;
        if (weaponStat.weapon != null)
        {
            Debug.Log("ShootType:" + shootType + "-Angle:" + data.angle + "-Range:" + data.castRange + "-AOE:" + data.aoe);
            if(targetObj!=null)
                targetObj.SetupTarget(shootType, data.angle, data.castRange, data.aoe);
        }
        currentSpeed = data.speed;
        currentLifeTime = data.castRange / data.speed;
        currentRange = data.castRange;
        if (shootType == SHOOT_TYPE.HURL)
        {
            objRange.transform.localScale = (data.castRange + data.aoe) * Vector3.one;
        }
        else
        {
            objRange.transform.localScale = data.castRange * Vector3.one;
        }
        // Directional casts set range to zero, so auto-targeting takes the first enemy and
        // ShowRange stays hidden.
        if (stat.CastBeviour == SKILL_CAST_TYPE.TARGET_DIRECTION)
        {
            currentRange = 0;
        }
        if (stat.CastBeviour == SKILL_CAST_TYPE.INSTANT_DIRECTION )
        {
            currentRange = 0;
        }
    }
    /// <summary>
    /// Works like SetSkillTarget, but TARGET_HURL_DELAY also counts as hurl, the indicator angle is
    /// always 0, and only TARGET_DIRECTION zeroes the range.
    /// </summary>
    public void SetAbilityTarget(AbilityData abilityData)
    {
       
        SHOOT_TYPE shootType = SHOOT_TYPE.STRAIGHT;

        if(abilityData.castBehavior== SKILL_CAST_TYPE.TARGET_HURL|| abilityData.castBehavior == SKILL_CAST_TYPE.TARGET_HURL_DELAY)
            shootType = SHOOT_TYPE.HURL;
        if (abilityData.castBehavior == SKILL_CAST_TYPE.TARGET_WAVE)
            shootType = SHOOT_TYPE.WAVE;
        currentShootType = shootType;
        if (weaponStat.weapon != null)
        {
            Debug.Log("ShootType:" + shootType + "-Angle:" + abilityData.angle + "-Range:" + abilityData.castRange + "-AOE:" + abilityData.aoe);
            if (targetObj != null)
                targetObj.SetupTarget(shootType, 0, abilityData.castRange, abilityData.aoe);
        }
        currentSpeed = abilityData.speed;
        currentLifeTime = abilityData.castRange / abilityData.speed;
        currentRange = (float)abilityData.castRange;
        if (shootType == SHOOT_TYPE.HURL)
        {
            objRange.transform.localScale = (abilityData.castRange + abilityData.aoe) * Vector3.one;
        }
        else
        {
            objRange.transform.localScale = (abilityData.castRange) * Vector3.one;
        }
        if (abilityData.castBehavior == SKILL_CAST_TYPE.TARGET_DIRECTION)
        {
            currentRange = 0;
        }
    }
    /// <summary>
    /// Restores speed, lifetime, range, shoot type and indicator setup overwritten by skill or
    /// ability targeting, and hides the range circle. It does nothing when there is no gun prefab,
    /// and it leaves the magazine and cooldown alone.
    /// </summary>
    public void ResetWeapon()
    {
        if (weaponStat.weapon != null)
        {
            currentSpeed = weaponData.speed;
            currentLifeTime = weaponData.lifeTime;
            if (weaponStat.BulletType == BULLET_TYPE.SPREAD)
            {
                currentLifeTime += weaponStat.SpreadLifeTime;
            }
            currentRange = weaponData.speed * currentLifeTime;
            // The indicator is only reset and hidden when one is assigned.
            if (targetObj != null)
            {
                targetObj.SetupTarget(weaponStat.ShootType, weaponStat.Angle, currentLifeTime * weaponData.speed, weaponStat.Radius);
                targetObj.SetBulletType(weaponStat.BulletType);
                targetObj.gameObject.SetActive(false);
            }
            objRange.SetActive(false);
            if (weaponStat.ShootType == SHOOT_TYPE.HURL)
            {
                objRange.transform.localScale = (weaponData.speed * weaponData.lifeTime + weaponStat.Radius) * Vector3.one;
            }
            else
            {
                objRange.transform.localScale = weaponData.speed * currentLifeTime * Vector3.one;
            }
            currentShootType = weaponStat.ShootType;
        }

    }

    public void HideIndicator()
    {
        if (targetObj != null)
        {
            targetObj.gameObject.SetActive(false);
        }
    }
    public void ShowRange()
    {
        // Shown only for the main player and only when the range is non-zero.
        if (mainController.isMainPlayer && currentRange != 0)
        {
            objRange.SetActive(true);
        }
    }
    public void HideRange()
    {
        objRange.SetActive(false);
    }

    /// <summary>
    /// Each gun's burst effect is shown only when the animator on its side is active.
    /// </summary>
    public void ShowGunBurst()
    {
        if (this.weaponFront!=null&&mainController.frontAnimator.gameObject.activeInHierarchy)
        {
            this.weaponFront.gunEffect.gameObject.SetActive(true);
        }
        if (this.weaponBehind != null && mainController.backAnimator.gameObject.activeInHierarchy)
        {
            this.weaponBehind.gunEffect.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Multiplies the stored damage, so repeated calls compound (x4 after two). Re-running
    /// InitWeapon passes the new value to the ammo object and also refills the magazine.
    /// </summary>
    internal void DoubleDamage()
    {
        weaponData.damage *= 2;
        InitWeapon();
    }

    /// <summary>
    /// Refills the count and the bar but leaves the cooldown and any running reload as they are.
    /// </summary>
    public void RefillArmor()
    {
        if (weaponStat != null)
        {
            numberShoot = weaponStat.AmmoCount;
            bulletCount.transform.localScale = new Vector3(1, 1, 1);
        }
    }
}

/// <summary>
/// Per-weapon numbers shared by reference: GetWeaponData returns this same instance, so changes
/// made through it affect the controller directly.
/// </summary>
public class WeaponData
{
    public float speed;
    public float lifeTime;
    public float reloadTime;
    public int damage;
    public float fireRate;
    public float timeBonusBounce;

    public WeaponData(float speed, float lifeTime, float reloadTime, int damage, float fireRate, float timeBonusBounce)
    {
        this.speed = speed;
        this.lifeTime = lifeTime;
        this.reloadTime = reloadTime;
        this.damage = damage;
        this.fireRate = fireRate;
        this.timeBonusBounce = timeBonusBounce;
    }
}
