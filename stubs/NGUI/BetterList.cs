// Stand-in for NGUI's BetterList<T>: a growable array with a public item count (size), used as a list.
using System.Collections.Generic;

public class BetterList<T>
{
    public delegate int CompareFunc(T left, T right);

    private T[] buffer;
    public int size = 0;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; ++i) yield return buffer[i];
    }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length) System.Array.Resize(ref buffer, size == 0 ? 32 : size * 2);
        buffer[size++] = item;
    }

    public bool Contains(T item)
    {
        return IndexOf(item) >= 0;
    }

    public int IndexOf(T item)
    {
        return buffer == null ? -1 : System.Array.IndexOf(buffer, item, 0, size);
    }

    public bool Remove(T item)
    {
        int index = IndexOf(item);
        if (index < 0) return false;
        RemoveAt(index);
        return true;
    }

    public void RemoveAt(int index)
    {
        if (index < 0 || index >= size) return;
        --size;
        System.Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
    }

    public void Clear()
    {
        // This stub also resets the used slots to default, whereas NGUI's Clear only sets size to
        // zero and leaves the old items in the buffer.
        if (buffer != null) System.Array.Clear(buffer, 0, size);
        size = 0;
    }

    /// <summary>Stable insertion sort of the first size items.</summary>
    public void Sort(CompareFunc comparer)
    {
        for (int i = 1; i < size; ++i)
        {
            T item = buffer[i];
            int j = i - 1;
            for (; j >= 0 && comparer(buffer[j], item) > 0; --j) buffer[j + 1] = buffer[j];
            buffer[j + 1] = item;
        }
    }
}
