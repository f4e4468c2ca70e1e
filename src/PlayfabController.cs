using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// The player's PlayFab account: login, the online copy of the player's data and the title's online
/// config.
/// </summary>
public class PlayfabController : SingletonClass<PlayfabController>
{
    /// <summary>
    /// Set once the player is logged in and the data is loaded; until then DataManager keeps its
    /// writes on the device.
    /// </summary>
    public static bool isInitData;

    /// <summary>
    /// Logs in with this device's id, then loads the player's data and the online config.
    /// </summary>
    public void Login(Action onDone)
    {
        LoginWithCustomIDRequest request = new LoginWithCustomIDRequest { CustomId = SystemInfo.deviceUniqueIdentifier, CreateAccount = true };
        PlayFabClientAPI.LoginWithCustomID(request, result =>
        {
            DataManager.UserPlayfabID = result.PlayFabId;
            PlayFabClientAPI.GetUserData(new GetUserDataRequest(), userData =>
            {
                LoadUserData(userData.Data);
                PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), titleData =>
                {
                    LoadOnlineConfig(titleData.Data);
                    isInitData = true;
                    onDone();
                }, OnError);
            }, OnError);
        }, OnError);
    }

    /// <summary>
    /// Keys are "TYPE:KEY" as DataManager.SetData sends them; each value goes back to PlayerPrefs as
    /// its type.
    /// </summary>
    private void LoadUserData(Dictionary<string, UserDataRecord> data)
    {
        foreach (KeyValuePair<string, UserDataRecord> pair in data)
        {
            string[] key = pair.Key.Split(new[] { ':' }, 2);
            string value = pair.Value.Value;
            switch ((DATA_TYPE)Enum.Parse(typeof(DATA_TYPE), key[0]))
            {
                case DATA_TYPE.INT:
                    PlayerPrefs.SetInt(key[1], int.Parse(value));
                    break;
                case DATA_TYPE.FLOAT:
                    PlayerPrefs.SetFloat(key[1], float.Parse(value));
                    break;
                case DATA_TYPE.BOOL:
                    PlayerPrefs.SetInt(key[1], bool.Parse(value) ? 1 : 0);
                    break;
                default:
                    PlayerPrefs.SetString(key[1], value);
                    break;
            }
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Writes the title data to the keys DataManager reads the online config from, then loads the
    /// game modes.
    /// </summary>
    private void LoadOnlineConfig(Dictionary<string, string> data)
    {
        DataManager.GameGlobalSettingData = data["GameGlobalSettingData"];
        DataManager.VideoOfferDataData = data["VideoOfferData"];
        DataManager.aiStyleManagerData = data["AIStyle"];
        DataManager.BotNames = data["BotNames"];
        DataManager.BotNames2 = data["BotNames2"];
        DataManager.ServerTimeout = float.Parse(data["ServerTimeout"], System.Globalization.CultureInfo.InvariantCulture);
        DataManager.SetString("Mode3vs3", data["Mode3vs3"]);
        DataManager.SetString("Mode1vs1", data["Mode1vs1"]);
        DataManager.OnlineConfig.JSONData.Instance.LoadData();
    }

    public void SetUserData(Dictionary<string, string> data, Action<UpdateUserDataResult> onSuccess, Action<PlayFabError> onError)
    {
        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = data }, onSuccess, onError);
    }

    public void UpdateUserTitleDisplayName(string displayName)
    {
        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = displayName }, result => { }, OnError);
    }

    private void OnError(PlayFabError error)
    {
        Debug.LogError(error.GenerateErrorReport());
    }
}
