using UnityEngine;

public class TestMoving : MonoBehaviour
{
    public Vector3 speed;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Scaled by deltaTime, so speed is in units per second.
        transform.position+= speed * Time.deltaTime;
    }
}
