/*
 * Holds the offset, size and camera shared by the on-screen controls, and the private Init passes
 * the same offset and size to both the joypad and the fire controller. Nothing in this class calls
 * Init.
 */
using UnityEngine;

public class ControllerManager : MonoBehaviour
{
    public Vector2 controllerSize;
    public Vector2 controllerOffset;
    public Camera controllerCam;

    public bool isTouchMoving;

    public bool isTouchFiring;
    public JoypadController joyPadController;
    public ButtonFireController buttonFireController;

    private void Init()
    {

        joyPadController.InitController(controllerOffset, controllerSize);
        buttonFireController.InitController(controllerOffset, controllerSize);
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {


    }
}
