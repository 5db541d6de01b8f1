namespace ArchiveCommon
{
    /// <summary>
    /// A stored frame as read back: its chunk and the header of its record.
    /// </summary>
    public class ArchiveItemRecord
    {
        public ChunkReader Reader;

        public HeaderRecord Header;

        public ChunkReader Frame => Reader;

        public ChunkReader Packet => Reader;

        public ChunkReader Data => Reader;
    }
}
