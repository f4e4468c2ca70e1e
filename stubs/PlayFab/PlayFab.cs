// Stand-in for the PlayFab client SDK (PlayFab, PlayFab.ClientModels): login as a local guest always succeeds; display name and user data are kept in playfab.json under EngineLoop.DataFolder; title data comes from Resources/PlayFabTitleData.json. Answers come on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public class PlayFabError
    {
        public string ErrorMessage;
        public string GenerateErrorReport() => ErrorMessage;
    }

    public static class PlayFabClientAPI
    {
        private class Account
        {
            public string PlayFabId;
            public string DisplayName;
            public Dictionary<string, string> UserData = new Dictionary<string, string>();
        }

        private static Account account;

        static PlayFabClientAPI() { EngineLoop.Resetting += () => account = null; }

        private static string FilePath => Path.Combine(EngineLoop.DataFolder, "playfab.json");

        /// <summary>The guest account of this data folder, made on first login; its id comes from the custom id.</summary>
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // The saved account is used whatever CustomId is given, and CreateAccount is ignored;
            // PlayFab logs into the account linked to that custom id and fails when none exists
            // and CreateAccount is false.
            account = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Account>(File.ReadAllText(FilePath)) : null;
            bool created = account == null;
            if (created)
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(request.CustomId ?? "guest"));
                account = new Account { PlayFabId = Convert.ToHexString(hash, 0, 8) };
                Save();
            }
            Debug.Log("<PlayFab> logged in as local guest " + account.PlayFabId + (created ? " (new)" : string.Empty));
            LoginResult result = new LoginResult { PlayFabId = account.PlayFabId };
            NextFrame.Run(() => resultCallback?.Invoke(result));
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => new GetTitleDataResult { Data = TitleData() }, resultCallback, errorCallback);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => new GetUserDataResult
            {
                Data = account.UserData.ToDictionary(p => p.Key, p => new UserDataRecord { Value = p.Value })
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                foreach (var pair in request.Data ?? new Dictionary<string, string>())
                {
                    account.UserData[pair.Key] = pair.Value;
                }
                Save();
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                // Any name is kept, even null or empty; PlayFab rejects display names outside 3 to
                // 25 characters and names another player already has.
                account.DisplayName = request.DisplayName;
                Save();
                return new UpdateUserTitleDisplayNameResult();
            }, resultCallback, errorCallback);
        }

        /// <summary>Works out the answer now (or the not-logged-in error) and hands it over on the next frame.</summary>
        private static void Answer<T>(Func<T> answer, Action<T> resultCallback, Action<PlayFabError> errorCallback)
        {
            // Being logged out is the only error here; no network or service failure ever reaches
            // errorCallback.
            if (account == null)
            {
                PlayFabError error = new PlayFabError { ErrorMessage = "Must be logged in to call this method" };
                NextFrame.Run(() => errorCallback?.Invoke(error));
                return;
            }
            T result = answer();
            NextFrame.Run(() => resultCallback?.Invoke(result));
        }

        private static void Save()
        {
            Directory.CreateDirectory(EngineLoop.DataFolder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(account, Formatting.Indented));
        }

        /// <summary>Title data from the shipped settings file: each top-level key, its value as text (objects as JSON).</summary>
        private static Dictionary<string, string> TitleData()
        {
            TextAsset file = Resources.Load<TextAsset>("PlayFabTitleData");
            var data = new Dictionary<string, string>();
            if (file != null)
            {
                foreach (var pair in JObject.Parse(file.text))
                {
                    data[pair.Key] = pair.Value.Type == JTokenType.String ? (string)pair.Value : pair.Value.ToString(Formatting.None);
                }
            }
            return data;
        }
    }
}

namespace PlayFab.ClientModels
{
    public class LoginWithCustomIDRequest { public string CustomId; public bool CreateAccount; }
    public class LoginResult { public string PlayFabId; }
    public class UserDataRecord { public string Value; }
    public class GetTitleDataRequest { }
    public class GetTitleDataResult { public Dictionary<string, string> Data; }
    public class GetUserDataRequest { }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
    public class UpdateUserDataRequest { public Dictionary<string, string> Data; }
    public class UpdateUserDataResult { }
    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { }
}
