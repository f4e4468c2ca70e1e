// Stand-in for FMOD for Unity (FMODUnity, FMOD, FMOD.Studio): no sound; each event started or stopped is logged.
using System;
using UnityEngine;

namespace FMODUnity
{
    /// <summary>Marks a string field as an FMOD event path.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute { }

    public static class RuntimeManager
    {
        /// <summary>Logs a start or stop, e.g. "start event:/UI/Click (volume 1)".</summary>
        internal static void Record(string call)
        {
            Debug.Log("<FMOD> " + call);
        }

        public static FMOD.Studio.EventInstance CreateInstance(string path) => new FMOD.Studio.EventInstance(path);
    }

    public static class RuntimeUtils
    {
        public static FMOD.ATTRIBUTES_3D To3DAttributes(Vector3 position) => new FMOD.ATTRIBUTES_3D();
    }
}

namespace FMOD
{
    public enum RESULT { OK }

    public struct ATTRIBUTES_3D { }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT }

    /// <summary>A handle to one event; default(EventInstance) is not valid.</summary>
    public struct EventInstance
    {
        private class State { public string path; public float volume = 1f; }
        private readonly State s;

        internal EventInstance(string path) { s = new State { path = path }; }

        public bool isValid() => s != null;
        public RESULT start() { FMODUnity.RuntimeManager.Record("start " + s.path + " (volume " + s.volume + ")"); return RESULT.OK; }
        public RESULT stop(STOP_MODE mode) { FMODUnity.RuntimeManager.Record("stop " + s.path); return RESULT.OK; }
        public RESULT release() => RESULT.OK;
        public RESULT setVolume(float value) { s.volume = value; return RESULT.OK; }
        public RESULT set3DAttributes(ATTRIBUTES_3D attributes) => RESULT.OK;
    }
}
