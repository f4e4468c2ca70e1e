/*
 * Each frame, once the main player's character is found, the stored joystick value becomes a
 * movement direction. When touch aiming is on, one finger is tracked as the fire finger: it aims
 * the gun while held and shoots when released. JoystickValue, OnTouchStart and OnTouchUp feed the
 * stick value and the moving flag, and DisableInput stops all of this processing. In training
 * mode, R refills the ability and every skill.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputController : Singleton<InputController> {
    public float distanceMove;
    public ETCJoystick   joyStickMove;
    public Vector3       startPos;
    private CharacterMainController characterController;
    public bool isMoving;
    public bool isTouchFire;
    public Vector2 moveSize;
    public bool isDisable;
    public Vector2 joystickValue;
    private float vertical;
    private float horizontal;
    private Vector3 direction;
    public bool isUsingMouse;
    /// <summary>
    /// -1 means no finger holds firing; only one fire finger is tracked at a time.
    /// </summary>
    public int lastFingerFireId = -1;
    void Awake()
    {
    }

    void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {		
        // The character is looked up lazily because the player may spawn after this component
        // starts; nothing runs until it exists.
        if(characterController == null && GameManager.Instance.player != null)
        {
            characterController = GameManager.Instance.player.GetComponent<CharacterMainController>();
        }
        if (characterController == null)
        {
            return;
        }

        if(isDisable)
        {
            return;
        }
        if (characterController != null) // Check if player prefab exists or not.
        {
            direction = new Vector3(horizontal, vertical, 0);
            // Dead zone: with distanceMove at 0.2, a stick value of (0.1, 0.1) has a length of
            // about 0.14 and sends zero movement, while (0.3, 0) is normalized to (1, 0, 0).
            if (direction.magnitude >= distanceMove) // Check if joystick drag over the dead zone or not?
            {
                direction = direction.normalized;
                // z copies y, matching the depth rule used when heroes are spawned.
                direction.z = direction.y;
                characterController.Move(direction);
            }
            else
            {
                characterController.Move(Vector3.zero);
            }
            
            if (isUsingMouse &&Input.touchCount > 0 ) // Check player using mouse or touch
            {
                for (int i = 0; i < Input.touches.Length; i++)
                {
                    // A new touch can claim firing only while no finger holds it. A touch that is
                    // not over UI always claims it; a touch over UI claims it only while moving
                    // and below moveSize on both world axes.
                    if (Input.touches[i].phase == TouchPhase.Began && lastFingerFireId == -1)
                    {
                        int fingerId = Input.touches[i].fingerId;
                        if (!EventSystem.current.IsPointerOverGameObject(fingerId))
                        {
                            lastFingerFireId = fingerId;
                        }
                        else if (isMoving)
                        {
                            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.touches[i].position);
                            if (pos.x < moveSize.x && pos.y < moveSize.y)
                            {
                                lastFingerFireId = fingerId;
                            }
                        }
                    }
                    // The touch that claims firing is handled in the same loop pass, so aiming
                    // starts on its first frame. When that touch ends or is cancelled, the slot is
                    // freed and one shot fires at the last aim.
                    if (lastFingerFireId != -1 && Input.touches[i].fingerId == lastFingerFireId)
                    {
                        Touch fireTouch = Input.touches[i];
                        characterController.SetGunPos(Camera.main.ScreenToWorldPoint(fireTouch.position));
                        if (fireTouch.phase == TouchPhase.Ended || fireTouch.phase == TouchPhase.Canceled)
                        {
                            lastFingerFireId = -1;
                            characterController.Shoot();
                            Debug.Log("Shoot");
                        }
                    }
                }
            }
        }
        RefillAllSkillAndAbility();
     }
    /// <summary>
    /// Listen to the event Move
    /// </summary>
    /// <param name="value"></param>
    public void JoystickValue(Vector2 value)
    {
        // Only stores the axes; Update applies them on the next frame, after the dead-zone check.
        joystickValue = value;
        horizontal = value.x;
        vertical = value.y;
    }
    public void OnTouchStart()
    {
        Debug.Log("TouchStart");
        isMoving = true;
    }
    public void OnTouchUp()
    {
        Debug.Log("TouchUp");
        isMoving = false;
    }

    public void RefillAllSkillAndAbility()
    {
        // Only in training mode does pressing R refill the ability button and every skill through
        // GUIManager.
        if(PvPGameConfig.PvP_current_gameMode != null && PvPGameConfig.PvP_current_gameMode.GameMode == PvPManager.PvPGameMode.TRAINING)
        {
            if(Input.GetKeyDown(KeyCode.R))
            {
                GUIManager.Instance.buttonAbility.Refill();
                GUIManager.Instance.buttonSkillManager.RefillAllSkill();
            }
        }
    }

    public void DisableInput()
    {
        isDisable = true;
    }

    public void EnableInput()
    {
        isDisable = false;
    }
}
