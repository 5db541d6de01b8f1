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
    /// A recording, reading or replication task the archive runs for a channel: the host gives it the
    /// source of the frames (for replication the peer server's archive) and starts it.
    /// </summary>
    public interface IArchiveSyncTarget : System.IDisposable
    {
        void InitializeSync(ArchiveStorage.ArchiveInfo archiveInfo, ArchiveStorage.ArchiveWriter archiveWriter, ArchiveStorage.ExternalFramesReceiver frameReceiver, System.Guid nameMonitor);

        void StartSync();
    }
}
