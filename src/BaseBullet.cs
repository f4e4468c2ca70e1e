/*
 * Pooled projectile behaviour. Init binds a bullet to its shooting character, copies BulletData
 * into speed, lifetime and damage, and registers damage info through ObjectGiveDamage.InitData.
 * Shot or a sibling method then aims the bullet and sets the Rigidbody velocity. FixedUpdate runs
 * the AutoDel lifetime countdown, optional transform movement and the trickser colour flash. A
 * trigger contact deals damage first, then OnBulletCollision dispatches on bulletType to virtual
 * handlers that subclasses override, and DestroyBullet returns the object to its owner or the
 * pool.
 */
using System;
using DG.Tweening;
using UnityEngine;

public enum BULLET_TYPE
{
    NORMAL,
    BOUNCE_WALL,
    BOUNCE_ENEMY,
    AOE,
    OVERTIME,
    PENATRATE,
    SPREAD,
    DELAY,
    MELEE
}

/// <summary>
/// Serializable bag of bullet stats. Reflect and HurlBullet.Explose build fresh instances through
/// the constructor, so a new bullet never shares this object with the bullet it came from.
/// </summary>
[System.Serializable]
public class BulletData
{
    public BULLET_TYPE bulletType;
    /// <summary>
    /// Passed to InitData as the damage flag. When false, OnBulletCollision returns at once, so the
    /// bullet passes through everything without any per-type handling.
    /// </summary>
    public bool canGotCollision = true;
    /// <summary>
    /// When set, FixedUpdate grows localScale by one unit per second on each axis while the AutoDel
    /// countdown is still running.
    /// </summary>
    public bool canScale;
    public float speed;
    public float targetTimeLife;
    public float timeLife;

    public int damage;
    public float size;
    public float radius;
    public float percentOvertime;
    public float tickRate;
    public int tickCount;
    public int spreadCount;
    public float spreadLifeTime;
    public int maxBounce;

    public float bonusTimeBounce;
    /// <summary>
    /// spread angle (for spread shotgun)
    /// </summary>
    public float spreadAngle;

    public float ammoDelay;

    public BulletData(BULLET_TYPE bulletType, bool canGotCollision, bool canScale, float speed, float targetTimeLife, float timeLife, int damage, float size, float radius, float percentOvertime, float tickRate, int tickCount, int spreadCount, float spreadLifeTime, int maxBounce, float timeBonusBounce, float spreadAngle, float ammoDelay)
    {
        this.bulletType = bulletType;
        this.canGotCollision = canGotCollision;
        this.canScale = canScale;
        this.speed = speed;
        this.targetTimeLife = targetTimeLife;
        this.timeLife = timeLife;
        this.damage = damage;
        this.size = size;
        this.radius = radius;
        this.percentOvertime = percentOvertime;
        this.tickRate = tickRate;
        this.tickCount = tickCount;
        this.spreadCount = spreadCount;
        this.spreadLifeTime = spreadLifeTime;
        this.maxBounce = maxBounce;
        this.bonusTimeBounce = timeBonusBounce;
        this.spreadAngle = spreadAngle;
        this.ammoDelay = ammoDelay;
    }
}

public class BaseBullet : ObjectGiveDamage
{
    public BulletData bulletData;
    public BULLET_TYPE bulletType;
    /// <summary>
    /// BounceWall destroys the bullet when its wall-hit count reaches this number;
    /// bulletData.maxBounce is not consulted there.
    /// </summary>
    public int numberBounce = 3;
    public LayerMask layerWall;
    public LayerMask layerEnemy;
    public LayerMask layerRaycast;
    public float Speed;
    public float timeScaleDefault = 0.2f;
    private Color colorTricker = Color.yellow;
    public float timeTrickerDefault = 0.1f;
    private Color color = Color.white;

    /// <summary>
    /// When true, FixedUpdate also moves the transform by direction * Speed each step, on top of
    /// any Rigidbody velocity that DoShot set.
    /// </summary>
    public bool UpdateVeloc = false;
    public bool AutoDel = false;
    public float AutoDel_Time = 2f;
    public float TimeMove = 0f;
    public bool ScaleWhenSpawn;
    private float timeScale;
    public ShakeData exploisionShake;

    private CharacterMainController _parent;
    private int index = 1;

    public float Damage = 1;

    protected Vector2 direction;

    protected int bounce = 0;
    bool isTrickser = false;
    float timeOutTrickser;

    public GameObject Destroy_Effect;

    public CharacterMainController Parent
    {
        get
        {
            return _parent;
        }
    }

    /// <summary>
    /// Forwards bulletData.canGotCollision as the damage flag, together with the current Speed,
    /// Damage and owner. InitData can still clear the flag when the owner is missing or not a real
    /// player.
    /// </summary>
    public override void InitObjectGiveDamage()
    {
        InitData(typeGiveDamage, bulletData.canGotCollision, Speed, Damage, Parent);
    }

    Collider2D _collider;

    public Collider2D Collider
    {
        get
        {
            if (_collider == null)
            {
                _collider = GetComponent<Collider2D>();
            }
            return _collider;
        }
    }

    /// <summary>
    /// Reads the live Rigidbody velocity rather than the stored aim direction, so physics changes
    /// show up here; returns zero when there is no body.
    /// </summary>
    public Vector2 CurrentDirection()
    {
        if (Body != null)
        {
            return Body.velocity;
        }
        return Vector2.zero;
    }

    private void Start()
    {
    }

    protected float _tempTime = 0;
    float _tempTimeMove;
    protected BaseBullet reflectBullet;

    public virtual void FixedUpdate()
    {
        if (gameObject.activeSelf)
        {
            if (AutoDel)
            {
                // On expiry the timer is parked at MzU.StopValue. AOE bullets then go through
                // their AOE handler with a null collider, so any override of OnBulletAOECollision
                // must accept null.
                if (MzU.ManualCountdown(ref _tempTime, 0) == 1)
                {
                    _tempTime = MzU.StopValue;
                    if (AutoDel)
                    {
                        if (bulletType == BULLET_TYPE.AOE)
                        {
                            OnBulletAOECollision(null);
                        }
                        else
                        {
                            DestroyBullet();
                        }
                    }
                }
                else
                {
                    if (bulletData.canScale)
                    {
                        transform.localScale += (Vector3)Vector2.one * Time.deltaTime;
                    }
                }

                if (MzU.ManualCountdown(ref _tempTimeMove, 0) == 1)
                {
                    _tempTimeMove = MzU.StopValue;
                }
            }

            if (UpdateVeloc)
            {
                transform.position += (Vector3)direction * Speed * Time.deltaTime;
            }

            // Trickser mode flips index roughly every timeTrickerDefault seconds, so with 0.1 the
            // first child sprite alternates between white and yellow about ten times a second.
            if (isTrickser)
            {
                if (timeOutTrickser > 0)
                {
                    timeOutTrickser -= Time.deltaTime;
                }
                else
                {
                    timeOutTrickser = timeTrickerDefault;
                    index = -index;
                    GetComponentInChildren<SpriteRenderer>().color = index > 0 ? color : colorTricker;
                }
            }
        }
    }

    /// <summary>
    /// Replaces this bullet with a fresh one from the original shooter's equipped ammo: a bullet on
    /// layer 9 uses the ammo's enemy prefab, and any other layer uses the player prefab. The new
    /// bullet keeps this bullet's position, scale and rotation and a copy of its data. It is owned
    /// by the reflecting controller and fired along newDirection, and then this instance returns to
    /// the pool.
    /// </summary>
    public virtual void Reflect(Vector3 newDirection, CharacterMainController controller)
    {
        Debug.Log("REFLECT");
        var weaponController = Parent.GetComponent<CharacterWeaponController>();

        var currentAmmo = weaponController.GetCurrentAmmor();

        reflectBullet = gameObject.layer == 9 ? currentAmmo.bulletEnemyPrefab : currentAmmo.bulletPlayerPrefab;
        var bullet = SimplePool.Spawn<BaseBullet>(reflectBullet);
        bullet.transform.position = transform.position;
        bullet.transform.localScale = transform.localScale;
        bullet.transform.localEulerAngles = transform.localEulerAngles;

        var data = new BulletData(bulletData.bulletType, bulletData.canGotCollision,
                                    bulletData.canScale, bulletData.speed,
                                    bulletData.targetTimeLife, bulletData.timeLife,
                                    bulletData.damage, bulletData.size, bulletData.radius,
                                    bulletData.percentOvertime, bulletData.tickRate, bulletData.tickCount,
                                    bulletData.spreadCount, bulletData.spreadLifeTime, bulletData.maxBounce, bulletData.bonusTimeBounce
                                    , bulletData.spreadAngle, bulletData.ammoDelay
                                    );

        // Init must run before DoShot so that Speed is already set when DoShot assigns the
        // velocity.
        bullet.Init(controller, data, exploisionShake);
        bullet.DoShot(newDirection);

        SimplePool.Despawn(this.gameObject);
    }

    /// <summary>
    /// Pooled instances are re-enabled for reuse, so the bounce count is reset here, and for
    /// AutoDel bullets the lifetime is reset too. Init, if called afterwards, overwrites the
    /// lifetime from bulletData.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (AutoDel)
        {
            _tempTime = AutoDel_Time;
        }
        bounce = 0;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Damage comes before the owner check below, which only guards collision handling. AOE
        // bullets never deal damage on contact here.
        if (bulletType != BULLET_TYPE.AOE)
        {
            GiveDamageToCollider(collision);
        }

        if (_parent != null)
        {
            if (collision.gameObject == _parent.gameObject)
                return;
        }

        OnBulletCollision(collision);
    }

    /// <summary>
    /// Cant seperate logic for bullets
    /// </summary>
    /// <param name="collision"></param>
    public virtual void OnBulletCollision(Collider2D collision)
    {
        if (!bulletData.canGotCollision)
        {
            return;
        }

        // A collider carrying a Reflection component takes over the bullet, unless this object is
        // an AOE explosion; HurlBullet.Explose marks its spawn as AOE_EXPLOSION.
        if (collision.GetComponent<Reflection>() != null && typeGiveDamage != GIVE_DAMAGE_TYPE.AOE_EXPLOSION)
        {
            Debug.Log("Get Collision with reflection");
            collision.GetComponent<Reflection>().RefectionBullet(this);
            return;
        }
        switch (bulletType)
        {
            case BULLET_TYPE.NORMAL:
                OnBulletNormalCollision(collision);
                break;
            case BULLET_TYPE.AOE:
                OnBulletAOECollision(collision);
                break;
            case BULLET_TYPE.BOUNCE_ENEMY:
                OnBulletBounceEnemyCollision(collision);
                break;
            case BULLET_TYPE.BOUNCE_WALL:
                OnBulletBounceWallCollision(collision);
                break;
            case BULLET_TYPE.DELAY:
                OnBulletDelayCollision(collision);
                break;
            case BULLET_TYPE.OVERTIME:
                OnBulletOverTimeCollision(collision);
                break;
            case BULLET_TYPE.PENATRATE:
                OnBulletPenetrateCollision(collision);
                break;
            case BULLET_TYPE.SPREAD:
                OnBulletSpreadCollision(collision);
                break;
            default:
                break;
        }
    }

    protected virtual void OnBulletSpreadCollision(Collider2D collision)
    {
    }

    protected virtual void OnBulletPenetrateCollision(Collider2D collision)
    {
    }

    protected virtual void OnBulletOverTimeCollision(Collider2D collision)
    {
    }

    protected virtual void OnBulletBounceWallCollision(Collider2D collision)
    {
    }

    protected virtual void OnBulletBounceEnemyCollision(Collider2D collision)
    {
    }

    /// <summary>
    /// Default AOE and NORMAL handling ends the bullet on its first handled contact. The other
    /// types do nothing unless a subclass overrides their handler.
    /// </summary>
    protected virtual void OnBulletAOECollision(Collider2D collision)
    {
        DestroyBullet();
    }

    void OnBulletNormalCollision(Collider2D collision)
    {
        DestroyBullet();
    }

    protected virtual void GiveDamageToCollider(Collider2D collision)
    {
        // Only a BaseHealth on the collided GameObject itself is hit. The amount is the runtime
        // Damage field, which Init and ChangeDamage set.
        BaseHealth health = collision.gameObject.GetComponent<BaseHealth>();
        if (health != null)
        {
            health.TakeDamage(Damage, this);
        }
    }

    protected virtual void OnBulletDelayCollision(Collider2D collision)
    {
    }

    public virtual void DestroyBullet()
    {
        if (Destroy_Effect != null)
        {
            Destroy_Effect.transform.localScale = transform.localScale;
            SimplePool.Spawn(Destroy_Effect, transform.position, Quaternion.identity);
        }

        if (_parent != null && _parent.isMainPlayer && exploisionShake.Duration > 0)
        {
            GameManager.Instance.camShake.Shake(exploisionShake.Duration, exploisionShake.Strength, 10, 0.1f);
        }

        // An owned bullet is handed back through the owner's DespawnBullet. An unowned one is
        // detached from its parent and returned to the pool directly.
        if (_parent != null)
        {
            _parent.DespawnBullet(gameObject);
        }
        else
        {
            transform.parent = null;
            SimplePool.Despawn(this.gameObject);
        }
    }

    /// <summary>
    /// parent must be non-null. The bullet's layer follows the owner's: owner layer 8 gives 9 and
    /// owner layer 11 gives 14; any other owner layer leaves the bullet's layer unchanged.
    /// </summary>
    public void Init(CharacterMainController parent)
    {
        _parent = parent;

        if (_parent.gameObject.layer == 8)
        {
            gameObject.layer = 9;
        }
        else if (_parent.gameObject.layer == 11)
        {
            gameObject.layer = 14;
        }
    }

    /// <summary>
    /// Copies speed, lifetime and damage into the runtime fields and restarts the lifetime
    /// countdown. With ScaleWhenSpawn the bullet starts at zero scale; with the default
    /// timeScaleDefault of 0.2 it waits 0.1 s, then grows linearly over 0.1 s to size *
    /// GameConst.BULLET_SCALE. InitObjectGiveDamage runs last so it sees the copied Speed and
    /// Damage.
    /// </summary>
    public virtual void Init(CharacterMainController parent, BulletData bulletData, ShakeData exploisionShakeData)
    {
        Init(parent);
        this.bulletData = bulletData;
        Speed = bulletData.speed;
        AutoDel_Time = bulletData.timeLife;
        Damage = bulletData.damage;
        exploisionShake = exploisionShakeData;
        _tempTime = AutoDel_Time;
        if (ScaleWhenSpawn)
        {
            transform.localScale = Vector3.zero;
            transform.DOScale((Vector3.one)*bulletData.size * GameConst.BULLET_SCALE, this.timeScaleDefault / 2).SetDelay(this.timeScaleDefault / 2).SetAutoKill(true).SetEase(Ease.Linear);
        }
        InitObjectGiveDamage();
    }

    /// <summary>
    /// Can separated logic here for different types of bullet
    /// </summary>
    /// <param name="direction"></param>
    public virtual void Shot(Vector3 direction)
    {
        DoShot(direction);
    }

    /// <summary>
    /// Aims along dir rotated by angleBonus degrees. For example, dir (1,0) with 15 gives a
    /// rotation of 15 and direction = transform.right ≈ (0.966, 0.259). Velocity is set only when
    /// Speed is positive and a Rigidbody exists.
    /// </summary>
    public virtual void ShotWithAngle(Vector3 dir, float angleBonus)
    {
        direction = dir.normalized;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + angleBonus;
        transform.localEulerAngles = new Vector3(0, 0, angle);
        direction = transform.right.normalized;
        if (Speed > 0 && Body != null)
        {
            Body.velocity = direction * Speed;
        }
    }

    /// <summary>
    /// dir (0,2) normalizes to (0,1), so Atan2 gives 90 degrees of z rotation and the velocity
    /// becomes (0, Speed).
    /// </summary>
    protected void DoShot(Vector3 dir)
    {
        direction = dir.normalized;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.localEulerAngles = new Vector3(0, 0, angle);
        if (Speed > 0 && Body != null)
        {
            Body.velocity = direction * Speed;
        }
    }

    /// <summary>
    /// Fires like DoShot, then moves the bullet ahead by the distance travelled during delayTime,
    /// read as TimeSpan ticks of 100 ns. For example, 5,000,000 ticks is 0.5 s, so a velocity of
    /// (10,0) moves the bullet 5 units. Without a Rigidbody no catch-up is applied.
    /// </summary>
    public void ShotWithDelay(Vector3 dir, long delayTime)
    {
        direction = dir.normalized;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.localEulerAngles = new Vector3(0, 0, angle);
        if (Speed > 0 && Body != null)
        {
            Body.velocity = direction * Speed;
        }

        TimeSpan time = TimeSpan.FromTicks(delayTime);
        double seconds = time.TotalSeconds;

        if (Body != null)
        {
            transform.position = transform.position + new Vector3(Body.velocity.x * (float)seconds, Body.velocity.y * (float)seconds, 0);
        }
    }

    public void ChangeDamage(float damage)
    {
        Damage = damage;
    }

    public void SetTrickser()
    {
        isTrickser = true;
    }

    private void OnDisable()
    {
        isTrickser = false;
        if (GetComponentInChildren<SpriteRenderer>() != null)
            GetComponentInChildren<SpriteRenderer>().color = color;
    }
}
