/*
 * Counts down timeOutDefault seconds of scaled game time and then deactivates its own GameObject;
 * Awake, OnEnable and Active each restart the countdown.
 */
using UnityEngine;
public class AutoDisable : MonoBehaviour
{
    public float timeOutDefault;
    private float timeOut;
    private void Awake()
    {
        this.timeOut = timeOutDefault;
    }

    private void OnEnable()
    {
        this.timeOut = timeOutDefault;
    }

    public void Active()
    {
        this.timeOut = timeOutDefault;
    }

    void Start()
    {
    }

    void Update()
    {
        if (this.timeOut > 0)
        {
            this.timeOut -= Time.deltaTime;
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
