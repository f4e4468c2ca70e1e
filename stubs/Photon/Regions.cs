// Stand-in for Photon PUN: regions and pinging (Region, CloudRegionCode, PhotonPingManager), PhotonHandler and SceneManagerHelper.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum CloudRegionCode
{
    none = 4
}

public class Region
{
    public CloudRegionCode Code;
    public int Ping;
}

/// <summary>Pings regions; with no cloud to reach, every region stays unreachable (Ping int.MaxValue).</summary>
public class PhotonPingManager
{
    private readonly List<Region> pinged = new List<Region>();
    private int running;

    public bool Done => running == 0;
    public Region BestRegion => pinged.OrderBy(r => r.Ping).FirstOrDefault();

    public IEnumerator PingSocket(Region region)
    {
        running++;
        pinged.Add(region);
        region.Ping = int.MaxValue;
        yield return null;
        running--;
    }
}

/// <summary>The object PUN keeps in every scene; code runs coroutines on it.</summary>
public class PhotonHandler : MonoBehaviour
{
    private static PhotonHandler instance;

    static PhotonHandler()
    {
        EngineLoop.Resetting += () =>
        {
            instance = null;
            BestRegionCodeInPreferences = CloudRegionCode.none;
        };
    }

    public static PhotonHandler SP
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("PhotonMono");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<PhotonHandler>();
            }
            return instance;
        }
    }

    public static CloudRegionCode BestRegionCodeInPreferences { get; set; } = CloudRegionCode.none;
}

public static class SceneManagerHelper
{
    public static int ActiveSceneBuildIndex => SceneManager.GetActiveScene().buildIndex;
}
