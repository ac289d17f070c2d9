/*
 * Sends the string form of any object to Firebase Analytics as an event name.
 */
using Firebase.Analytics;

public class Analytics
{
    public static void LogEvent(object eventName)
    {
        FirebaseAnalytics.LogEvent("" + eventName);
    }
}
