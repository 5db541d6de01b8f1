/*
 * Implements the storage operations of BoundedQueue<T> with a Queue<T>, so items come out in
 * insertion order and trimming drops the oldest first. The first two constructors fill in defaults
 * and delegate to the third. The second passes its maxSize as startSize and int.MaxValue as
 * maxSize.
 */
using System.Collections.Generic;

namespace Mp4Boxes
{

    public class QueueBuffer<T> : BoundedQueue<T>
    {
        public QueueBuffer(int maxBuffSize, bool dontDeleteFree = false, bool memAllocator = false) : this(maxBuffSize, null, dontDeleteFree, memAllocator) { }

        public QueueBuffer(int maxSize, string debugName, bool dontLockBuff = false, bool isAllocator = false) : this(maxSize, int.MaxValue, debugName, dontLockBuff, isAllocator) { }

        public QueueBuffer(int startSize, int maxSize, string debugName, bool dontDeleteFree = false, bool isAllocator = false) : base(startSize, maxSize, debugName, dontDeleteFree, isAllocator)
        {
            // The initial capacity is twice startSize, so the queue does not grow until it holds
            // that many items.
            queue = new Queue<T>(startSize * 2);
        }

        protected override void Clear()
        {
            queue.Clear();
        }

        /// <summary>
        /// Drops the oldest items from the front until Count is at most capacity. Returns true
        /// if anything was dropped.
        /// </summary>
        protected override bool TrimToLimit()
        {
            bool result = false;
            while (queue.Count > capacity)
            {
                queue.Dequeue();
                result = true;
            }
            return result;
        }

        protected override void Enqueue(T item)
        {
            queue.Enqueue(item);
        }

        protected override T Dequeue()
        {
            // Queue<T>.Dequeue throws InvalidOperationException when the queue is empty.
            return queue.Dequeue();
        }

        protected override int GetCount()
        {
            return queue.Count;
        }

        protected override void Release()
        {
            // CountMatching checks for this null and returns 0.
            queue = null;
        }

        protected Queue<T> queue;

        public int CountMatching(System.Func<T, bool> action)
        {
            // The predicate runs while the lock on dataSyncRoot is held.
            lock (dataSyncRoot)
            {
                int num = 0;
                if (queue != null)
                {
                    foreach (T item in queue)
                    {
                        // Each item for which the predicate returns true adds one; an exception
                        // from the predicate propagates and releases the lock.
                        if (action(item))
                        {
                            num++;
                        }
                    }
                }
                return num;
            }
        }
    }
}
