using System;
using System.Collections.Generic;

/// <summary>
/// Keeps objects for reuse. It starts with initialCount objects from the factory, and makes
/// growCount more whenever Pop finds it empty.
/// </summary>
public class ObjectPool<T>
{
    readonly Stack<T> pool = new Stack<T>();
    readonly Func<T> create;
    readonly int growCount;

    public ObjectPool(int initialCount, int growCount, Func<T> create)
    {
        this.create = create;
        this.growCount = growCount;
        Grow(initialCount);
    }

    void Grow(int count)
    {
        for (int i = 0; i < count; i++)
        {
            pool.Push(create());
        }
    }

    public void Push(T item)
    {
        pool.Push(item);
    }

    public T Pop()
    {
        if (pool.Count == 0)
        {
            Grow(growCount);
        }
        return pool.Pop();
    }
}
