namespace ArchiveCommon
{
    /// <summary>
    /// Queue load added up over several queues.
    /// </summary>
    public class ArchiveQueueSizes : ArchiveCursor
    {
        private int count;
        private int megabytes;

        public ArchiveQueueSizes()
        {
        }

        public ArchiveQueueSizes(int count, int megabytes)
        {
            this.count = count;
            this.megabytes = megabytes;
        }

        public int GetQueuedCount() => count;

        public int GetQueuedMegabytes() => megabytes;

        public void Add(ArchiveCursor cursor)
        {
            if (cursor == null)
                return;
            count += cursor.GetQueuedCount();
            megabytes += cursor.GetQueuedMegabytes();
        }

        public void AddContainerStatistics(ArchiveCursor cursor) => Add(cursor);
    }
}
