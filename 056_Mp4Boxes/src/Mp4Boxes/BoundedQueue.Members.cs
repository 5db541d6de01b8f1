namespace Mp4Boxes
{
    public abstract partial class BoundedQueue<T>
    {
        /// <summary>The queue's limit, under the name the queue implementations use.</summary>
        protected int m2CPcRI9FHW => capacity;

        /// <summary>The queue's lock, under the name the queue implementations use.</summary>
        protected object Rx2PcgSNY5I => dataSyncRoot;

        /// <summary>The number of queued items.</summary>
        public int Count
        {
            get
            {
                lock (dataSyncRoot)
                {
                    return isExiting ? 0 : GetCount();
                }
            }
        }

        /// <summary>Drops every queued item.</summary>
        public void RemoveAll()
        {
            Reset();
        }
    }
}
