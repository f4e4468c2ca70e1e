/*
 * Calls actionCompletePos on every frame in which the player is within 0.5 units of the target
 * point, ignoring z. The player is fetched from GameManager on first need.
 */
using System;
using UnityEngine;

public class TUT_MovePosition : MonoBehaviour
{
    private Transform mainPlayer;
    Vector3 playerTarget;
    Vector3 distance;
    public Action actionCompletePos;

    void Start()
    {

    }

    public void SetPos(Vector3 pos)
    {
        // The target is this object's position minus OFFSET_CHARACTER in y and z.
        playerTarget = transform.position - new Vector3(0,GameConst.OFFSET_CHARACTER, GameConst.OFFSET_CHARACTER);
    }

    void Update()
    {
        if (mainPlayer == null)
        {
            mainPlayer = Singleton<GameManager>.Instance.player;
        }
        if (mainPlayer == null)
        {
            return;
        }
        distance = mainPlayer.transform.position - playerTarget;
        distance.z = 0;

        if (distance.magnitude < 0.5f && actionCompletePos != null)
        {
            actionCompletePos.Invoke();
        }
    }
}
