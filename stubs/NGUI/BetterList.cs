/*
 * Replaces NGUI's BetterList<T>, written from its callers: a growable list whose backing array
 * (buffer) and used length (size) are open to the caller.
 */
using System;

public class BetterList<T>
{
    public T[] buffer;
    public int size;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    // Makes room for at least count items; the size stays as it is.
    public void Prepare(int count)
    {
        if (buffer == null || buffer.Length < count)
        {
            var grown = new T[Math.Max(count, 8)];
            if (buffer != null && size > 0)
                Array.Copy(buffer, grown, size);
            buffer = grown;
        }
    }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length)
            Prepare(buffer == null ? 8 : buffer.Length * 2);
        buffer[size++] = item;
    }

    public void AddRange(BetterList<T> items)
    {
        if (items == null || items.size == 0)
            return;
        CopyRange(items, 0, size, items.size);
    }

    // Copies count items of source, from sourceIndex, to position index, growing as needed.
    public void CopyRange(BetterList<T> source, int sourceIndex, int index, int count)
    {
        if (count <= 0)
            return;
        Prepare(Math.Max(index + count, buffer == null ? 0 : buffer.Length));
        Array.Copy(source.buffer, sourceIndex, buffer, index, count);
        if (index + count > size)
            size = index + count;
    }

    public bool Remove(T item)
    {
        for (int i = 0; i < size; i++)
        {
            if (Equals(buffer[i], item))
            {
                size--;
                Array.Copy(buffer, i + 1, buffer, i, size - i);
                buffer[size] = default(T);
                return true;
            }
        }
        return false;
    }

    public void Clear()
    {
        size = 0;
    }

    // Drops the references held beyond size.
    public void CleanItems()
    {
        if (buffer != null)
            Array.Clear(buffer, size, buffer.Length - size);
    }
}
