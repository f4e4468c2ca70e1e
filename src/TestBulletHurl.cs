/*
 * While the left mouse button is held, the object projects the cursor to its own depth and asks
 * the BezierCurve singleton for a path from its position to that point. It draws that path on the
 * LineRenderer. On release it spawns a pooled BulletHurl at its position and sends it along the
 * last computed points, so Target must run before Fire.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestBulletHurl : MonoBehaviour
{
    public LineRenderer lineRender;
    public BulletHurl bullet;

    Vector3[] points;
    Vector3 mousePos;
    bool isTouchDown;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Matching z keeps the curve's start and end in the object's plane.
            mousePos.z = transform.position.z;
            Target(mousePos);
            isTouchDown = true;
        }
        // Release fires only after a held frame has set isTouchDown and stored points.
        if (isTouchDown && Input.GetMouseButtonUp(0))
        {
            mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = transform.position.z;
            Fire(mousePos);
        }


    }
    public void Target(Vector3 targetPos)
    {
        points = Singleton<BezierCurve>.Instance.GetPoints(transform.position, targetPos, false);
        if (lineRender != null)
        {
            lineRender.positionCount = points.Length;
            lineRender.SetPositions(points);
        }
    }

    public void Fire(Vector3 targetPos)
    {
        BulletHurl b = SimplePool.Spawn<BulletHurl>(bullet);
        b.transform.position = transform.position;
        b.MoveWithPoints(points);

    }
}
