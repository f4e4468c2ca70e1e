using System;
using System.Collections.Generic;

/// <summary>
/// Message bus keyed by event type: handlers added for T get every raised message of type T.
/// </summary>
public static class GameUtils
{
    public delegate void GameActionCallBack();

    private static Dictionary<Type, Delegate> _handlers = new Dictionary<Type, Delegate>();

    /// <summary>
    /// Starts an empty handler table.
    /// </summary>
    public static void EventHandlerIni()
    {
        _handlers = new Dictionary<Type, Delegate>();
    }

    /// <summary>
    /// Drops every handler.
    /// </summary>
    public static void EventHandlerReset()
    {
        _handlers.Clear();
    }

    public static void AddHandler<T>(Action<T> handler)
    {
        Delegate d;
        _handlers.TryGetValue(typeof(T), out d);
        _handlers[typeof(T)] = Delegate.Combine(d, handler);
    }

    public static void RemoveHandler<T>(Action<T> handler)
    {
        Delegate d;
        if (_handlers.TryGetValue(typeof(T), out d))
            _handlers[typeof(T)] = Delegate.Remove(d, handler);
    }

    public static void RaiseMessage<T>(T msg)
    {
        Delegate d;
        if (_handlers.TryGetValue(typeof(T), out d) && d != null)
            ((Action<T>)d)(msg);
    }
}
