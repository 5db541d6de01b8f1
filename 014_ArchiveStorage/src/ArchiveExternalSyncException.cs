using System;

namespace ArchiveStorage
{
    /// <summary>
    /// Replication or external synchronisation could not run.
    /// </summary>
    [Serializable]
    public class ArchiveExternalSyncException : Exception
    {
        public ArchiveExternalSyncException(string message)
            : base(message)
        {
        }

        public ArchiveExternalSyncException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    internal static class QueueSettings
    {
        /// <summary>
        /// Frames of a replication queue from which the download waits for the writer.
        /// </summary>
        public const int CountFrames = 1000;
    }
}
