namespace ArchiveCommon
{
    public class FrameSaveRequest
    {
        public FrameSaveRequest(ChunkReader frame)
        {
            Frame = frame;
        }

        public ChunkReader Frame { get; }
    }

    /// <summary>
    /// Turns frames into the archive's chunks.
    /// </summary>
    public abstract class RawFrameConverterBase
    {
    }

    public class ArchiveOptions
    {
        /// <summary>
        /// Keeps every frame: the channels' thinning rules are not applied.
        /// </summary>
        public bool IsArchiveThinningDisabled { get; set; }
    }

    /// <summary>
    /// The archive as the server's services see it.
    /// </summary>
    public interface IArchiveService
    {
    }

    public interface IStorageDriveStatus
    {
    }

    public interface IArchiveTaskFactory
    {
    }

    public interface IArchiveEventSink
    {
    }
}
