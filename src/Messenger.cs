/*
 * Keeps one static table, shared by all callers, from message key to a combined delegate.
 * AddListener chains handlers, and Broadcast calls them in the order added. A key with no
 * listeners is silently skipped, and RemoveListener drops the key once its last handler goes.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Broadcasts a message key with its argument to every listener added under that key.
/// </summary>
public static class Messenger
{
    private static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener<T>(string eventType, Callback<T> handler)
    {
        Delegate d;
        eventTable.TryGetValue(eventType, out d);
        // Using two argument types under one key throws InvalidCastException, here or in
        // Broadcast.
        eventTable[eventType] = (Callback<T>)d + handler;
    }

    public static void RemoveListener<T>(string eventType, Callback<T> handler)
    {
        Delegate d;
        if (!eventTable.TryGetValue(eventType, out d))
        {
            return;
        }
        d = (Callback<T>)d - handler;
        if (d == null)
        {
            eventTable.Remove(eventType);
        }
        else
        {
            eventTable[eventType] = d;
        }
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            ((Callback<T>)d)(arg1);
        }
    }

    public static void Cleanup()
    {
        eventTable.Clear();
    }
}
