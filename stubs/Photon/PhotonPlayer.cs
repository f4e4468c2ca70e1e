// Stand-in for Photon PUN: PhotonPlayer, Room/RoomInfo, RoomOptions, TypedLobby and the matchmaking enums; custom properties are kept, a player's with its callback.
using System.Linq;
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    internal PhotonPlayer(int id)
    {
        ID = id;
    }

    /// <summary>The actor number: 1 in a room (this client is the only one), -1 outside rooms.</summary>
    public int ID { get; internal set; }
    public bool isLocal => true;
    public bool IsLocal => isLocal;
    public string name { get; internal set; } = "";
    public string userId { get; internal set; }
    public Hashtable customProperties { get; } = new Hashtable();

    /// <summary>Merges the string keys (null removes a key) and raises OnPhotonPlayerPropertiesChanged with [player, propertiesToSet].</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null)
        {
            return;
        }
        Properties.Merge(customProperties, propertiesToSet);
        PhotonNetwork.Send("OnPhotonPlayerPropertiesChanged", new object[] { this, propertiesToSet });
    }

    public override string ToString() => "#" + ID.ToString("00") + " '" + name + "'";
}

internal static class Properties
{
    internal static void Merge(Hashtable target, Hashtable changes)
    {
        foreach (var change in changes.ToArray())
        {
            if (!(change.Key is string))
            {
                continue;
            }
            if (change.Value == null)
            {
                target.Remove(change.Key);
            }
            else
            {
                target[change.Key] = change.Value;
            }
        }
    }
}

public class RoomInfo
{
    public string Name { get; protected set; }
    public int MaxPlayers { get; protected set; }
    public bool IsOpen { get; set; } = true;
    public bool IsVisible { get; set; } = true;
    public Hashtable CustomProperties { get; } = new Hashtable();
    /// <summary>This client is the only player in any room.</summary>
    public int PlayerCount => 1;
    public int playerCount => PlayerCount;
}

public class Room : RoomInfo
{
    internal Room(string name, RoomOptions options)
    {
        Name = name;
        MaxPlayers = options.MaxPlayers;
        if (options.CustomRoomProperties != null)
        {
            Properties.Merge(CustomProperties, options.CustomRoomProperties);
        }
    }

    /// <summary>Merges the string keys (null removes a key).</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null)
        {
            return;
        }
        Properties.Merge(CustomProperties, propertiesToSet);
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby = new string[0];
}

public enum LobbyType : byte
{
    SqlLobby = 2
}

public class TypedLobby
{
    public TypedLobby(string name, LobbyType type) { }
}

public enum MatchmakingMode : byte
{
    FillRoom = 0
}

public enum DisconnectCause
{
}
