/*
 * Builds paths for thrown objects: GetPoints samples a cubic Bezier arc into a 51-point array, and
 * GetPointStraight returns a three-point line, both ready to hand to a path tween.
 */
using UnityEngine;

public class BezierCurve : Singleton<BezierCurve>
{
    /// <summary>
    /// Control points shared by GetPoints and DeCasteljausAlgorithm; each GetPoints call overwrites
    /// them before it samples, so the sampler must only run after they are set.
    /// </summary>
    private Vector3 A, B, C, D;
    private float resolution = 0.02f;

    public Vector3[] GetPoints(Vector3 startPos, Vector3 endPos, bool ignoreZ = false)
    {
        Vector3[] points = new Vector3[51];

        A = startPos;
        B = startPos + new Vector3(0,0.5f,0);
        D = endPos;
        C = endPos + new Vector3(0, 0.5f, 0);

        // Raises the handle at the lower end by the height gap so the arc clears the higher end,
        // e.g. start y 0 and end y 2 give C.y = 2.5 + 2 = 4.5.
        if(startPos.y > endPos.y)
        {
            B.y += A.y - D.y;
        }
        else
        {
            C.y += D.y - A.y;
        }        

        Vector3 lastPos = A;
        points[0] = A;

        for (int i = Mathf.FloorToInt(1 / resolution), j = 1; j <= i; j++)
        {
            float t = j * resolution;
            Vector3 point = DeCasteljausAlgorithm(t);
            lastPos = point;
            points[j] = lastPos;
            if (ignoreZ)
            {
                points[j].z = points[0].z;
            }
        }

        return points;
    }

    public Vector3[] GetPointStraight(Vector3 startPos, Vector3 endPos, bool ignoreZ = false)
    {
        Vector3[] points = new Vector3[3];

        points[0] = startPos;
        points[2] = endPos;
        if (ignoreZ)
        {
            points[2].z = points[0].z;
        }

        // The middle point sits 90% of the way along, e.g. (0,0,0) to (10,0,0) gives (9,0,0).
        points[1] = (points[2] -points[0]) * 0.9f + points[0];
        return points;
    }

    Vector3 DeCasteljausAlgorithm(float t)
    {
        float u = 1 - t;
        Vector3 ab = u * A + t * B;
        Vector3 bc = u * B + t * C;
        Vector3 cd = u * C + t * D;

        Vector3 abbc = u * ab + t * bc;
        Vector3 bccd = u * bc + t * cd;

        Vector3 dest = u * abbc + t * bccd;

        return dest;
    }
}
