using System.Threading;

namespace ArchiveCommon
{
    /// <summary>
    /// Counts of work done by the archive's background tasks, for the statistics.
    /// </summary>
    public static class SystemCounters
    {
        public static int WriteLogCounter;

        public static int WriteDbTaskCounter;

        private static int updateIndexTaskCounter;

        public static int GetUpdateIndexTaskCounter() => Volatile.Read(ref updateIndexTaskCounter);

        public static void CountUpdateIndexTask() => Interlocked.Increment(ref updateIndexTaskCounter);
    }
}
