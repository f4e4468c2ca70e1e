/*
 * Sends and receives real-time GameSparks packets for a PvP match. Each outgoing action packs
 * values into numbered RTData keys and sends them under its own opcode: 90 for movement, 91 for
 * shots, 92 for HP, 93 for gun aim and 101 for the timestamp. The matching Receive method reads
 * the same keys back from an RTPacket. Receivers look up the sender through pvpManager and drop
 * the packet when no other character matches. Once a session exists at Start, a coroutine sends a
 * timestamp every second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.Core;
using GameSparks.RT;
using UnityEngine;

public class GSNetworkController : INetworkingController {

    /// <summary>
    /// Every Receive handler uses this to map packet.Sender to a character, so it must be assigned
    /// before packets arrive.
    /// </summary>
    public PvPManager pvpManager;

    Vector4 posData;
    float horizontalMove;
    Vector4 velocData;
    Vector2 speed;
    Vector2 force;
    Vector4 fireData;
    /// <summary>
    /// Scratch value shared by all Receive handlers; each one overwrites it before passing it to
    /// SetOnlinePosition.
    /// </summary>
    Vector3 position = Vector3.zero;

    protected override void Start() {
        base.Start();

        // This is the same test as IsGameNetworkInit, so the timestamp loop starts only when a
        // manager and session info already exist at Start; otherwise it never starts for this
        // component.
        if (GameSparksManager.Instance() != null && GameSparksManager.Instance().GetSessionInfo() != null)
		{
			StartCoroutine(SendTimeStamp());
		}
    }

    /// <summary>
    /// Sends the current UTC time as milliseconds since the Unix epoch on opcode 101, waits one
    /// second, then starts a fresh copy of itself, so one timestamp goes out per second while the
    /// component runs.
    /// </summary>
    IEnumerator SendTimeStamp()
	{
		// The using block disposes the data object as soon as the send has been issued.
		using (RTData data = RTData.Get())
		{
			data.SetLong(1, (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds);
			// Unreliable delivery, so a lost timestamp is simply followed by the next one a second
			// later; the target array holds a single zero entry.
			SendRTData(101, GameSparks.RT.GameSparksRT.DeliveryIntent.UNRELIABLE, data, new int[1]);
		}
		yield return new WaitForSeconds(1f);
		StartCoroutine(SendTimeStamp());
	}

	public override bool IsGameNetworkInit()
	{
		return GameSparksManager.Instance() != null && GameSparksManager.Instance().GetSessionInfo() != null;
	}

    /// <summary>
    /// Reads PeerId.Value, so it needs an RT session whose peer id has been set; a null id makes
    /// Value throw.
    /// </summary>
    public override int CurrentPeerID()
    {
        return GameSparksManager.Instance().GetRTSession().PeerId.Value;
    }

    public void SendRTData(int _opcode, GameSparks.RT.GameSparksRT.DeliveryIntent _intent, RTData _data, int[] _targetPeers)
    {
        // Stores SendData's return value in the inherited packetSize_sent; the action senders
        // below call GameSparksRTUnity.Instance directly and leave this value unchanged.
        packetSize_sent = GameSparksManager.Instance().GetRTSession().SendData(_opcode, _intent, _data, _targetPeers);
    }

    #region SEND
    public override void Move_Send(CharacterMainController character)
    {
        // Key 1 holds the position, 2 the velocity and 3 serverClock; the receiver uses the clock
        // to extrapolate.
        RTData data = new RTData();
        data.SetVector3(1, character.transform.position);
        data.SetVector2(2, character.Body.velocity);
        data.SetLong(3, serverClock);
        GameSparksRTUnity.Instance.SendData(90, GameSparks.RT.GameSparksRT.DeliveryIntent.UNRELIABLE, data, new int[] { });
    }

    public override void Move_Receive(object data)
    {
        base.Move_Receive(data);

        RTPacket packet = (RTPacket)data;
        CharacterMainController charPlayer = pvpManager.GetOtherCharacterByID(packet.Sender);
        if (charPlayer == null)
            return;
        
        RTData dataToProcess = packet.Data;

        // The sender's velocity is put straight onto the remote body before the position is
        // corrected.
        Vector2 velocity = dataToProcess.GetVector2(2).Value;
        charPlayer.Body.velocity = velocity;

        long sentTime = dataToProcess.GetLong(3).Value;
        // Extrapolates the sender's position: the clock difference is read as ticks of 100 ns,
        // converted to seconds, and velocity times that span is added to the sent position.
        // Example: a difference of 5,000,000 ticks is 0.5 s, so velocity (4, -2) shifts the sent
        // position by (2, -1, 0).
        long serverTimeDifference = serverClock - sentTime;

        TimeSpan timeSpan = TimeSpan.FromTicks(serverTimeDifference);
        double timeDifference = timeSpan.TotalSeconds;

        position = dataToProcess.GetVector3(1).Value + new Vector3(velocity.x * (float)timeDifference, velocity.y * (float)timeDifference, 0);

        charPlayer.OnlineController.SetOnlinePosition(position);
    }

    public override void GunPos_Send(CharacterMainController character, Vector3 targetPoint)
    {
        base.GunPos_Send(character, targetPoint);
        // Key 1 holds the position, 2 the aim point and 3 serverClock, sent on opcode 93.
        RTData data = new RTData();
        data.SetVector3(1, character.transform.position);
        data.SetVector3(2, targetPoint);
        data.SetLong(3, serverClock);
        GameSparksRTUnity.Instance.SendData(93, GameSparks.RT.GameSparksRT.DeliveryIntent.UNRELIABLE, data, new int[] { });
    }

    public override void GunPos_Receive(object data)
    {
        base.GunPos_Receive(data);
        RTPacket packet = (RTPacket)data;
        CharacterMainController charPlayer = pvpManager.GetOtherCharacterByID(packet.Sender);
        if (charPlayer == null)
            return;
        RTData dataToProcess = packet.Data;

        // The position is snapped to the sent value with no extrapolation, unlike Move_Receive.
        position = dataToProcess.GetVector3(1).Value;

        charPlayer.OnlineController.SetOnlinePosition(position);

        Vector3 targetPoint = dataToProcess.GetVector3(2).Value;

        long sentTime = dataToProcess.GetLong(3).Value;
        long serverTimeDifference = serverClock - sentTime;

        charPlayer.SetGunPos(targetPoint);
    }

    public override void Shoot_Send(CharacterMainController character, Vector3 shootPos, int bulletID)
    {
        base.Shoot_Send(character, shootPos, bulletID);
        // Key 1 holds the position, 2 the shot position, 3 the bullet id and 4 serverClock, sent
        // on opcode 91.
        RTData data = new RTData();
        data.SetVector3(1, character.transform.position);
        data.SetVector3(2, shootPos);
        data.SetInt(3, bulletID);
        data.SetLong(4, serverClock);
        GameSparksRTUnity.Instance.SendData(91, GameSparks.RT.GameSparksRT.DeliveryIntent.UNRELIABLE, data, new int[] { });
    }

    public override void Shoot_Receive(object data)
    {
        base.Shoot_Receive(data);
        RTPacket packet = (RTPacket)data;
        CharacterMainController charPlayer = pvpManager.GetOtherCharacterByID(packet.Sender);
        if (charPlayer == null)
            return;
        RTData dataToProcess = packet.Data;
        position = dataToProcess.GetVector3(1).Value;

        charPlayer.OnlineController.SetOnlinePosition(position);

        Vector3 shootpos = dataToProcess.GetVector3(2).Value;
        int bulletID = dataToProcess.GetInt(3).Value;
        long sentTime = dataToProcess.GetLong(4).Value;
        long serverTimeDifference = serverClock - sentTime;
    }

    public override void UpdateHP_Send(CharacterMainController character)
    {
        base.UpdateHP_Send(character);
        RTData data = new RTData();
        data.SetVector3(1, character.transform.position);
        data.SetFloat(2, character.CurrentHealth);
        // HP is the only packet here sent with RELIABLE delivery, so each health change arrives.
        GameSparksRTUnity.Instance.SendData(92, GameSparks.RT.GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { });
    }

    public override void UpdateHP_Receive(object data)
    {
        base.UpdateHP_Receive(data);
        RTPacket packet = (RTPacket)data;
        CharacterMainController charPlayer = pvpManager.GetOtherCharacterByID(packet.Sender);
        if (charPlayer == null)
            return;
        RTData dataToProcess = packet.Data;
        position = dataToProcess.GetVector3(1).Value;
        charPlayer.OnlineController.SetOnlinePosition(position);

        // The received health goes in as UpdateHP's second argument, with 0 as the first.
        float currentHealth = dataToProcess.GetFloat(2).Value;
        Debug.Log("receive hp " + charPlayer.name + " update to " + currentHealth);
        charPlayer.UpdateHP(0f, currentHealth);
    }
    #endregion
}
