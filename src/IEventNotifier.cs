/*
 * Publish and subscribe by string event name. Listeners take either no data or a typed value,
 * Listen returns a handle that Remove accepts, and Notify can pass one object along.
 */
using System;

public interface IEventNotifier
{
    EventListener Listen(string eventType, Action callback);
    EventListener Listen<T>(string eventType, Action<T> callback);
    void ListenOnce(string eventType, Action callback);
    void ListenOnce<T>(string eventType, Action<T> callback);
    void Notify(string eventType);
    void Notify(string eventType, object data);
    bool ContainEvent(string eventType);
    void Remove(string eventType);
    void Remove(EventListener listener);
    void Clear();
}
