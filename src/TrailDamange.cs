/*
 * Keeps a short trail of sampled positions and copies it into both a LineRenderer and the first
 * path of a PolygonCollider2D, so the collider matches the drawn line. Callers pass the current
 * position to UpdateLine repeatedly. Slot 0 tracks the latest point, and older samples shift back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrailDamange : MonoBehaviour
{
    public int maxPoint = 5;

    Renderer _rend;

    int _currentNumberPoint;
    [SerializeField]
    PolygonCollider2D body;

    List<Vector3> _pos3 = new List<Vector3>();

    List<Vector2> _pos2 = new List<Vector2>();

    [SerializeField]
    LineRenderer line;

    int _temp;

    public void UpdateLine(Vector3 newPoint)
    {
        newPoint = newPoint.GetVector3WithoutZ();

        // Slot 0 follows every call but only exists after the first sample has been added.
        if (_pos3.Count > 0)
        {
            _pos3[0] = newPoint;
            _pos2[0] = newPoint.GetVector2();
        }

        // A sample is taken once every 100 calls. A slot is added until maxPoint is reached,
        // entries from index 1 shift back one place (dropping the last once full), and slot 1 gets
        // the current point.
        _temp++;
        if (_temp >= 100)
        {
            if (_pos3.Count < maxPoint)
            {
                _pos3.Add(Vector3.zero);
                _pos2.Add(Vector2.zero);
            }

            _temp = 0;
            if (_pos3.Count > 1)
            {
                // The loop stops above index 1, leaving slot 1 free for the new sample.
                for (int i = _pos3.Count - 1; i > 1; i--)
                {
                    _pos3[i] = _pos3[i - 1];
                    _pos2[i] = _pos2[i - 1];
                }
            }

            if (_pos3.Count >= 2)
            {
                _pos3[1] = newPoint.GetVector3WithoutZ();
                _pos2[1] = newPoint.GetVector2();
            }
        }

        // Both lists are pushed on every call, so the line and the collider stay in sync.
        line.positionCount = _pos3.Count;
        line.SetPositions(_pos3.ToArray());
        body.SetPath(0, _pos2.ToArray());
    }

    private void Awake()
    {
        // Starts with an empty line and an empty collider path.
        line.SetPositions(new Vector3[0]);
        body.SetPath(0, null);
        _rend = line.GetComponent<Renderer>();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    private void Update()
    {
    }



}
