// Stand-in for Firebase Analytics: writes each event to the log.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        /// <summary>
        /// Names go unchecked here; Firebase drops events whose names are invalid.
        /// </summary>
        public static void LogEvent(string name) => Debug.Log("[analytics] " + name);
        public static void LogEvent(string name, string parameterName, long parameterValue) => Debug.Log("[analytics] " + name + " " + parameterName + "=" + parameterValue);
        public static void LogEvent(string name, string parameterName, string parameterValue) => Debug.Log("[analytics] " + name + " " + parameterName + "=" + parameterValue);
    }
}
