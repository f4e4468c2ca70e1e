/*
 * Singleton whose overridable hooks store or load a session player's data and report through
 * success or error callbacks.
 */
using UnityEngine;
using System;

public class INetworkingData : Singleton<INetworkingData>
{
    public virtual void StorePlayerData(RTSessionInfo.RTPlayer Player, Action OnSuccessAction, Action OnErrorAction)
    {       
    }    

    public virtual void LoadPlayerData(RTSessionInfo.RTPlayer Player, Action OnSuccessAction, Action OnErrorAction)
    {
    }
}
