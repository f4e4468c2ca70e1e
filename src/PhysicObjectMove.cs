/*
 * Each frame, turns the image object to face the Rigidbody2D's current velocity, offset by
 * bonusAngle, and does nothing if no Rigidbody2D is attached.
 */
using UnityEngine;

public class PhysicObjectMove : MonoBehaviour {
    public Vector2 speed;
    public GameObject image;
    public float bonusAngle = 0;
    Rigidbody2D physicBody = null;
    public Vector2 currentSpeed;
    float angle;

    void Start() {
        physicBody = GetComponent<Rigidbody2D>();
    }

    void Update() {
        if (physicBody != null) {
            currentSpeed = physicBody.velocity;
            // Velocity direction minus the body's own z rotation. For example, velocity (0,1)
            // gives 90, and a body rotated 30 leaves a local angle of 60.
            angle = Mathf.Atan2(currentSpeed.y, currentSpeed.x) * Mathf.Rad2Deg + bonusAngle - physicBody.transform.localEulerAngles.z;
            image.transform.localEulerAngles = new Vector3(0, 0, angle);
        }
    }
}
