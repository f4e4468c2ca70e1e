/*
 * Photon callback component whose connected-to-master handler only calls the base behaviour.
 */
using UnityEngine;

public class PhotonSyncManager : Photon.PunBehaviour
{
    public override void OnConnectedToMaster()
    {

        base.OnConnectedToMaster();

    }

    
}
