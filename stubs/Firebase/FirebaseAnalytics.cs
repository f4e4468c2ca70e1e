// Stand-in for Firebase Analytics (Firebase.Analytics): events are logged; nothing is sent.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            Debug.Log("<Firebase Analytics> " + name);
        }
    }
}
