/*
 * Connects to the Photon name server at Start, then pings every reported region in a repeating
 * coroutine and writes each region's code and ping in milliseconds to a Text label. Each round
 * waits two seconds and stops for good if no regions are known. Otherwise it starts one ping
 * coroutine per region on PhotonHandler and polls every 0.1 seconds until the ping manager reports
 * done, then rebuilds the text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
public class TestPING : MonoBehaviour
{
    public Text textPing;
    private string result = string.Empty;
    // Start is called before the first frame update
    void Start()
    {
        ShowPing();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void ShowPing()
    {
        // The connection must be started before AvailableRegions can be filled, and the coroutine
        // reads that list only after its delay.
        PhotonNetwork.networkingPeer.IsInitialConnect = true;
        PhotonNetwork.networkingPeer.SetApp(PhotonNetwork.PhotonServerSettings.AppID, "1.0");
        

        Debug.Log("show ping");
        PhotonNetwork.networkingPeer.ConnectToNameServer();
        
        StartCoroutine(DoShowPing(false));
    }
    IEnumerator DoShowPing(bool connectToBest)
    {
        while (true)
        {
            // Cleared at the start of each round so the label shows only the latest results.
            result = string.Empty;
            yield return new WaitForSeconds(2.0f);    //I have given 2 seconds for pings to be updated
            if (PhotonNetwork.networkingPeer.AvailableRegions == null || PhotonNetwork.networkingPeer.AvailableRegions.Count == 0)
            {
                Debug.Log("PhotonNetwork.networkingPeer.AvailableRegions == null");
                // Leaves the loop and ends the coroutine; the label keeps its last text.
                break;
            }

            PhotonPingManager pingManager = new PhotonPingManager();
            foreach (Region region in PhotonNetwork.networkingPeer.AvailableRegions)
            {
                PhotonHandler.SP.StartCoroutine(pingManager.PingSocket(region));   //Ping
            }

            while (!pingManager.Done)  //Wait untill all ping responses are back
            {
                yield return new WaitForSeconds(0.1f);
            }

            foreach (Region region in PhotonNetwork.networkingPeer.AvailableRegions)
                result += region.Code + " - " + region.Ping + "ms" + "\n"; // display result
            textPing.text = result;
        }
    }
}
