using System;
using System.Collections.Generic;

/// <summary>
/// Pool of plain class objects; an empty pool makes a new one.
/// </summary>
public class ObjectPools<T> : Pools
{
    private Stack<T> items = new Stack<T>();

    public void Create(bool destory)
    {
        isdestory = destory;
    }

    public T PopItem()
    {
        if (items.Count > 0)
        {
            return items.Pop();
        }
        return Activator.CreateInstance<T>();
    }

    public void PushItem(T item)
    {
        items.Push(item);
    }

    public override int GetSize()
    {
        return items.Count;
    }

    public override void Clear()
    {
        items.Clear();
    }

    public override void Dispose()
    {
        items.Clear();
    }
}
