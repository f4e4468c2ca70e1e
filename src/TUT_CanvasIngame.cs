/*
 * Empty component whose Start and Update do nothing and which holds no state.
 */
using UnityEngine;

public class TUT_CanvasIngame : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
