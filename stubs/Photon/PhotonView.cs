// Stand-in for Photon PUN: PhotonView (view id, owner, isMine, RPC), the PunRPC attribute, PhotonTargets, PhotonStream, PhotonMessageInfo, IPunObservable.
using System;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
    [SerializeField] private int viewIdField;
    public int ownerId;

    /// <summary>Setting the id also sets the owner: id / MAX_VIEW_IDS (0 for a scene view).</summary>
    public int viewID
    {
        get { return viewIdField; }
        set
        {
            viewIdField = value;
            ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
        }
    }

    /// <summary>True for views owned by this client, and for scene views on the master client.</summary>
    public bool isMine => ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient);

    /// <summary>This client is the only player, so it is the only owner a view can have.</summary>
    public PhotonPlayer owner => ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null;

    public void TransferOwnership(PhotonPlayer newOwner)
    {
        ownerId = newOwner == null ? 0 : newOwner.ID;
    }

    /// <summary>Runs the [PunRPC] methods of that name on this GameObject for All; Others are no one here.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, parameters);
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public enum PhotonTargets
{
    All, Others
}

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

/// <summary>What a view would send to or get from other clients; there are none, so no view is ever observed.</summary>
public class PhotonStream
{
    public bool isWriting { get; }

    public void Serialize(ref Vector3 obj) { }
}

public struct PhotonMessageInfo
{
    public double timestamp { get; }
}
