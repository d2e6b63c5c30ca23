/*
 * Keeps a single multicast delegate per event name and invokes it on Broadcast. Listeners are
 * added and removed by combining delegates. A broadcast runs only when its argument types match
 * the stored delegate type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's event bus: listeners are kept by event name (Events.*) and called on Broadcast.
/// On each scene load (MessengerHelper) the listeners of destroyed objects are dropped;
/// those of objects kept across scenes stay.
/// </summary>
public static class Messenger
{
    /// <summary>
    /// One combined delegate per event name. Adding a listener of a different delegate type under
    /// an existing name makes Delegate.Combine throw.
    /// </summary>
    static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
    static MessengerHelper helper;

    /// <summary>
    /// Creates the helper object the first time a listener is added or an event is broadcast, and
    /// keeps it in the static field.
    /// </summary>
    static void EnsureHelper()
    {
        if (helper == null)
            helper = new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
    }

    static void Add(string eventType, Delegate listener)
    {
        EnsureHelper();
        // If the name is new, d stays null, and Combine(null, listener) returns just the listener.
        eventTable.TryGetValue(eventType, out Delegate d);
        eventTable[eventType] = Delegate.Combine(d, listener);
    }

    static void Remove(string eventType, Delegate listener)
    {
        // Removing from an unknown event does nothing. Delegate.Remove drops the last matching
        // entry, and an emptied entry's key is deleted, so the table holds no null delegates.
        if (!eventTable.TryGetValue(eventType, out Delegate d))
            return;
        d = Delegate.Remove(d, listener);
        if (d == null)
            eventTable.Remove(eventType);
        else
            eventTable[eventType] = d;
    }

    static T Get<T>(string eventType) where T : Delegate
    {
        EnsureHelper();
        eventTable.TryGetValue(eventType, out Delegate d);
        // The as cast yields null when the stored type differs, for example Action<int> stored but
        // Action requested. The Broadcast overloads then invoke nothing.
        return d as T;
    }

    public static void AddListener(string eventType, Action handler) { Add(eventType, handler); }
    public static void AddListener<T>(string eventType, Action<T> handler) { Add(eventType, handler); }
    public static void AddListener<T, U>(string eventType, Action<T, U> handler) { Add(eventType, handler); }
    public static void AddListener<T, U, V>(string eventType, Action<T, U, V> handler) { Add(eventType, handler); }
    public static void RemoveListener(string eventType, Action handler) { Remove(eventType, handler); }
    public static void RemoveListener<T>(string eventType, Action<T> handler) { Remove(eventType, handler); }

    public static void Broadcast(string eventType) { Get<Action>(eventType)?.Invoke(); }
    public static void Broadcast<T>(string eventType, T arg1) { Get<Action<T>>(eventType)?.Invoke(arg1); }
    public static void Broadcast<T, U>(string eventType, T arg1, U arg2) { Get<Action<T, U>>(eventType)?.Invoke(arg1, arg2); }
    public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3) { Get<Action<T, U, V>>(eventType)?.Invoke(arg1, arg2, arg3); }

    /// <summary>Drops the listeners whose objects are destroyed.</summary>
    public static void Cleanup()
    {
        // The keys are copied because Remove changes the dictionary during the loop. Unity's ==
        // reports true for a destroyed object, and static methods have no Target, so they are
        // kept.
        foreach (string eventType in new List<string>(eventTable.Keys))
            foreach (Delegate listener in eventTable[eventType].GetInvocationList())
                if (listener.Target is UnityEngine.Object owner && owner == null)
                    Remove(eventType, listener);
    }
}
