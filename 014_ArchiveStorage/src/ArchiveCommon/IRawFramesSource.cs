using System;
using ArchiveStorage;

namespace ArchiveCommon
{
    /// <summary>
    /// Reads frames of an archive stream back as frames, each with the frames it depends on.
    /// </summary>
    public interface IRawFramesSource : IDisposable
    {
        RawFrameChunk[] ReadRawFrames(ChunkRequest request, out MediaStreamStatuses status);
    }
}
