/*
 * Each MoveTranslate call steps the GameObject straight toward a point by speed times the frame
 * time; Start caches the Rigidbody2D.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    public float speed;
    public Transform target;
    Rigidbody2D characterBody;
    Vector3 _target;

    public Transform tata;
    void Start()
    {
        characterBody = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
    }

    public bool useVelocity = true;
    
    public void MoveTranslate(Vector3 target)
    {
        // Zeroing physics velocity leaves the translate as the only motion.
        if (characterBody.velocity != Vector2.zero) characterBody.velocity = Vector2.zero;

        // Matching z keeps the step in the object's plane, e.g. target (3,4,5) from the origin
        // steps along (0.6,0.8,0).
        target.z = transform.position.z;

                transform.Translate((target - transform.position).normalized * speed * Time.deltaTime, Space.World);

        // dr and ds are recomputed after the move just for the log line.
        Vector3 dr = (target - transform.position).normalized;
        Vector3 ds = (target - transform.position).normalized * speed * Time.deltaTime;
        Debug.Log("move:speed0= " + dr + "_Speed1=_" + ds +".value " + ds.magnitude+"__deltaTime:"+Time.deltaTime);

    }

    public void MoveBody(Vector3 directionMove)
    {
    }
}
