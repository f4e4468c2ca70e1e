/*
 * Turns touch, mouse or keyboard input into a move direction for the character and moves an
 * on-screen knob to match. Touch and mouse only react to presses within controllerSize of the
 * bottom-left corner of the view. A drag's world-space delta is added to the knob, the knob is
 * clamped to maxDistance, and CheckMoveDirection sends its direction to the character once it
 * passes distanceMove. Keyboard input places the knob straight at the axis direction.
 * InitController has to run before touch or mouse input, since it sets the hit area and the
 * resting position.
 */
using UnityEngine;

public enum TYPE {
    DYNAMIC,
    STATIC
}
public enum INPUT {
    TOUCH,
    KEYBOARD,
    MOUSE
}

public class JoypadController : MonoBehaviour {
    public TYPE typeJoypad;
    public INPUT typeInput = INPUT.KEYBOARD;

    /// <summary>
    /// Dead-zone radius in the knob's local units; a knob offset at or below it sends a zero move.
    /// </summary>
    public float distanceMove = 0.3f;

    public GameObject joypad;
    public GameObject buttonJoypad;
    /// <summary>
    /// Radius the knob offset is clamped to, and the knob distance used for keyboard input.
    /// </summary>
    public float maxDistance = 1.25f;

    /// <summary>
    /// originPos is where the pad rests; startPos is the last cursor point, so each mouse frame
    /// only adds the movement since the previous frame.
    /// </summary>
    private Vector3 originPos, startPos, currentPos, vectorDistance;
    /// <summary>
    /// isButtonClick tracks a mouse press that began inside the hit area; isTouchDown tracks a
    /// finger that has grabbed the pad.
    /// </summary>
    private bool isButtonClick, isTouchDown;
    private float distance;
    
    public bool isTouch = false;
    public bool isUsingKeyboard = false;
    public float touchScale = 0.5f;
    /// <summary>
    /// Copy of the finger that grabbed the pad; its fingerId is used to find the same finger in
    /// later frames.
    /// </summary>
    private Touch touch;

    // Setup controller
    private float screenWidth;
    private Vector2 controllerStartPos;
    public Vector2 controllerOffSet;
    public Vector2 controllerSize;

    private ControllerManager controllerManager;
    private CharacterMainController character;
    public Camera camera;
    /// <summary>
    /// True during a frame in which the grabbing finger is still down, which decides between moving
    /// and resetting.
    /// </summary>
    private bool ok = false;

    private void Awake() {
        originPos = transform.position;
        controllerManager = FindObjectOfType<ControllerManager>();
        character = FindObjectOfType<CharacterMainController>();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    public void InitController (Vector2 offset, Vector2 size) {
        controllerOffSet = offset;
        controllerSize = size;
        // Half the view width in world units: orthographicSize is half the height, scaled by the
        // aspect ratio. A size of 5 at 1920x1080 gives 8.89.
        screenWidth = camera.orthographicSize * Screen.width / Screen.height;
        // Centres the pad inside its box, offset from the bottom-left corner. With screenWidth
        // 8.89, size 5, offset (1,1) and box (3,3), the pad rests at (-6.39,-2.5,0).
        originPos = transform.position = new Vector3(
            -screenWidth + controllerOffSet.x + controllerSize.x / 2,
            -camera.orthographicSize + controllerOffSet.y + controllerSize.y / 2,
            0
        );
        // Bottom-left corner of the view, worked out from the camera size alone; every hit test
        // measures from here.
        controllerStartPos = new Vector2(-screenWidth, -camera.orthographicSize);
    }

    // Update is called once per frame
    void Update()
    {
        if (typeInput == INPUT.TOUCH) { 
	        if (Input.touchCount > 0 ) {
                ok = false;
                for (int i = 0; i < Input.touchCount; i++) {
                    Vector2 pos = Input.touches[i].position;
                    Vector3 currentPos = camera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, camera.nearClipPlane));
                    Vector3 vecTemp = currentPos - (Vector3) controllerStartPos;
                    // Follows the finger that grabbed the pad and refreshes the stored Touch, so
                    // its deltaPosition is current, until that finger ends or is cancelled.
                    if (isTouchDown && Input.touches[i].fingerId == touch.fingerId && Input.touches[i].phase != TouchPhase.Ended && Input.touches[i].phase != TouchPhase.Canceled) {
                        ok = true;
                        touch = Input.touches[i];
                    }
                    // A new touch in the hit area can grab the pad only if no finger holds it
                    // already; a second finger landing there is ignored.
                    if (Mathf.Abs(vecTemp.x) < controllerSize.x && Mathf.Abs(vecTemp.y) < controllerSize.y && Input.touches[i].phase == TouchPhase.Began) {
                        Debug.Log("OK");
                        if (!isTouchDown) {
                            ok = true;
                            isTouchDown = true;
                            touch = Input.touches[i];
                            controllerManager.isTouchMoving = true;
                            // A DYNAMIC pad jumps under the finger, keeping its own z, and its
                            // knob is recentred.
                            if (typeJoypad == TYPE.DYNAMIC) {
                                currentPos.z = transform.position.z;
                                transform.position = currentPos;
                                buttonJoypad.transform.localPosition = new Vector3(0, 0, -1) ;
                            } else {
                                // A STATIC pad stays at originPos; only the press offset is
                                // stored.
                                vectorDistance = currentPos - originPos;
                                vectorDistance.z = 0;
                                startPos = originPos;
                            }
                        }
                    }
                }
                // ok is rebuilt from scratch every frame and is set while the touch that grabbed
                // the pad is still held, so movement here lasts until that touch ends.
                if (ok) {
                    Debug.Log("Move");
                    // The pixel delta is converted to world units, matching the mouse path.
                    Vector2 dis = camera.ScreenToWorldPoint(touch.position) - camera.ScreenToWorldPoint(touch.position - touch.deltaPosition);
                    OnMove(dis);
                } else {
                    // No finger holds the pad this frame, so the pad and knob go back to rest.
                    buttonJoypad.transform.localPosition = new Vector3(0, 0, -1);
                    isTouchDown = false;
                    transform.position = originPos;
                    controllerManager.isTouchMoving = true;
                }
            } else {
                // With no touches at all, the character is also sent a zero move so it stops.
                buttonJoypad.transform.localPosition = new Vector3(0, 0, -1);
                character.Move(Vector3.zero, true, false);
                ok = false;
                isTouchDown = false;
                transform.position = originPos;
                controllerManager.isTouchMoving = true;
            }
        } else if (typeInput == INPUT.MOUSE) {
            // A press only counts when it starts inside the hit area; DYNAMIC pads jump to the
            // press point.
            if (Input.GetMouseButtonDown(0)) {
                startPos = camera.ScreenToWorldPoint(Input.mousePosition);
                Vector3 vecTemp = startPos - (Vector3) controllerStartPos;
                if (Mathf.Abs(vecTemp.x) < controllerSize.x && Mathf.Abs(vecTemp.y) < controllerSize.y) {
                    isButtonClick = true;
                    if (typeJoypad == TYPE.DYNAMIC) {
                        startPos.z = transform.position.z;
                        transform.position = startPos;
                        buttonJoypad.transform.localPosition = new Vector3(0, 0, -1) ;
                    } else {
                        currentPos = camera.ScreenToWorldPoint(Input.mousePosition);
                        vectorDistance = currentPos - originPos;
                        vectorDistance.z = 0;
                        startPos = originPos;
                    }
                }
            }
            // Each held frame adds the cursor movement since the last frame, as startPos advances
            // to currentPos. A move from (-7,-3) to (-6.8,-3) adds (0.2,0) to the knob.
            if (Input.GetMouseButton(0) && isButtonClick) {
                currentPos = camera.ScreenToWorldPoint(Input.mousePosition);
                vectorDistance = currentPos - startPos;
                vectorDistance.z = 0;
                startPos = currentPos;
                OnMove(vectorDistance);
            }
            // Releasing the button resets the pad and knob and stops the character.
            if (Input.GetMouseButtonUp(0)) {
                transform.position = originPos;
                buttonJoypad.transform.localPosition = new Vector3(0, 0, -1);
                isButtonClick = false;
                character.Move(Vector3.zero, true, false);
            }
        } else {
            // Keyboard input skips the hit area. The axes are normalised so diagonals are not
            // longer, and zero input gives a zero vector. The knob sits at full maxDistance and
            // the character is moved every frame.
            float horizontal = Input.GetAxis("Horizontal");
            float vertical = Input.GetAxis("Vertical");
            Vector3 vecDirection = new Vector3(horizontal, vertical, 0);
            vecDirection = vecDirection.normalized;
            buttonJoypad.transform.localPosition = vecDirection * maxDistance;
            character.Move(vecDirection, true, false);
        }
    }
    /// <summary>
    /// Adds the delta to the knob and clamps it to the circle. With the knob at (1,0), a delta of
    /// (0.5,0) and maxDistance 1.25, the result (1.5,0) becomes (1.25,0). The knob's z is set to 0
    /// here, where resets use -1.
    /// </summary>
    void OnMove (Vector2 distance) {
        Vector3 pos = buttonJoypad.transform.localPosition + new Vector3(distance.x, distance.y, 0); 
        pos.z = 0;
        if (pos.magnitude > maxDistance) {
            pos = pos.normalized * maxDistance;
        }
        buttonJoypad.transform.localPosition = pos;
        CheckMoveDirection();
        GetRotation();
    }

    void OnStopMove () {

    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset; here it recentres the
    /// knob.
    /// </summary>
    void Reset () {
        buttonJoypad.transform.localPosition = new Vector3(0, 0, -1);
    }

    /// <summary>
    /// Recomputes the corner because InitController may not have run in the editor, then draws the
    /// hit area as a box of controllerSize from that corner.
    /// </summary>
    void OnDrawGizmos() {
        screenWidth = camera.orthographicSize * Screen.width / Screen.height;
        controllerStartPos = new Vector2(-screenWidth, -camera.orthographicSize);
		Gizmos.color = Color.green;
        Gizmos.DrawWireCube(controllerStartPos + controllerSize / 2, controllerSize);
    }

    /// <summary>
    /// With distanceMove 0.3, a knob at (0.2,0.1) has magnitude 0.22 and sends a zero move; a knob
    /// at (0.6,0) sends (1,0).
    /// </summary>
    void CheckMoveDirection () {
        Vector3 transformPos = buttonJoypad.transform.localPosition;
        transformPos.z = 0;
        if (transformPos.magnitude > distanceMove) {
            character.Move(transformPos.normalized, true, false);
            return;
        } else {
            character.Move(Vector3.zero, true, false);
        }
    }

    /// <summary>
    /// Knob angle in degrees from the +x axis; a knob at (0,1) gives 90.
    /// </summary>
    void GetRotation () {
        Vector3 transformPos = buttonJoypad.transform.localPosition;
        transformPos.z = 0;
        float rotation = Mathf.Atan2(transformPos.y, transformPos.x) * 180 / Mathf.PI;
    }
}
