using ArchiveStorage;

namespace Gardalor.ClientServer
{
    /// <summary>
    /// The server's archive (014) as the playback readers (026) read it.
    /// </summary>
    public class FrameReceiverSource : ArchiveFrameReaders.ArchiveSource
    {
        public FrameReceiverSource(ArchiveManager archiveManager)
            : base(new m7PtxAxH3O98Jrwsbct.ArchiveAccessor(new ArchivePlaybackIndex(archiveManager)))
        {
        }
    }
}
