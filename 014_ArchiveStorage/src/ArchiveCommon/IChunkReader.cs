using ArchiveStorage;

namespace ArchiveCommon
{
    /// <summary>
    /// Reads stored frames in the request's direction from where the previous read stopped.
    /// </summary>
    public interface IChunkReader<T>
    {
        T[] ReadChunks(ChunkRequest request, out MediaStreamStatuses status);
    }
}
