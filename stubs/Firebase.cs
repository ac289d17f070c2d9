// Stand-in for Firebase Analytics: LogEvent writes the event to the log.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            UnityEngine.Debug.Log("[FirebaseAnalytics] " + name);
        }
    }
}
