namespace ArchiveKeys
{
    /// <summary>
    /// Gives the buffers chunks are serialized into before they are written.
    /// </summary>
    public interface IChunkAllocator
    {
        ChunkBytes CreateReferencedBytes(int length);
    }
}
