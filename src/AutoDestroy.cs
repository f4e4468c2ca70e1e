/*
 * Hands its GameObject to SimplePool.Despawn once the countdown from DelTime ends, or on disable
 * if that comes first; OnEnable re-arms the timer and flag so a reused object counts down again.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    float _temp_del;
    public float DelTime = 1f;
    public bool autoDestroyOnDisable;

    private void OnEnable()
    {
        _temp_del = DelTime;
        isDestroy = false;
    }
    private bool isDestroy;
    void Update()
    {
        if (MzU.ManualCountdown(ref _temp_del, 0) == 1 && !isDestroy)
        {
            SimplePool.Despawn(this.gameObject);
            isDestroy = true;

        }
    }

    private void OnDisable()
    {
        // isDestroy keeps Despawn from running a second time if the object is disabled after the
        // timed Despawn.
        if (!isDestroy)
        {
            isDestroy = true;
            SimplePool.Despawn(this.gameObject);
        }
    }
}
