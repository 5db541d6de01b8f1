namespace ArchiveCommon
{
    /// <summary>
    /// Where a recording or replication task puts the frames of its channel.
    /// </summary>
    public abstract class ArchiveFramesStream
    {
    }

    /// <summary>
    /// A recording, reading or replication task the archive runs for a channel.
    /// </summary>
    public interface IArchiveSyncTarget
    {
    }
}
