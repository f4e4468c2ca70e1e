/*
 * Spins its object by speedRotate degrees per second, ignoring Time.timeScale.
 */
using UnityEngine;
public class AutoRotate : MonoBehaviour
{
    public Vector3 speedRotate;
    void Start()
    {

    }

    void Update()
    {
        this.transform.localEulerAngles += Time.unscaledDeltaTime * speedRotate;
    }
}
