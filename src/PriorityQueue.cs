/*
 * Implements a minimum priority queue as an unsorted list. Enqueue appends, and Dequeue scans
 * every record for the lowest priority, so its cost grows with the count. Among equal lowest
 * priorities the earliest added wins, since the scan only moves on a strictly lower value.
 */
using System.Collections.Generic;

public class PriorityQueue<T>
{
    private List<Record> queue = new List<Record>();

    public PriorityQueue()
    {
    }

    public int Count
    {
        get
        {
            return queue.Count;
        }
    }

    public void Enqueue(T item, int priority)
    {
        queue.Add(new Record(item, priority));
    }

    /// <summary>
    /// On an empty queue the loop is skipped and reading queue[0] throws, so callers check Count
    /// first.
    /// </summary>
    public T Dequeue()
    {
        int index = 0;
        for (int i = 0; i < queue.Count; i++)
        {
            if (queue[i].Priority < queue[index].Priority)
            {
                index = i;
            }
        }
        T item = queue[index].Item;
        queue.RemoveAt(index);
        return item;
    }

    // The Record class holds the item and its priority.
    public class Record
    {
        public T Item;
        public int Priority;

        public Record(T i, int p)
        {
            Item = i; Priority = p;
        }
    }
}
