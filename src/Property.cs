/*
 * Observable value. Setting Value stores it and passes it to every registered listener, even when
 * it equals the old value. OnChange hands out listeners with increasing ids, which RemoveListener
 * accepts directly or through the listener.
 */
using System;
using System.Collections.Generic;

public class PropertyListener<T>
{
    public int Id;
    public Action<T> Action;

    public void Notify(T obj)
    {
        if (Action != null)
            Action(obj);
    }
}

public class Property<T>
{
    private T _value;
    private int _lastId;
    private readonly Dictionary<int, PropertyListener<T>> _listeners = new Dictionary<int, PropertyListener<T>>();

    public T Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
            Notify();
        }
    }

    private void Notify()
    {
        if (_listeners.Count > 0)
        {
            // Listeners must not call OnChange or RemoveListener while being notified, because
            // changing a Dictionary during enumeration throws InvalidOperationException.
            foreach (var listener in _listeners)
            {
                listener.Value.Notify(_value);
            }
        }
    }

    public PropertyListener<T> OnChange(Action<T> action)
    {
        // Ids start at 0 and are never reused after removal.
        int id = _lastId;
        _lastId++;
        var listener = new PropertyListener<T>{Id = id, Action = action};
        _listeners[id] = listener;
        return listener;
    }

    public void RemoveListener(int id)
    {
        if (_listeners.ContainsKey(id))
        {
            _listeners.Remove(id);
        }
    }

    public void RemoveListener(PropertyListener<T> listener)
    {
        if (listener != null)
        {
            RemoveListener(listener.Id);
        }
    }
}
