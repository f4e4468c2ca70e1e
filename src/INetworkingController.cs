/*
 * Base singleton for networking. The send and receive hooks for init data, movement, gun position,
 * shooting and HP are empty virtual methods that subclasses override. The class itself answers
 * whether the current game mode needs the network, looks up Photon players, and derives clock
 * timing from real-time packets. CalculateTimeDelta fills serverClock, timeDelta, latency and
 * roundTrip, which other code reads as shared public state.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


public class INetworkingController : Singleton<INetworkingController> {
    public long serverClock;
    public int timeDelta;
    public int latency;
    public int roundTrip;
    
    protected int packetSize_sent;      
    DateTime endTime;

    protected virtual void Start()
    {
        Application.targetFrameRate = 300;   
    }
    public virtual void InitData_Send()
    {        
    }

    public virtual void InitData_Receive(object data)
    {       
    }

    public virtual void Move_Send(CharacterMainController character) { }
    public virtual void Move_Receive(object data) { }

    public virtual void GunPos_Send(CharacterMainController character, Vector3 targetPoint) { }
    public virtual void GunPos_Receive(object data) { }

    public virtual void Shoot_Send(CharacterMainController character, Vector3 shootPos,int bulletID) { }
    public virtual void Shoot_Receive(object data) { }
    
    public virtual void UpdateHP_Send(CharacterMainController character) { }
    public virtual void UpdateHP_Receive(object data) { }

    public virtual bool IsGameNetworkInit()
    {
        return PvPGameConfig.PvP_current_gameMode.RequireInternet;
    }

    public virtual int CurrentPeerID()
    {
        return PhotonNetwork.player.ID;
    }

    public List<PhotonPlayer> GetPlayerList()
    {
        return new List<PhotonPlayer>(PhotonNetwork.playerList);
    }

    public PhotonPlayer GetPlayerByID(int ID)
    {
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            if (player.ID == ID)
            {
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// Field 1 of the packet is read as a send time and field 2 as the server clock, both in Unix
    /// milliseconds. Example: field 1 = 1000 and now = 1100 give roundTrip 100 and latency 50;
    /// field 2 = 1080 then gives clockOffset −20 and timeDelta 30.
    /// </summary>
    public void CalculateTimeDelta(GameSparks.RT.RTPacket _packet)
    {
        roundTrip = (int)((long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds - _packet.Data.GetLong(1).Value);
        latency = roundTrip / 2;
        int clockOffset = (int)(_packet.Data.GetLong(2).Value - (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds);
        timeDelta = clockOffset + latency;
        serverClock = _packet.Data.GetLong(2).Value;
    }
}
