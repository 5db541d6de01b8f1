using System.Threading;

namespace ArchiveCommon
{
    /// <summary>
    /// Counts of work done by the archive's background tasks, for the statistics.
    /// </summary>
    public static class SystemCounters
    {
        public static long WriteLogCounter;

        public static long WriteDbTaskCounter;

        private static long updateIndexTaskCounter;

        public static long GetUpdateIndexTaskCounter() => Interlocked.Read(ref updateIndexTaskCounter);

        public static void CountUpdateIndexTask() => Interlocked.Increment(ref updateIndexTaskCounter);
    }
}
