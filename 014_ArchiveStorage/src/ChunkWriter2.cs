/*
 * Serializes one chunk into a buffer obtained from an allocator. It builds a header from the
 * reader's info, the file position, the chunk index and the source channel. It fixes the header
 * length, then records where the next chunk starts, and then writes the header followed by the
 * data at the buffer's offset. A SlowOperationLogger created with 1500 brackets every step with
 * Start/Stop.
 */
using System;

namespace ArchiveStorage {
    class ChunkWriter2 {
        public static ArchiveKeys.ChunkBytes WriteChunk(ChunkSource source,
            long position, long chunkIndex, ArchiveKeys.IChunkAllocator allocator) {
            var reader = source.Reader;
            var info = reader.Info;
            var logger = new SlowOperationLogger(1500);
            logger.Start("");
            var dataLength = reader.GetDataLength();
            var header = new ArchiveHeader(position, dataLength, chunkIndex, info.Kind, info.Format,
                source.ChannelIndex);
            logger.Stop("new FileMediaChunkHeader");
            logger.Start("");
            // Must run before totalLength is computed, because GetHeaderTotalLength feeds both the
            // allocation size and the data offset.
            header.SetHeaderTotalLength(ArchiveHeader.GetByteCount());
            logger.Stop("SetHeaderTotalLength");
            var totalLength = header.GetHeaderTotalLength() + dataLength;
            logger.Start("");
            // Next position = position + header length + data length; for example 1000 + 40 + 500
            // = 1540.
            header.SetNextFilePosition(position + totalLength);
            logger.Stop("SetNextFilePosition");
            logger.Start("");
            // Allocates exactly header plus data, so the copy at dataOffset fills the buffer to
            // its end.
            var bytes = allocator.CreateReferencedBytes(totalLength);
            logger.Stop($"bytesMemoryManager.CreateReferencedBytes in bytes = {totalLength}");
            logger.Start("");
            header.WriteTo(bytes.GetBuffer(), bytes.GetOffset());
            logger.Stop("mediaHeader.ToBytes, mediaHeadeLength");
            logger.Start("");
            var buffer = bytes.GetBuffer();
            // The offset is relative to the shared buffer, so the data goes directly after the
            // header within this chunk's slice.
            var dataOffset = bytes.GetOffset() + header.GetHeaderTotalLength();
            reader.CopyDataTo(buffer, dataOffset);
            logger.Stop($"Buffer.BlockCopy in bytes = {totalLength}");
            return bytes;
        }
    }
}
