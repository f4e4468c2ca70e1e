/*
 * Animates currency icons flying from a start point to an end point, such as from a shop button to
 * the gem or coin counter. Spawn starts a coroutine that takes a pooled image after each
 * TIME_DELAY_SPAWN wait. Each icon waits TIME_DELAYMOVE, bursts over TIME_SPAWN to a random point
 * around the start, then flies over TIME_MOVE to the end and returns to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SpawnCurrrency : Singleton<SpawnCurrrency> {
    [SerializeField] private Image imageCurrency;
    [SerializeField] private float minDistance;
    [SerializeField] private float maxDistance;

    /// <summary>
    /// These fields are overwritten for every icon; each tween takes its own target value at the
    /// moment it is created.
    /// </summary>
    private float angle;
    private float distance;
    private float timeSpawn;
    private Vector3 targetPos;

	void Start () {
		
	}
	
	void Update () {
		
	}
    public void Spawn(Sprite currency,Vector3 startPos, Vector3 endPos, int amount)
    {
        StartCoroutine(IESpawn(currency, startPos,endPos, amount));
    }
    IEnumerator IESpawn(Sprite currency,Vector3 startPos, Vector3 endPos, int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            yield return new WaitForSeconds(GameConst.TIME_DELAY_SPAWN);
            Image objCurrency = SimplePool.Spawn<Image>(imageCurrency);
            objCurrency.sprite = currency;
            objCurrency.transform.parent = this.transform;
            objCurrency.transform.localPosition = Vector3.zero;
            objCurrency.transform.localScale = Vector3.one;
            objCurrency.transform.position = startPos;
            distance = Random.Range(minDistance, maxDistance);
            // Picks a whole-degree angle from 0 to 359 (the int Range excludes 360) and converts
            // it to radians; e.g. 90 degrees with distance 2 puts the burst point 2 units above
            // the start.
            angle = Random.Range(0, 360) * Mathf.Deg2Rad;
            targetPos = (new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0)) * distance + startPos;

            Sequence sequense = DOTween.Sequence();

            sequense.Append(objCurrency.transform.DOMove(targetPos, GameConst.TIME_SPAWN, false).SetEase(Ease.OutCubic)).Append(
                objCurrency.transform.DOMove(endPos, GameConst.TIME_MOVE, false).SetEase(Ease.InCubic)).SetAutoKill(true).
                SetDelay(GameConst.TIME_DELAYMOVE).onComplete = delegate
                {
                    // Returns the icon to the pool only after both moves finish, so it can be
                    // reused by a later spawn.
                    SimplePool.Despawn(objCurrency.gameObject);
                };
           
            
        }
    }
}
