/*
 * Reads and writes whole byte spans on a Stream. The read helpers loop until the requested count
 * has arrived, and the write helpers pass a buffer's array, offset and count to Stream.Write.
 */
using System;
using System.IO;

namespace Mp4Boxes
{
    public static class StreamExtensions
    {
        public static void ReadExactly(this Stream stream, byte[] buffer, int offset, int count)
        {
            // Stream.Read may return fewer bytes than requested. For example, asking for 100 and
            // getting 60 advances the offset by 60 and then asks for the remaining 40; a count of
            // 0 returns immediately.
            while (count != 0)
            {
                var read = stream.Read(buffer, offset, count);

                // A zero read means the stream ended before count bytes arrived, so
                // EndOfStreamException is thrown and the bytes already read stay in the buffer.
                if (read == 0) throw new EndOfStreamException();

                offset += read;
                count -= read;
            }
        }

        public static void ReadExactlySegment(this Stream stream, ArchiveReadContext.ByteBuffer buffer)
        {
            stream.ReadExactly(buffer.GetArray(), buffer.GetOffset(), buffer.GetCount());
        }

        [Obsolete("Устарело от 19.12.2014. Причина: невозможно быстро понять что count это count, а не offset")]
        public static void ReadExactlyCount(this Stream stream, byte[] buffer, int count)
        {
            stream.ReadExactly(buffer, 0, count);
        }

        #region Write implementations

        public static void WriteSegmentBuffer(this Stream stream, ByteBuffer buffer)
        {
            stream.Write(buffer.GetArray(), buffer.GetOffset(), buffer.GetCount());
        }

        public static void WriteSegment(this Stream stream, ArchiveReadContext.ByteBuffer buffer)
        {
            stream.Write(buffer.GetArray(), buffer.GetOffset(), buffer.GetCount());
        }

        public static void WriteBytes(this Stream stream, byte[] buffer)
        {
            stream.Write(buffer, 0, buffer.Length);
        }

        #endregion
    }
}
