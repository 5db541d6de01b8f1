/*
 * Takes a pooled buffer for a frame's byte range and classifies the frame: without the four-byte
 * marker in that range it becomes an I-frame, otherwise a P-frame.
 */
using Gardalor.Frames.Video;
using Mp4Boxes;

namespace Mp4Boxes
{
    internal class MxPegFrameFactory
    {
        private readonly static byte[] mxmMarker = { 0x4d, 0x58, 0x4d, 0x00 };

        private readonly ArchiveReadContext.BufferPool _bufferPool;
        public MxPegFrameFactory(ArchiveReadContext.BufferPool bufferPool)
        {
            _bufferPool = bufferPool;
        }

        public RawMxPegFrame CreateFrame(byte[]data, int pos, int size)
        {
            var frame = _bufferPool.Allocate(data, pos, size);
            if (ByteSearch.IndexOfPattern(data, mxmMarker, pos, size) == -1) // -1 Это признак ключевого кадра
                return new RawMxPegIFrame(frame);

            return new RawMxPegPFrame(frame);
        }
    }
}
