// Stand-in for Photon PUN: PhotonNetwork with offline-mode semantics (this client alone: connect, local rooms, view ids, RPCs and callbacks) and its networkingPeer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PhotonNetwork
{
    public const int MAX_VIEW_IDS = 1000;
    public static NetworkingPeer networkingPeer = new NetworkingPeer();
    public static bool automaticallySyncScene;
    public static float BackgroundTimeout = 60f;
    public static int sendRate = 20;
    public static int sendRateOnSerialize = 10;

    private static ServerSettings serverSettings;
    private static PhotonPlayer localPlayer = new PhotonPlayer(-1);
    private static bool isConnected, connecting;
    private static Room currentRoom, pendingRoom;
    private static int lastViewId, roomCount;
    private static readonly Dictionary<string, MethodInfo> callbackCache = new Dictionary<string, MethodInfo>();
    private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    static PhotonNetwork()
    {
        EngineLoop.Resetting += Reset;
    }

    private static void Reset()
    {
        networkingPeer = new NetworkingPeer();
        automaticallySyncScene = false;
        BackgroundTimeout = 60f;
        sendRate = 20;
        sendRateOnSerialize = 10;
        serverSettings = null;
        localPlayer = new PhotonPlayer(-1);
        isConnected = connecting = false;
        currentRoom = pendingRoom = null;
        lastViewId = roomCount = 0;
    }

    /// <summary>The local game time.</summary>
    public static double time => Time.time;
    public static bool connected => isConnected;
    public static PhotonPlayer player => localPlayer;
    public static Room room => currentRoom;
    /// <summary>In a room this client is the only player, so it is the master client; unconnected it plays
    /// alone as in offline mode, where the documented answer is always true.</summary>
    public static bool isMasterClient => currentRoom != null || !isConnected;
    public static PhotonPlayer masterClient => currentRoom != null ? localPlayer : null;
    public static PhotonPlayer[] playerList => new[] { localPlayer };

    public static ServerSettings PhotonServerSettings
    {
        get
        {
            if (serverSettings == null)
            {
                serverSettings = Resources.Load("PhotonServerSettings") as ServerSettings ?? ScriptableObject.CreateInstance<ServerSettings>();
            }
            return serverSettings;
        }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (isConnected || connecting)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while disconnected.");
            return false;
        }
        return Connect();
    }

    internal static bool Connect()
    {
        if (isConnected || connecting)
        {
            return false;
        }
        connecting = true;
        NextFrame.Run(() =>
        {
            if (!connecting)
            {
                return;
            }
            connecting = false;
            isConnected = true;
            Send("OnConnectedToMaster");
        });
        return true;
    }

    public static void Disconnect()
    {
        if (!isConnected && !connecting)
        {
            return;
        }
        isConnected = connecting = false;
        LeaveLocalRoom();
        NextFrame.Run(() => Send("OnDisconnectedFromPhoton"));
    }

    /// <summary>No other client exists, so no room ever matches: OnPhotonRandomJoinFailed follows.</summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null)
    {
        if (!CanJoin("JoinRandomRoom"))
        {
            return false;
        }
        NextFrame.Run(() =>
        {
            if (isConnected && currentRoom == null)
            {
                Send("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" });
            }
        });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers = null)
    {
        if (!CanJoin("CreateRoom"))
        {
            return false;
        }
        var created = pendingRoom = new Room(roomName ?? "Room" + (++roomCount), roomOptions ?? new RoomOptions());
        NextFrame.Run(() =>
        {
            if (pendingRoom != created)
            {
                return;
            }
            pendingRoom = null;
            currentRoom = created;
            localPlayer.ID = 1;
            Send("OnJoinedRoom");
        });
        return true;
    }

    private static bool CanJoin(string operation)
    {
        if (isConnected && currentRoom == null && pendingRoom == null)
        {
            return true;
        }
        Debug.LogError(operation + " failed. Client is not on the Master Server or not yet ready to call operations.");
        return false;
    }

    /// <summary>Leaving brings the client back to the master server: OnConnectedToMaster two frames later.</summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (currentRoom == null && pendingRoom == null)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom() failed: this client is not in a room.");
            return false;
        }
        bool wasInRoom = currentRoom != null;
        LeaveLocalRoom();
        if (wasInRoom)
        {
            NextFrame.Run(() => NextFrame.Run(() =>
            {
                if (isConnected && currentRoom == null && pendingRoom == null)
                {
                    Send("OnConnectedToMaster");
                }
            }));
        }
        return true;
    }

    private static void LeaveLocalRoom()
    {
        currentRoom = pendingRoom = null;
        localPlayer.ID = -1;
    }

    /// <summary>
    /// This stub only loads the scene. It ignores automaticallySyncScene and does not pause the
    /// message queue, both of which PUN's LoadLevel does.
    /// </summary>
    public static void LoadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }

    /// <summary>View ids are the owner's player id times MAX_VIEW_IDS plus a running number (owner 0 outside rooms).</summary>
    public static int AllocateViewID()
    {
        // The running number cycles from 1 to 999 and then starts again at 1, without checking
        // whether an id is still in use. For example, 999 % 999 + 1 = 1, so after 999 calls the
        // same ids come back. PUN instead skips ids that are taken and throws when none is free.
        lastViewId = lastViewId % (MAX_VIEW_IDS - 1) + 1;
        return Math.Max(localPlayer.ID, 0) * MAX_VIEW_IDS + lastViewId;
    }

    // ---- RPCs ----

    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        // Only PhotonTargets.All runs anything here. In PUN, AllBuffered and AllViaServer also run
        // the method on this client, and MasterClient does when this client is master; in this
        // stub those targets, and every other target, do nothing.
        var args = (parameters ?? new object[0]).Select(PhotonPeer.Transfer).ToArray();
        if (target == PhotonTargets.All)
        {
            ExecuteRpc(view, methodName, args);
        }
    }

    internal static void ExecuteRpc(PhotonView view, string methodName, object[] args)
    {
        if (view == null)
        {
            return;
        }
        bool named = false, called = false;
        foreach (var behaviour in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            if (behaviour == null)
            {
                continue;
            }
            var method = FindRpc(behaviour.GetType(), methodName, args, ref named);
            if (method == null)
            {
                continue;
            }
            called = true;
            try { method.Invoke(behaviour, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
        if (called)
        {
            return;
        }
        string types = string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name));
        if (named)
        {
            Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s): " + types);
        }
        else
        {
            Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + types);
        }
    }

    private static MethodInfo FindRpc(Type type, string name, object[] args, ref bool named)
    {
        for (var t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
        {
            foreach (var m in t.GetMethods(Declared))
            {
                if (m.Name != name || !m.IsDefined(typeof(PunRPC), true))
                {
                    continue;
                }
                named = true;
                var ps = m.GetParameters();
                if (ps.Length != args.Length)
                {
                    continue;
                }
                bool fits = true;
                for (int i = 0; i < ps.Length && fits; i++)
                {
                    fits = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                }
                if (fits)
                {
                    return m;
                }
            }
        }
        return null;
    }

    // ---- callbacks ----

    /// <summary>Sends a PUN callback by name to every active MonoBehaviour that declares it (with the argument if it takes one).</summary>
    internal static void Send(string callback, object argument = null)
    {
        foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
        {
            if (behaviour == null)
            {
                continue;
            }
            var method = FindCallback(behaviour.GetType(), callback);
            if (method == null)
            {
                continue;
            }
            try { method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    private static MethodInfo FindCallback(Type type, string name)
    {
        string key = type.FullName + "." + name;
        MethodInfo found;
        if (callbackCache.TryGetValue(key, out found))
        {
            return found;
        }
        for (var t = type; found == null && t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
        {
            found = t.GetMethods(Declared).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
        }
        return callbackCache[key] = found;
    }
}

/// <summary>The peer behind PhotonNetwork; there is no cloud, so the name server knows no regions.</summary>
public class NetworkingPeer
{
    public bool IsInitialConnect;
    public List<Region> AvailableRegions { get; private set; }

    /// <summary>
    /// This stub ignores both arguments, while PUN's SetApp stores the app id and game version for
    /// its next connection.
    /// </summary>
    public void SetApp(string appId, string gameVersion) { }

    /// <summary>Everything is delivered locally at once, so nothing is ever left to send.</summary>
    public bool SendOutgoingCommands() => false;

    public bool ConnectToNameServer()
    {
        AvailableRegions = new List<Region>();
        return true;
    }

    public bool GetRegions()
    {
        if (AvailableRegions == null)
        {
            AvailableRegions = new List<Region>();
        }
        return true;
    }

    /// <summary>
    /// The region argument is ignored, and connecting takes the same local path as
    /// ConnectUsingSettings. PUN connects to that region's master server.
    /// </summary>
    public bool ConnectToRegionMaster(CloudRegionCode region) => PhotonNetwork.Connect();
}

public class ServerSettings : ScriptableObject
{
    public string AppID = "";
}
