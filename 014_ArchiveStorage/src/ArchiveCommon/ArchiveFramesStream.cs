namespace ArchiveCommon
{
    /// <summary>
    /// Where a recording or replication task puts the frames of its channel.
    /// </summary>
    public abstract class ArchiveFramesStream
    {
        /// <summary>Puts a frame of the channel into the archive; false when it could not be stored.</summary>
        public abstract bool TryArchiveFrame(Gardalor.RealTimeFrameProviding.RawFrameWrapper frame);
    }

    /// <summary>
    /// A recording, reading or replication task the archive runs for a channel.
    /// </summary>
    public interface IArchiveSyncTarget
    {
    }
}
