/*
 * Saves and loads a player's PvP data through GameSparks LogEventRequests keyed by the player id.
 * StorePlayerData serializes the RTPlayer to JSON and sends it under STORE_PVP_PLAYER_DATA.
 * LoadPlayerData asks GET_PVP_PLAYER_DATA for the same id. Both calls are asynchronous and report
 * back only by invoking the success or error action, and each action is skipped when it is null.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

public class GSNetworkData : INetworkingData
{
    public GSNetworkData()
    {
    }

    public override void StorePlayerData(RTSessionInfo.RTPlayer Player, System.Action OnSuccessAction, System.Action OnErrorAction)
    {
        base.StorePlayerData(Player, OnSuccessAction, OnErrorAction);
        Debug.Log("save player data");

        // JsonUtility writes only the fields Unity can serialize; the resulting string is sent as
        // the PLAYER_DATA attribute.
        string player_JSON = JsonUtility.ToJson(Player);
        Debug.Log("json " + player_JSON);

        new GameSparks.Api.Requests.LogEventRequest().SetEventKey("STORE_PVP_PLAYER_DATA")
            .SetEventAttribute("PLAYER_ID", Player.id)
            .SetEventAttribute("PLAYER_DATA", player_JSON)
            .Send(
                (response) =>
                {
                    // A response with errors goes to OnErrorAction and any other response to
                    // OnSuccessAction, so each request fires at most one callback once the server
                    // answers.
                    if (response.HasErrors)
                    {
                        Debug.Log("Error:" + response.Errors);
                        if (OnErrorAction != null)
                        {
                            OnErrorAction();
                        }
                    }
                    else
                    {
                        if (OnSuccessAction != null)
                        {
                            OnSuccessAction();
                        }
                    }
                }
            );
    }

    public override void LoadPlayerData(RTSessionInfo.RTPlayer Player, System.Action OnSuccessAction, System.Action OnErrorAction)
    {
        base.LoadPlayerData(Player, OnSuccessAction, OnErrorAction);
        Debug.Log("load player data");

        new GameSparks.Api.Requests.LogEventRequest().SetEventKey("GET_PVP_PLAYER_DATA")
            .SetEventAttribute("PLAYER_ID", Player.id)
            .Send(
                (response) =>
                {
                    if (!response.HasErrors)
                    {
                        Debug.Log("Received Player Data From GameSparks...");
                        // The player_Data object from the response's script data is only logged;
                        // the caller receives no data, just the success callback.
                        GSData result = response.ScriptData.GetGSData("player_Data");
                        Debug.Log(result.ToString());
                        if (OnSuccessAction != null)
                        {
                            OnSuccessAction();
                        }
                    }
                    else
                    {
                        Debug.Log("Error Loading Player Data...");
                        if (OnErrorAction != null)
                        {
                            OnErrorAction();
                        }
                    }
                }
            );
    }
}
