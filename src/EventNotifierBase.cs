/*
 * EventNotifier stores listeners by event type and then by listener Id. Notify gathers the
 * callbacks of listeners that are not paused and drops one-shot listeners before it calls
 * anything. Listen returns the listener so it can later be removed or paused. ListenOnce listeners
 * can only be removed by delivery, Remove(eventType) or Clear. Formatter and FpsUtil are small
 * static helpers for number text and frame pacing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A static field in a generic class is separate for each T, so every EventNotifier&lt;T&gt; has
/// its own listener set apart from the base Instance, which `new` hides here.
/// </summary>
public class EventNotifier<T> : EventNotifier where T : IEventNotifier, new()
{
    private static IEventNotifier _instance;

    public new static IEventNotifier Instance
    {
        get
        {
            if (_instance == null)
                _instance = new EventNotifier<T>();
            return _instance;
        }
    }

}


public class EventNotifier : IEventNotifier
{
    /// <summary>
    /// Creates the shared default notifier on first read and reuses it after that.
    /// </summary>
    public static IEventNotifier Instance => field ??= new EventNotifier();
    /// <summary>
    /// Event type maps to listener Id, which maps to the listener. Ids are unique, so a listener
    /// can't be registered twice under one type.
    /// </summary>
    private readonly Dictionary<string, Dictionary<long, EventListener>> _dict = new Dictionary<string, Dictionary<long, EventListener>>();

    public EventListener Listen(string eventType, Action callback)
    {
        var listener = new EventListener { EventType = eventType };
        listener.OnNotify = obj =>
        {
            if (callback != null)
                callback();
        };
        AddListener(eventType, listener);
        return listener;
    }

    public EventListener Listen<T>(string eventType, Action<T> callback)
    {
        var listener = new EventListener { EventType = eventType };
        listener.OnNotify = obj =>
        {
            // The payload is cast to T, so notifying with data of another type throws
            // InvalidCastException. A null payload throws for a value-type T.
            if (callback != null)
                callback((T)obj);
        };
        AddListener(eventType, listener);
        return listener;
    }

    public void ListenOnce(string eventType, Action callback)
    {
        var listener = new EventListener{EventType = eventType, IsOnce = true};
        listener.OnNotify = obj =>
        {
            if (callback != null)
                callback();
        };
        AddListener(eventType, listener);
    }

    public void ListenOnce<T>(string eventType, Action<T> callback)
    {
        var listener = new EventListener{EventType = eventType, IsOnce = true};
        listener.OnNotify = obj =>
        {
            if (callback != null)
                callback((T)obj);
        };
        AddListener(eventType, listener);
    }

    private void AddListener(string eventType, EventListener listener)
    {
        if (_dict.ContainsKey(eventType))
        {
            var dictEvent = _dict[eventType];
            dictEvent[listener.Id] = listener;
        }
        else
        {
            var dictEvent = new Dictionary<long, EventListener>();
            dictEvent.Add(listener.Id, listener);
            _dict.Add(eventType, dictEvent);
        }
    }

    public void Notify(string eventType)
    {
        Notify(eventType, null);
    }

    /// <summary>
    /// Callbacks run only after the dictionaries are updated, so a callback may Listen, Remove or
    /// Notify without changing a dictionary that is being enumerated. Listeners added during the
    /// calls wait until the next Notify. A listener removed by an earlier callback is still called
    /// in this round because its delegate was already collected.
    /// </summary>
    public void Notify(string eventType, object data)
    {
        if (_dict.ContainsKey(eventType))
        {
            var dictEvent = _dict[eventType];

            if (dictEvent.Count > 0)
            {
                var listCalls = new List<Action<object>>();
                var listDelete = new List<long>();
                //Gom lại các hàm và lưu lại instance bị xóa
                foreach (var ev in dictEvent)
                {
                    var evListener = ev.Value;
                    // A paused one-shot listener is skipped and is not used up; it stays
                    // registered for a later Notify.
                    if (evListener.Pause) continue;

                    if (evListener.OnNotify != null)
                        listCalls.Add(evListener.OnNotify);

                    if (evListener.IsOnce)
                        listDelete.Add(ev.Key);
                }

                //Xóa những instance bị xóa
                if (listDelete.Count > 0)
                {
                    foreach (var ev in listDelete)
                    {
                        dictEvent.Remove(ev);
                    }
                }

                if (dictEvent.Count == 0)
                {
                    // Dropping the empty entry keeps ContainEvent false once the last listener is
                    // gone.
                    _dict.Remove(eventType);
                }

                //Thực thi các hàm
                if (listCalls.Count > 0)
                {
                    foreach (var call in listCalls)
                    {
                        call(data);
                    }
                }
            }
        }
    }

    public bool ContainEvent(string eventType)
    {
        return _dict.ContainsKey(eventType);
    }

    public void Remove(string eventType)
    {
        if (_dict.ContainsKey(eventType))
        {
            _dict.Remove(eventType);
        }
    }

    public void Remove(EventListener listener)
    {
        if (listener == null) return;
        var eventType = listener.EventType;
        if (_dict.ContainsKey(eventType))
        {
            var dictEvent = _dict[eventType];
            if (dictEvent.ContainsKey(listener.Id))
            {
                dictEvent.Remove(listener.Id);
                if (dictEvent.Count == 0)
                    _dict.Remove(eventType);
            }
        }
    }

    public void Clear()
    {
        _dict.Clear();
    }
}

public static class Formatter
{
    public static string FormatNumber(int number)
    {
        // N0 uses the current culture's group separator and no decimals; in en-US, 1234567 becomes
        // "1,234,567".
        return string.Format("{0:N0}", number);
    }
}

/// <summary>
/// Fps da ga
/// </summary>
public static class FpsUtil
{
    public static void SetFps(bool isHigh)
    {
        // vSyncCount 1 waits for every vertical blank and 2 for every second one, so a 60 Hz
        // display gives about 60 or 30 fps.
        QualitySettings.vSyncCount = isHigh ? 1 : 2;
    }
}
