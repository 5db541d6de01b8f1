/*
 * Reports Finished with no chunks for every request, and its Dispose does nothing.
 */
using System;
using Gardalor.NewArchive;

namespace ArchiveStorage
{
    class EmptyChunkReader : ArchiveCommon.ArchiveStream, ArchiveCommon.IChunkReader<MediaChunkWithDependencies>, IDisposable
    {
        public MediaChunkWithDependencies[] ReadChunks(ArchiveCommon.ChunkRequest request, out MediaStreamStatuses status)
        {
            status = MediaStreamStatuses.Finished;
            return new MediaChunkWithDependencies[0];
        }

        public void Dispose()
        {
        }
    }
}
