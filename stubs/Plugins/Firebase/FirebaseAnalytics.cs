// Stand-in for the Firebase analytics plug-in: logs each event instead of sending it.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params object[] parameters)
        {
            Debug.Log("FirebaseAnalytics: " + name + (parameters.Length > 0 ? " " + string.Join(", ", parameters) : ""));
        }
    }
}
