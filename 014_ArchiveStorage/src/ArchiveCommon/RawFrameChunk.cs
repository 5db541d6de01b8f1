using Gardalor.RealTimeFrameProviding;

namespace ArchiveCommon
{
    /// <summary>
    /// A frame read from the archive with the frames it depends on, in decoding order.
    /// </summary>
    public class RawFrameChunk
    {
        public RawFrameWrapper Chunk;

        public RawFrameWrapper[] Dependencies;
    }
}
