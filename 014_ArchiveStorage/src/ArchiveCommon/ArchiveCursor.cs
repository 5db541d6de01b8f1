namespace ArchiveCommon
{
    /// <summary>
    /// The load of an archive queue: how many items wait and how many megabytes they take.
    /// </summary>
    public interface ArchiveCursor
    {
        int GetQueuedCount();

        int GetQueuedMegabytes();
    }

}

namespace ArchiveStorage
{
    public static class ArchiveCursorExtensions
    {
        /// <summary>
        /// Items waiting in the queue (what the statistics call wait objects).
        /// </summary>
        public static int GetWaitObjectsCount(this ArchiveCommon.ArchiveCursor cursor) => cursor?.GetQueuedCount() ?? 0;
    }
}
