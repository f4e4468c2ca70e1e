/*
 * Keeps the offset and size of an on-screen fire control. Once InitController runs, it works out
 * the screen's half-width in world units from the camera's orthographic size, and the corner point
 * the control reaches. CheckFire only writes a log line.
 */
using UnityEngine;

public class ButtonFireController : MonoBehaviour
{

    public INPUT inputType;

    public Vector2 controllerOffset;
    public Vector2 controllerSize;

    public Camera cameraController;

    private Vector2 rangeControllerPoint;

    private ControllerManager controllerManager;
    private float screenWidth;

    private void Awake()
    {
        controllerManager = FindObjectOfType<ControllerManager>();
    }
    private void Start()
    {
    }

    public void InitController(Vector2 offset, Vector2 size)
    {
        controllerOffset = offset;
        controllerSize = size;

        // Half-height times the aspect ratio: an orthographic size of 5 on a 1920x1080 screen
        // gives 5 * 1920 / 1080 ≈ 8.89.
        screenWidth = cameraController.orthographicSize * Screen.width / Screen.height;
        rangeControllerPoint = new Vector2(-screenWidth + controllerSize.x, -cameraController.orthographicSize + controllerSize.y);
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void CheckFire()
    {
        Debug.Log("Check Fire");
    }
}
