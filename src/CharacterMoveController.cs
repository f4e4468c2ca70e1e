/*
 * Moves a 2D character, either by setting its Rigidbody2D velocity or by translating it toward a
 * point. Before each move, CheckDirection raycasts against blocking layers and clears any axis
 * that is blocked. The position's z is copied from y so that depth follows vertical position. The
 * canMove flag and the freeze, shock and stun flags gate every player-driven move. Dash, knockback
 * and auto-move clear canMove and drive the velocity themselves, and the dash and knockback
 * coroutines restore it afterwards. Update also spawns foot smoke at a fixed interval while the
 * character moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterMoveController : CharacterComponent
{
    /// <summary>
    /// With Alway, Update calls UpdateLayer every frame. With OnMove, only Move calls it, and only
    /// when the filtered direction is nonzero.
    /// </summary>
    public enum UpdateLayerMode
    {
        Alway,
        OnMove
    }

    public float timeSpawnSmoke;
    /// <summary>
    /// Counts down from timeSpawnSmoke. A new smoke puff can spawn only after it reaches zero.
    /// </summary>
    private float timeOut;


    public float baseSpeed;
    /// <summary>
    /// The working speed. SetSpeed, ChangeBaseSpeed and ChangeBaseSpeedValue reset it to baseSpeed,
    /// while SpeedUp scales both.
    /// </summary>
    public float speed;



    public SpriteRenderer objectMoveDirection;
    public GameObject objectRuneTaker;


    private CharacterMainController mainController;

    /// <summary>
    /// Whether this hero being shock
    /// </summary>
    public bool isShock;

    /// <summary>
    /// Whether this hero being ice
    /// </summary>
    public bool isFreeze;

    /// <summary>
    /// Whether this hero being stunned
    /// </summary>
    public bool isStun;

    /// <summary>
    /// Looks up the component on first access and caches it.
    /// </summary>
    public CharacterMainController MainController {
        get {
            if (mainController == null)
            {
                mainController = GetComponent<CharacterMainController>();
            }

            return mainController;
        }
    }

    /// <summary>
    /// 能不能移动
    /// </summary>
    [HideInInspector]
    public bool _canMove = true;
    public bool canMove {
        get { return _canMove; }
        set { _canMove = value; }
    }
    public bool canLookonMove;

    /// <summary>
    /// cache the character's rigidbody 
    /// </summary>
    private Rigidbody2D characterBody;

    /// <summary>
    /// Directions is caculated depends on when move joystick
    /// </summary>
    public Vector3 directionMove;

    /// <summary>
    /// Directions is caculated depends on when move joystick
    /// </summary>
    private Vector3 directionLastMove;

    /// <summary>
    /// direction * speed
    /// </summary>
    private Vector3 currentPos;

	[SerializeField]
	public BoxCollider2D colliderMove;
    /// <summary>
    /// Awake overwrites this and colliderSize from colliderMove, using only localScale.x for both
    /// axes.
    /// </summary>
    public Vector2 raycastPos;
	public Vector2 colliderSize;
	public LayerMask layerNoMove;
   public float raycastLength = 0.5f;
    
	public UpdateLayerMode updateLayerMode = UpdateLayerMode.OnMove;

    private Renderer[] renders;

    private float angleMove;

    private Vector3 _checkingDirection;

    private Vector3 dir;

    private System.Action KnockbackEffect;
    private Coroutine knockBackRoutine;
    /// <summary>
    /// colliderMove must be assigned here. Example: offset (0, 0.2), size (0.4, 0.6) and scale 2
    /// give raycastPos (0, 0.4) and colliderSize (0.8, 1.2).
    /// </summary>
    void Awake()
    {
        characterBody = GetComponent<Rigidbody2D>();
        raycastPos = colliderMove.offset* transform.localScale.x;
        colliderSize = colliderMove.size* transform.localScale.x;

        speed = baseSpeed;
    }

    // Use this for initialization
    void Start()
    {
        UpdateLayer();
    }

    // Update is called once per frame
    void Update()
    {
        // update layer priority
        if (updateLayerMode == UpdateLayerMode.Alway)
        {
            UpdateLayer();
        }

        // move
        if (timeOut > 0)
        {
            timeOut -= Time.deltaTime;
        }
        else if (directionMove != Vector3.zero && speed != 0)
        {
            // The smoke spawns 0.15 units behind the direction circle, opposite the move
            // direction. It spawns only while the renderers are active, but the timer restarts
            // either way.
            timeOut = timeSpawnSmoke;
            if (MainController.RendersController.isActive)
            {
                GameObject footSmoke = SimplePool.Spawn(Singleton<IngamePoolObject>.Instance.footSmoke, objectMoveDirection.transform.position - directionMove.normalized * 0.15f, Quaternion.identity, true);
            }
        }

    }

    public bool CanUseSkill(){
        return !(isFreeze || isShock || isStun);
    }

    public void SetSpeed(float speed)
    {
        baseSpeed = speed;
        this.speed = baseSpeed;
    }

    /// <summary>
    /// A side that matches none of the three cases leaves the circle sprite null.
    /// </summary>
    public void SetDirectionCircle(CHARACTER_SIDE side)
    {
        Sprite sprite = null;
        if (side == CHARACTER_SIDE.SELF)
        {
            sprite = GameConfigurations.Instance.playerCircle;
        }
        else if (side == CHARACTER_SIDE.ALLY)
        {
            sprite = GameConfigurations.Instance.allyCircle;
        }
        else if (side == CHARACTER_SIDE.ENEMY)
        {
            sprite = GameConfigurations.Instance.enemyCircle;
        }

        objectMoveDirection.sprite = sprite;
    }

    /// <summary>
    /// Move character towards the target
    /// </summary>
    /// <param name="target">Target.</param>
    public void MoveTranslate(Vector3 target)
    {
        if (!canMove)
        {
            return;
        }

        if (isFreeze || isShock || isStun)
        {
            return;
        }

        // Any leftover body velocity is cleared so it does not add to the translation below.
        if (characterBody.velocity != Vector2.zero)
        {
            characterBody.velocity = Vector2.zero;
        }

        if (canLookonMove)
        {
            CharacterController.LookAt2D(target);
        }

        dir = (target - transform.position).normalized;
        dir.z = 0;
        directionMove = CheckDirection(dir);
        directionLastMove = directionMove;
        // Matching z keeps the direction toward the target flat before it is normalized.
        target.z = transform.position.z;
        // Translates toward the target through the wall check, so a wall limits this step.
        transform.Translate(CheckDirection((target - transform.position).normalized) * speed * Time.deltaTime);
    }

    /// <summary>
    /// Move character in the direction
    /// </summary>
    /// <param name="direction">Direction.</param>
    public void Move(Vector3 direction , bool changeVelocity = true, bool onlyUpdateIfHaveMove = false)
    {
        // Returning early leaves the current velocity untouched, so a dash or knockback velocity
        // keeps running.
        if (!canMove)
        {
            return;
        }

        if (isFreeze || isShock || isStun)
        {
            return;
        }
        direction.z = 0;

        directionMove = direction;
        directionMove = CheckDirection(direction);

        // When the wall check blocks every axis, this early return also skips zeroing the
        // velocity.
        if (onlyUpdateIfHaveMove && directionMove == Vector3.zero)
        {
            return;
        }
        
        if (canLookonMove && direction != Vector3.zero)
        {
            CharacterController.LookAt2D(transform.position + directionMove);
        }

        if (directionMove != Vector3.zero)
        {
            // With changeVelocity false, the facing, layer and circle are still updated, but the
            // body keeps whatever velocity it already has.
            if (changeVelocity)
            {
                characterBody.velocity = directionMove * speed;
            }
            if (updateLayerMode == UpdateLayerMode.OnMove)
            {
                UpdateLayer();
            }
            // Rotate background circle
            angleMove = Mathf.Atan2(directionMove.y, directionMove.x) * 180 / Mathf.PI;
            if (objectMoveDirection != null)
            {
                objectMoveDirection.transform.localEulerAngles = new Vector3(50, 0, angleMove);
            }
            directionLastMove = directionMove;
        }
        else
        {
            // A zero direction stops the body whether or not changeVelocity is set.
            characterBody.velocity = Vector2.zero;
        }
    }

    /// <summary>
    /// Casts four rays. Two start at the box's left and right edge midpoints and run vertically
    /// along the sign of the move's y; two start at the bottom and top edge midpoints and run
    /// horizontally along the sign of the move's x. Each ray reaches 0.1 past the box edge. A hit
    /// on layerNoMove clears that axis, and the result is renormalized. Sliding along a wall
    /// therefore keeps full speed: (0.7, 0.7) blocked on y becomes (1, 0). A disabled collider
    /// returns the input unnormalized.
    /// </summary>
    public Vector3 CheckDirection(Vector3 direction)
    {
        if (colliderMove != null)
        {
            if (!colliderMove.enabled)
            {
                return direction;
            }
            // With colliderSize (0.8, 1.2), these rays start 0.4 to each side of the box centre
            // and are 0.7 long.
            if(Physics2D.Raycast((Vector2)transform.position + raycastPos + new Vector2(- colliderSize.x / 2, 0), new Vector2(0,direction.y), colliderSize.y /2 + 0.1f , (int) layerNoMove).collider != null)
            {
                direction.y = 0;
            }
			else if(Physics2D.Raycast((Vector2)transform.position  + raycastPos + new Vector2( colliderSize.x / 2, 0), new Vector2(0,direction.y), colliderSize.y /2 + 0.1f , (int) layerNoMove).collider != null)
            {
                direction.y = 0;
            }


			if(Physics2D.Raycast((Vector2)transform.position + raycastPos + new Vector2( 0, - colliderSize.y / 2), new Vector2(direction.x,0), colliderSize.x /2 + 0.1f , (int) layerNoMove).collider != null)
            {
                direction.x = 0;
            }
			else if(Physics2D.Raycast((Vector2)transform.position + raycastPos + new Vector2( 0,  colliderSize.y / 2), new Vector2(direction.x,0), colliderSize.x /2 + 0.1f , (int) layerNoMove).collider != null)
            {
                direction.x = 0;                
            }
        }

        return direction.normalized;
    }

    public Vector3 getCurrentDirection()
    {
        return directionMove;
    }

    public Vector3 getLastDirection()
    {
        return directionLastMove;
    }

    public void Dash(float time,float speedUp)
    {
        StartCoroutine(IEDash(time,speedUp));
    }

    /// <summary>
    /// Uses the last nonzero move direction, so a dash with no prior movement has zero velocity.
    /// Clearing canMove makes Move ignore input until the timer ends.
    /// </summary>
    IEnumerator IEDash(float time,float speedUp)
    {
        canMove = false;
        characterBody.velocity = directionLastMove * speedUp;
        yield return new WaitForSeconds(time);
        characterBody.velocity = Vector2.zero;
        canMove = true;
    }

    public Vector2 CurrentSpeed()
    {
        return characterBody.velocity;
    }

    /// <summary>
    /// A smaller y gives a smaller z, so depth ordering tracks height on screen.
    /// </summary>
    public void UpdateLayer()
    {
        currentPos = transform.position;
        currentPos.z = currentPos.y;
        transform.position = currentPos;
    }

    /// <summary>
    /// Speed up character
    /// </summary>
    /// <param name="speedConfig">Speed config.</param>
    public void SpeedUp(float speedConfig)
    {
        // Both values are scaled, so a temporary speed change survives. Example: speed 4,
        // baseSpeed 5 and config 1.2 give 4.8 and 6.
        speed = speed * speedConfig;
        //when have upgrade, set new speed for baseSpeed
        baseSpeed = baseSpeed * speedConfig;
    }

    public void StopMove()
    {
        characterBody.velocity = Vector2.zero;
        // Movement stays off until EnableMove or Reset sets canMove again.
        canMove = false;
    }

    /// <summary>
    /// The speed argument is used here, not the field. The direction is not normalized, so its
    /// length scales the velocity.
    /// </summary>
    public void SetAutoMove(Vector2 direction, float speed)
    {
        canMove = false;
        directionMove = direction;
        characterBody.velocity = direction * speed;
        CharacterController.LookAt2D(transform.position + directionMove);
    }

    /// <summary>
    /// Enable moving again
    /// </summary>
    public void EnableMove()
    {  
        canMove = true;
    }
    
    public void KnockBack(float force,Vector2 direction, System.Action effect = null, bool hasStun = true)
    {
        // This is cleared before the freeze check, so a frozen character returns with canMove
        // false until EnableMove or Reset.
        canMove = false;
        if(isFreeze) return;
        KnockbackEffect = effect;
        if (hasStun)
        {
            CharacterController.Stun(0.3f);
        }
        // Set after the stun, which stops the character.
        characterBody.velocity = direction.normalized * force;
        // Coroutines cannot start on an inactive object. In that case nothing restores canMove or
        // stops the velocity.
        if (gameObject.activeSelf)
        {
            // Stopping the pending routine means only the latest knockback's effect runs.
            if (knockBackRoutine != null)
            {
                StopCoroutine(knockBackRoutine);
            }
            knockBackRoutine = StartCoroutine(IEKnockBack(0.3f));
        }
    }

    /// <summary>
    /// Runs the stored effect, then gives control back. A newer knockback replaces an older
    /// pending one, effect and wait.
    /// </summary>
    IEnumerator IEKnockBack(float timeOut)
    {
        yield return new WaitForSeconds(timeOut);
        if (KnockbackEffect!=null)
        {
            KnockbackEffect();
        }
        canMove = true;
        characterBody.velocity = Vector3.zero;
        
    }
    
    public void ChangeBaseSpeed(float config)
    {
        // Any speed-only change is discarded. Example: baseSpeed 5 and config 0.8 set both to 4.
        baseSpeed = baseSpeed * config;
        speed = baseSpeed;
    }

    public void ChangeBaseSpeedValue(float value)
    {
        // Adds to the base and resets speed to it. Example: base 5 and value 1 set both to 6.
        baseSpeed += value;
        speed = baseSpeed;
    }

    /// <summary>
    /// Speed, body velocity and the last move direction keep their values.
    /// </summary>
    public void Reset()
    {
        canMove = true;
        isShock = false;
        isStun = false;
        isFreeze = false;
        directionMove = Vector3.zero;
    }
}
