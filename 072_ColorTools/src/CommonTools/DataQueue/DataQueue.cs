/*
 * Backs DataQueueBase with a generic Queue. The base class takes SyncObj and calls these
 * overrides, which add at the tail, remove from the head and drop from the head on overflow. Items
 * dropped by clearing or shrinking are disposed if they implement Gardalor.IReferencedData.
 */
using System;
using System.Collections.Generic;

namespace CommonTools.DataQueue
{
    public class DataQueue<T> : DataQueueBase<T>
    {
        protected Queue<T> Items;
        public DataQueue(Int32 maxItemsSize, Boolean needFullDecode = false, Boolean isVisualizatorQueue = false)
            : this(maxItemsSize, null, needFullDecode, isVisualizatorQueue) { }

        public DataQueue(Int32 maxItemsSize, String groupName, Boolean needFullDecode = false, Boolean isVisualizatorQueue = false)
            : this(maxItemsSize, Int32.MaxValue, groupName, needFullDecode, isVisualizatorQueue) { }

        public DataQueue(Int32 maxItemsSize, Int32 denyToEnqueueSize, String groupName, Boolean needFullDecode = false, Boolean isVisualizatorQueue = false)
            :base(maxItemsSize, denyToEnqueueSize, groupName, needFullDecode, isVisualizatorQueue)
        {
            // Initial capacity is twice the limit; Enqueue adds an item before _Shrink trims back
            // to MaxItemsSize.
            Items = new Queue<T>(maxItemsSize * 2);
        }

        protected override void _Clear()
        {
            foreach (var item in Items)
                (item as Gardalor.IReferencedData)?.Dispose();

            Items.Clear();
        }

        protected override Boolean _Shrink()
        {
            Boolean shrinked = false;
            // Drops the oldest items first; e.g. with limit 3, five queued items lose two and the
            // result is true, while three queued give false.
            while (Items.Count > MaxItemsSize)
            {
                (Items.Dequeue() as Gardalor.IReferencedData)?.Dispose();
                shrinked = true;
            }

            return shrinked;
        }

        protected override Boolean _TryEnqueue(T data)
        {
            Items.Enqueue(data);
            // Never refuses an item; capacity is checked in the base class filter.
            return true;
        }

        protected override T _Dequeue()
        {
            return Items.Dequeue();
        }

        /// <summary>
        /// Returns 0 once _Dispose has set Items to null.
        /// </summary>
        protected override Int32 _Count => Items?.Count ?? 0;

        protected override void _Dispose()
        {
            if (Items != null)
            {
                _Clear();
                Items = null;
            }
        }

        /// <summary>
        /// Counts matching items under SyncObj, so the predicate runs while the queue is locked;
        /// after dispose the count is 0.
        /// </summary>
        public Int32 PositiveConditionCount(Func<T, Boolean> predicate)
        {
            lock (SyncObj)
            {
                Int32 count = 0;
                if (Items != null)
                {
                    foreach (T item in Items)
                    {
                        if (predicate(item))
                            count++;
                    }
                }

                return count;
            }
        }
    }
}
