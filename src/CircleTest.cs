/*
 * Reads raw axis input and moves Pointer to the point MzU.GetCirclePoints returns for this
 * object's position, a radius of 1 and the input's angle.
 */
using UnityEngine;

public class CircleTest : MonoBehaviour
{
    public GameObject Pointer;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The int cast truncates, so an analog value such as 0.7 becomes 0 and only full presses
        // count.
        var x = (int)Input.GetAxisRaw("Vertical");
        var y = (int)Input.GetAxisRaw("Horizontal");

        if (x != 0)
        {
            if (x > 0)
                x = 1;
            else
                x = -1;
        }
        if (y != 0)
        {
            if (y > 0)
                y = 1;
            else
                y = -1;
        }

        var direction = new Vector3(y, x, 0);

        float rad = Mathf.Atan2(direction.y, direction.x);
        Pointer.transform.position = MzU.GetCirclePoints((Vector2)transform.position, 1, rad);
    }
}
