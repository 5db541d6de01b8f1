namespace Mp4Boxes
{
    public abstract partial class BoundedQueue<T>
    {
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
