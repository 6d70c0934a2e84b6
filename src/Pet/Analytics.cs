/*
 * Forwards each event to Firebase Analytics under its name with its parameters; callers reach it
 * through the static Instance that Awake sets.
 */
using Firebase.Analytics;
using UnityEngine;

namespace Pet
{
    /// <summary>
    /// Hands the game's analytics events to Firebase.
    /// </summary>
    public class Analytics : MonoBehaviour
    {
        public static Analytics Instance;

        private void Awake()
        {
            Instance = this;
        }

        public void AddLog(AnalitycsEvent analitycsEvent)
        {
            FirebaseAnalytics.LogEvent(analitycsEvent.eventName, analitycsEvent.GetParameters());
        }
    }
}
