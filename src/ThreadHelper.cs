using System;
using UniRx;

public static class ThreadHelper
{
    /// <summary>
    /// Queues the action; it runs on the main thread in a later frame.
    /// </summary>
    public static void RunOnMainThread(Action action)
    {
        MainThreadDispatcher.Post(state => action(), null);
    }
}
