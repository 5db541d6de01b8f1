namespace ArchiveStorage
{
    /// <summary>
    /// A stored frame with the stored frames it depends on.
    /// </summary>
    public class MediaChunkWithDependencies
    {
        public ArchiveCommon.ArchiveItemRecord Chunk;

        public ArchiveCommon.ArchiveItemRecord[] Dependencies;
    }
}
