/*
 * Moves a projectile along a point path with a speed-based linear DOTween DOPath, turns it each
 * frame while the tween plays, and returns it to SimplePool when the path ends.
 */
using DG.Tweening;
using UnityEngine;

public class BulletHurl : MonoBehaviour
{
    public float speed;
    public float bonusAngle;
    public float speedRotate;

    public bool autoRotate;
    public bool lookAtPath;

    private Tween tween;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    Vector3 lastPos;
    Vector3 currentPos;
    Vector3 distance;
    float angle;
    // Update is called once per frame
    void Update()
    {
        if (tween != null && tween.IsPlaying())
        {
            // Spinning takes precedence; lookAtPath is ignored whenever autoRotate is set.
            if (autoRotate)
            {
                transform.localEulerAngles += new Vector3(0, 0, speedRotate * Time.deltaTime);
            }
            else if (lookAtPath)
            {
                currentPos = transform.position;
                distance = currentPos - lastPos;
                // Faces this frame's displacement, e.g. moving straight up gives 90 + bonusAngle
                // degrees.
                angle = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg + bonusAngle;
                transform.localEulerAngles = new Vector3(0, 0, angle);
                lastPos = currentPos;
            }
        }
    }

    public void MoveWithPoints(Vector3[] points)
    {
        // Seeds lastPos so the first heading is measured from the path start.
        lastPos = points[0];

        // With SetSpeedBased, speed is units per second rather than a duration.
        tween = transform.DOPath(points, speed).SetSpeedBased(true).SetEase(Ease.Linear);
        tween.onComplete = OnComplete;
    }

    void OnComplete()
    {
        SimplePool.Despawn(gameObject);
        Debug.Log("Exploision");
    }
}
