/*
 * Each new listener takes the next value of a shared static counter as its Id, starting at 1.
 */
using System;

public class EventListener
{
    private static long _counter;
    public long Id { get; private set; }
    public string EventType;
    public bool IsOnce;
    public bool Pause;
    public Action<object> OnNotify;

    public EventListener()
    {
        _counter++;
        Id = _counter;
    }
}
