using System;
using UnityEngine;
using static MzU;

/// <summary>
/// Base bot brain on a character: picks the nearest attack target, moves the character through
/// CharacterMainController.Move (dodge, retreat, chase, ordered moves, random moves) and attacks
/// through AttackTarget at the style's delay.
/// </summary>
public abstract class CharacterAIMainController : MonoBehaviour
{
    public enum RandomMoveType
    {
        OnFree,
        IN_AREA
    }

    public enum AutoMoveToAttackTargetType
    {
        SIMPLE
    }

    const float RANDOM_MOVE_RADIUS = 3;
    const float ARRIVE_DISTANCE = 0.2f;
    const float WANDER_LEG_TIME = 3;

    protected bool _canUpdate = true;
    protected bool _isCapPoint = false;
    public Transform currentAttackTarget;
    public Vector3 position_Init;

    public bool CanMove = true;
    public bool CanUpdateAttack = true;
    public bool CanAutoMove = true;
    public bool canMoveRandom = false;
    public bool canAutoMoveToAttackTarget = true;
    public bool CanAutoMoveAwayFromDamage = false;
    public bool CanAutoMoveAwayWhenLowHP = false;
    public bool CanCaptureObject = false;

    public RandomMoveType randomMoveType = RandomMoveType.OnFree;
    public bool randomMove_useTarget = false;
    public Vector3 randomMove_targetVector;

    public float autoMoveToAttackTargetRange = 25;
    public AutoMoveToAttackTargetType autoMoveToAttackTargetType = AutoMoveToAttackTargetType.SIMPLE;

    public GameUtils.GameActionCallBack OnDisableCallback;
    public BaseHealth.OnTakeDamage OnTakeDamagerCallback;
    public Func<bool> BoolAction_CaptureStartCheck;
    public Func<bool> BoolAction_CaptureEndCheck;

    protected float shotSuccessPercent = 1;
    protected WeltaTro.ValueObject autoAttackDelay = new WeltaTro.ValueObject(0.5f, 1.2f);

    Transform[] _attackTargets = new Transform[0];
    float _temp_autoAttackDelay = StopValue;

    bool _isAutoMove;
    bool _autoMoveLoop;
    Vector3 _autoMoveCenter;
    Vector2 _autoMoveArea;
    Vector3 _autoMovePoint;
    float _temp_wanderLeg = StopValue;

    bool _hasRandomPoint;
    Vector3 _randomMovePoint;
    float _temp_randomMove = StopValue;

    Vector3 _awayDirection;
    float _temp_awayTime = StopValue;

    CharacterMainController _characterController;
    public CharacterMainController CharacterController
    {
        get
        {
            if (_characterController == null)
            {
                _characterController = GetComponent<CharacterMainController>();
            }
            return _characterController;
        }
    }

    protected virtual void Start()
    {
        position_Init = transform.position;
        CharacterController.OnTakeDamageCallBack += OnTakeDamage;
    }

    void OnDisable()
    {
        _isAutoMove = false;
        _hasRandomPoint = false;
        _temp_awayTime = StopValue;
        if (OnDisableCallback != null)
        {
            OnDisableCallback();
        }
    }

    protected virtual void Update()
    {
        if (!_canUpdate)
            return;
        UpdateCapture();
        UpdateAttackTarget();
        UpdateMove();
        UpdateAttack();
    }

    /// <summary>
    /// Starts a capture when allowed and the start check passes; ends it when the end check passes.
    /// </summary>
    void UpdateCapture()
    {
        if (!_isCapPoint)
        {
            if (CanCaptureObject && BoolAction_CaptureStartCheck != null && BoolAction_CaptureStartCheck())
            {
                CapturePoint();
            }
        }
        else if (BoolAction_CaptureEndCheck != null && BoolAction_CaptureEndCheck())
        {
            DiscapturePoint();
        }
    }

    /// <summary>
    /// Keeps the current target while it is active and in vision; otherwise takes the nearest
    /// active target. A target that is down stays current until an active one replaces it.
    /// </summary>
    void UpdateAttackTarget()
    {
        if (currentAttackTarget != null && currentAttackTarget.gameObject.activeInHierarchy && DistanceTo(currentAttackTarget.position) <= GetVisionRange())
            return;
        Transform nearest = currentAttackTarget != null && currentAttackTarget.gameObject.activeInHierarchy ? currentAttackTarget : null;
        float best = nearest != null ? DistanceTo(nearest.position) : float.MaxValue;
        foreach (Transform t in _attackTargets)
        {
            if (t == null || !t.gameObject.activeInHierarchy || t == transform)
                continue;
            float d = DistanceTo(t.position);
            if (d <= best)
            {
                best = d;
                nearest = t;
            }
        }
        if (nearest != null)
            currentAttackTarget = nearest;
    }

    /// <summary>
    /// One move a frame, first match wins: dodge after damage, retreat on low health, chase a
    /// target in vision, ordered move, random move; else stand still. Nothing while CanMove is off, so a skill
    /// that drives the body keeps its velocity.
    /// </summary>
    void UpdateMove()
    {
        if (!CanMove)
            return;

        if (ManualCountdown(ref _temp_awayTime) == (int)ManualCountDownState.RUN)
        {
            CharacterController.Move(_awayDirection);
            return;
        }

        bool isRetreat = CanAutoMoveAwayWhenLowHP && IsLowHP();
        if (isRetreat)
        {
            RunAndWaitForRecoverHP();
        }
        else if (canAutoMoveToAttackTarget && currentAttackTarget != null && DistanceTo(currentAttackTarget.position) <= GetVisionRange() && CanMoveToAttackTarget())
        {
            if (!CanAttackTarget() || DistanceTo(currentAttackTarget.position) > GetAttackRange() * 0.7f)
            {
                if (autoMoveToAttackTargetType != AutoMoveToAttackTargetType.SIMPLE || CharacterController.CheckCanMove(currentAttackTarget.position))
                {
                    MoveToPoint(currentAttackTarget.position);
                    return;
                }
                // A wall is in the way of a straight chase, so the bot falls back to moving at
                // random.
                if (canMoveRandom)
                {
                    UpdateRandomMove();
                    return;
                }
            }
        }

        if ((CanAutoMove || isRetreat) && _isAutoMove)
        {
            // A wander leg also ends when its time is up, as a random move does, so a point the bot
            // can't reach (past the map's walls, in or behind a wall) doesn't hold it.
            if (DistanceTo(_autoMovePoint) > ARRIVE_DISTANCE && !(_autoMoveLoop && ManualCountdown(ref _temp_wanderLeg) == (int)ManualCountDownState.END))
            {
                MoveToPoint(_autoMovePoint);
                return;
            }
            if (_autoMoveLoop)
            {
                _autoMovePoint = RandomPointInArea(_autoMoveCenter, _autoMoveArea);
                _temp_wanderLeg = WANDER_LEG_TIME;
                return;
            }
            _isAutoMove = false;
        }

        if (canMoveRandom)
        {
            UpdateRandomMove();
            return;
        }
        CharacterController.Move(Vector3.zero);
    }

    void UpdateRandomMove()
    {
        if (!_hasRandomPoint || ManualCountdown(ref _temp_randomMove) == (int)ManualCountDownState.END || DistanceTo(_randomMovePoint) <= ARRIVE_DISTANCE)
        {
            Vector3 center = transform.position;
            if (randomMoveType == RandomMoveType.IN_AREA)
            {
                center = position_Init;
            }
            else if (randomMove_useTarget)
            {
                center = randomMove_targetVector;
            }
            _randomMovePoint = RandomPointInArea(center, 2 * RANDOM_MOVE_RADIUS * Vector2.one);
            _temp_randomMove = UnityEngine.Random.Range(1.5f, 3f);
            _hasRandomPoint = true;
        }
        MoveToPoint(_randomMovePoint);
    }

    /// <summary>
    /// Fires at the target each time the attack delay runs out and CanAttackTarget allows it.
    /// </summary>
    void UpdateAttack()
    {
        ManualCountdown(ref _temp_autoAttackDelay);
        if (!CanUpdateAttack || _temp_autoAttackDelay != StopValue)
            return;
        if (currentAttackTarget == null || !currentAttackTarget.gameObject.activeInHierarchy || !CanAttackTarget())
            return;
        AttackTarget();
        _temp_autoAttackDelay = autoAttackDelay.GetValue();
    }

    void MoveToPoint(Vector3 point)
    {
        CharacterController.Move((point - transform.position).GetVector3WithoutZ());
    }

    float DistanceTo(Vector3 point)
    {
        return Vector2.Distance(transform.position, point);
    }

    static Vector3 RandomPointInArea(Vector3 center, Vector2 area)
    {
        return center + new Vector3(UnityEngine.Random.Range(-area.x, area.x), UnityEngine.Random.Range(-area.y, area.y), 0) * 0.5f;
    }

    void OnTakeDamage(float damage, ObjectGiveDamage objectDamage)
    {
        if (OnTakeDamagerCallback != null)
        {
            OnTakeDamagerCallback(damage, objectDamage);
        }
        // Side-steps across the line from the damage source for half a second.
        if (CanAutoMoveAwayFromDamage && objectDamage != null)
        {
            Vector3 from = (transform.position - objectDamage.transform.position).GetVector3WithoutZ().normalized;
            _awayDirection = UnityEngine.Random.value < 0.5f ? new Vector3(-from.y, from.x, 0) : new Vector3(from.y, -from.x, 0);
            _temp_awayTime = 0.5f;
        }
    }

    public void SetRandomMove(bool isActive)
    {
        canMoveRandom = isActive;
        _hasRandomPoint = false;
    }

    public void SetAutoMoveToTarget(bool isActive)
    {
        canAutoMoveToAttackTarget = isActive;
    }

    /// <summary>
    /// Walks to the point and stops there.
    /// </summary>
    public void AutoMove(Vector3 target)
    {
        AutoMoveToZone(target, Vector2.zero);
    }

    /// <summary>
    /// Keeps wandering between random points of the area around the point, a few seconds to each.
    /// </summary>
    public void AutoMoveToAroundPoint(Vector3 point, Vector2 area)
    {
        AutoMoveToZone(point, area);
        _autoMoveLoop = true;
        _temp_wanderLeg = WANDER_LEG_TIME;
    }

    /// <summary>
    /// Walks to one random point of the area around the point and waits there.
    /// </summary>
    public void AutoMoveToZone(Vector3 point, Vector2 area)
    {
        _autoMoveCenter = point;
        _autoMoveArea = area;
        _autoMovePoint = RandomPointInArea(point, area);
        _autoMoveLoop = false;
        _isAutoMove = true;
    }

    public void SetAttackTargets(Transform[] targets)
    {
        _attackTargets = targets;
        currentAttackTarget = null;
        UpdateAttackTarget();
    }

    public void SetCurentAttackTarget(Transform target)
    {
        currentAttackTarget = target;
    }

    public CharacterMainController GetCurrentAttackTargetCharacter()
    {
        if (currentAttackTarget == null)
            return null;
        return currentAttackTarget.GetComponent<CharacterMainController>();
    }

    /// <summary>
    /// The point to aim at: the target itself with shotSuccessPercent chance, else a point beside
    /// it so the shot misses.
    /// </summary>
    public Vector3 GetAttackAIStyleTarget(Vector3 target)
    {
        if (UnityEngine.Random.value <= shotSuccessPercent)
            return target;
        Vector3 dir = (target - transform.position).GetVector3WithoutZ().normalized;
        float side = UnityEngine.Random.Range(1f, 2f) * (UnityEngine.Random.value < 0.5f ? -1 : 1);
        return target + new Vector3(-dir.y, dir.x, 0) * side;
    }

    /// <summary>
    /// Looks for another character's bullet within range that flies toward this bot. Returns the
    /// point range away across its path to dodge to, or Vector3.zero when there is none.
    /// </summary>
    public Vector3 ChekingPlayerBulletAndUpdate(float range)
    {
        foreach (BaseBullet bullet in FindObjectsOfType<BaseBullet>())
        {
            if (bullet.targetCharacter == null || bullet.targetCharacter == CharacterController)
                continue;
            Vector2 toBot = transform.position - bullet.transform.position;
            Vector2 dir = bullet.CurrentDirection();
            if (toBot.magnitude > range || dir == Vector2.zero || Vector2.Dot(dir, toBot) <= 0)
                continue;
            Vector2 side = new Vector2(-dir.y, dir.x).normalized;
            if (Vector2.Dot(side, toBot) < 0)
                side = -side;
            return transform.position + (Vector3)(side * range);
        }
        return Vector3.zero;
    }

    public virtual void SetStyle(AIStyle aiStyle)
    {
        shotSuccessPercent = aiStyle.shotSuccessPercent;
        autoAttackDelay = aiStyle.autoAttackDelay;
        _temp_autoAttackDelay = autoAttackDelay.GetValue();
    }

    public virtual bool IsLowHP()
    {
        return CharacterController.isLowHP();
    }

    /// <summary>
    /// Wanders an area on the far side from the current target.
    /// </summary>
    protected virtual void RunAndWaitForRecoverHP()
    {
        if (currentAttackTarget == null || (_isAutoMove && _autoMoveLoop))
            return;
        Vector3 away = (transform.position - currentAttackTarget.position).GetVector3WithoutZ().normalized;
        AutoMoveToAroundPoint(transform.position + away * GetVisionRange() * 0.5f, 4 * Vector2.one);
    }

    public virtual void CapturePoint()
    {
        _isCapPoint = true;
    }

    public virtual void DiscapturePoint()
    {
        _isCapPoint = false;
        _isAutoMove = false;
    }

    protected virtual bool CanMoveToAttackTarget()
    {
        return currentAttackTarget != null && currentAttackTarget.gameObject.activeSelf;
    }

    /// <summary>
    /// The weapon's reach.
    /// </summary>
    protected virtual float GetAttackRange()
    {
        return CharacterController.WeaponController.currentRange;
    }

    protected virtual float GetVisionRange()
    {
        return autoMoveToAttackTargetRange;
    }

    /// <summary>
    /// In weapon range with nothing blocking the shot.
    /// </summary>
    protected virtual bool CanAttackTarget()
    {
        return CharacterController.CheckCanShootToTarget(currentAttackTarget.position);
    }

    /// <summary>
    /// Aims at the style target (raised by the character offset, like the auto-shoot) and shoots.
    /// </summary>
    protected virtual void AttackTarget()
    {
        Vector3 target = GetAttackAIStyleTarget(currentAttackTarget.position) + new Vector3(0, GameConst.OFFSET_CHARACTER, GameConst.OFFSET_CHARACTER);
        CharacterController.ShootController.ShootTarget(target);
        CharacterController.Shoot();
    }
}
