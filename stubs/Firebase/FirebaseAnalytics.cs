// Stand-in for Firebase Analytics (Firebase.Analytics): events are recorded in FirebaseAnalytics.Events and logged; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        static FirebaseAnalytics() { EngineLoop.Resetting += Events.Clear; }

        public static void LogEvent(string name)
        {
            Events.Add(name);
            Debug.Log("<Firebase Analytics> " + name);
        }
    }
}
