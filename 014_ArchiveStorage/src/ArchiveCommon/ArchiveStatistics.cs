namespace ArchiveCommon
{
    public abstract class StatisticsCollectorBase
    {
    }

    /// <summary>
    /// Work done by the archive in one statistics interval.
    /// </summary>
    public class StatisticsRecord
    {
        public int UpdateIndexTasks;
        public int WriteLogs;
        public int WriteDbTasks;
        public int WaitObjects;
        public int WriteLogQueue;

        public void Initialize(int updateIndexTasks, int writeLogs, int writeDbTasks, int waitObjects, int writeLogQueue)
        {
            UpdateIndexTasks = updateIndexTasks;
            WriteLogs = writeLogs;
            WriteDbTasks = writeDbTasks;
            WaitObjects = waitObjects;
            WriteLogQueue = writeLogQueue;
        }
    }
}
