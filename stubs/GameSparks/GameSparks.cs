// Stand-in for the GameSparks SDK and its real-time sample classes (GameSparksManager, RTSessionInfo): no real-time session ever exists; requests answer on the next frame as unavailable.
using System;
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.RT;
using Newtonsoft.Json;
using UnityEngine;

namespace GameSparks.Core
{
    public class GSData
    {
        protected readonly Dictionary<string, object> data;
        public GSData(Dictionary<string, object> data) { this.data = data ?? new Dictionary<string, object>(); }
        public GSData GetGSData(string name)
        {
            object v;
            return data.TryGetValue(name, out v) && v is Dictionary<string, object> d ? new GSData(d) : null;
        }
        public override string ToString() => JsonConvert.SerializeObject(data);
    }
}

namespace GameSparks.Api.Messages
{
    /// <summary>Matchmaking message; never sent here, as no match is ever found.</summary>
    public class MatchFoundMessage { }
}

namespace GameSparks.Api.Responses
{
    public class LogEventResponse
    {
        public GSData Errors { get; internal set; }
        public bool HasErrors => Errors != null;
        public GSData ScriptData { get; internal set; }
    }
}

namespace GameSparks.Api.Requests
{
    public class LogEventRequest
    {
        private string eventKey;

        public LogEventRequest SetEventKey(string eventKey) { this.eventKey = eventKey; return this; }
        public LogEventRequest SetEventAttribute(string name, string value) => this;

        /// <summary>The service is unavailable: the callback gets an error response on the next frame.</summary>
        public void Send(Action<GameSparks.Api.Responses.LogEventResponse> callback)
        {
            Debug.Log("<GameSparks> " + eventKey + ": service unavailable");
            var errors = new GSData(new Dictionary<string, object> { { "error", "unavailable" } });
            NextFrame.Run(() => callback?.Invoke(new GameSparks.Api.Responses.LogEventResponse { Errors = errors, ScriptData = new GSData(null) }));
        }
    }
}

namespace GameSparks.RT
{
    public class GameSparksRT
    {
        public enum DeliveryIntent { RELIABLE, UNRELIABLE }
    }

    /// <summary>Indexed values of a real-time packet.</summary>
    public class RTData : IDisposable
    {
        private readonly Dictionary<uint, object> values = new Dictionary<uint, object>();

        public static RTData Get() => new RTData();
        public void Dispose() { }

        private RTData Set(uint index, object value) { values[index] = value; return this; }
        private T? Get<T>(uint index) where T : struct
        {
            object v;
            return values.TryGetValue(index, out v) ? (T)v : null;
        }

        public RTData SetInt(uint index, int value) => Set(index, value);
        public RTData SetLong(uint index, long value) => Set(index, value);
        public RTData SetFloat(uint index, float value) => Set(index, value);
        public RTData SetVector2(uint index, Vector2 value) => Set(index, value);
        public RTData SetVector3(uint index, Vector3 value) => Set(index, value);
        public int? GetInt(uint index) => Get<int>(index);
        public long? GetLong(uint index) => Get<long>(index);
        public float? GetFloat(uint index) => Get<float>(index);
        public Vector2? GetVector2(uint index) => Get<Vector2>(index);
        public Vector3? GetVector3(uint index) => Get<Vector3>(index);
    }

    public class RTPacket
    {
        public int Sender;
        public RTData Data;
    }
}

/// <summary>The real-time session; with no session nothing is sent and there is no peer id.</summary>
public class GameSparksRTUnity
{
    private static GameSparksRTUnity instance;
    public static GameSparksRTUnity Instance => instance ??= new GameSparksRTUnity();

    public int? PeerId => null;

    public int SendData(int opCode, GameSparksRT.DeliveryIntent intent, RTData data, int[] targetPlayers) => 0;
}

/// <summary>Sample session info: its player record.</summary>
public class RTSessionInfo
{
    [Serializable]
    public class RTPlayer
    {
        public string id;
    }
}

/// <summary>Sample manager; a scene may hold one, but it never has a session.</summary>
public class GameSparksManager : MonoBehaviour
{
    private static GameSparksManager instance;

    public static GameSparksManager Instance() => instance != null ? instance : instance = FindObjectOfType<GameSparksManager>();

    public RTSessionInfo GetSessionInfo() => null;

    public GameSparksRTUnity GetRTSession() => GameSparksRTUnity.Instance;
}
