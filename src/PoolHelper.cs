/*
 * A pool of reusable objects (map labels, effects). Pop takes one from the pool, or makes one when
 * it is empty, and readies it; Push parks it (up to the pool's size, beyond which it is destroyed);
 * Prepare makes objects ahead of need, and Clear destroys the parked ones.
 */
using System;
using System.Collections.Generic;

public class PoolHelper<T> where T : class
{
    private readonly Action<T> _onPush;
    private readonly Action<T> _onPop;
    private readonly Func<T> _create;
    private readonly Action<T> _destroy;
    private readonly int _maxSize;
    private readonly Stack<T> _items = new Stack<T>();

    public PoolHelper(Action<T> onPush, Action<T> onPop, Func<T> create, Action<T> destroy, int maxSize)
    {
        _onPush = onPush;
        _onPop = onPop;
        _create = create;
        _destroy = destroy;
        _maxSize = maxSize;
    }

    public int Count
    {
        get { return _items.Count; }
    }

    public void Prepare(int count)
    {
        while (_items.Count < count && _items.Count < _maxSize)
        {
            var item = _create();
            if (item == null)
                return;
            Push(item);
        }
    }

    public T Pop()
    {
        var item = _items.Count > 0 ? _items.Pop() : _create();
        if (item != null && _onPop != null)
            _onPop(item);
        return item;
    }

    public void Push(T item)
    {
        if (item == null)
            return;
        if (_items.Count >= _maxSize)
        {
            if (_destroy != null)
                _destroy(item);
            return;
        }
        if (_onPush != null)
            _onPush(item);
        _items.Push(item);
    }

    public void PushAndNull(ref T item)
    {
        Push(item);
        item = null;
    }

    public void Clear()
    {
        while (_items.Count > 0)
        {
            var item = _items.Pop();
            if (_destroy != null)
                _destroy(item);
        }
    }
}
