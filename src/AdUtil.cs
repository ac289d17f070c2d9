/*
 * Static helpers for ad code: main-thread dispatch and delayed runs through ThreadHelper and
 * Runner, plus null-tolerant string trimming.
 */
using System;
using GoogleMobileAds.Api;

public static class AdUtil
{
    public static void AddTestDevice(AdRequest.Builder builder)
    {
    }

    public static void RunOnMainThread(Action action)
    {
        ThreadHelper.RunOnMainThread(action);
    }

    public static Runner Delay(float delay, Action action)
    {
        return Runner.Delay(delay, true, action);
    }

    public static void Trim(ref string str)
    {
        // A null string is left as null.
        if(null != str)
            str = str.Trim();
    }
}
