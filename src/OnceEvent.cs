using System;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// An event whose handlers each run once: firing runs every handler subscribed so far and forgets
/// them. SubscribeOnce returns an action that cancels the subscription.
/// </summary>
public class OnceEvent<T>
{
    List<Action<T>> handlers = new List<Action<T>>();

    public Action SubscribeOnce(Action<T> handler)
    {
        handlers.Add(handler);
        return () => handlers.Remove(handler);
    }

    public void Fire(T value)
    {
        var firing = handlers;
        handlers = new List<Action<T>>();
        foreach (var handler in firing)
        {
            handler(value);
        }
    }
}

public class OnceEvent : OnceEvent<Unit>
{
    public Action SubscribeOnce(Action handler)
    {
        return SubscribeOnce(_ => handler());
    }

    public void Fire()
    {
        Fire(Unit.Default);
    }
}
