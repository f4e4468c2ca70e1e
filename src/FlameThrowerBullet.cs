/*
 * Clears the attached PenatrateBullet's hit list every timeOutEachBullet seconds, so a continuous
 * flame can damage the same target once per interval.
 */
using UnityEngine;

[RequireComponent(typeof(PenatrateBullet))]
public class FlameThrowerBullet : MonoBehaviour
{
    float timeOutEachBullet;
    float timeOut;
    public PenatrateBullet bullet;

	void Start ()
    {
		
	}
	
	void Update ()
    {
		if(timeOut > 0)
        {
            timeOut -= Time.deltaTime;
        }
        else
        {
            bullet.ResetListDamage();
            timeOut = timeOutEachBullet;
        }
	}

    public void SetTimeOutEachBullet(float time)
    {
        timeOutEachBullet = time;
        timeOut = time;
    }
}
