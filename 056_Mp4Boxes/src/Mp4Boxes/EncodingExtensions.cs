/*
 * Encodes strings into buffers rented from a pool and decodes strings from buffer segments,
 * passing array, offset and count straight to Encoding.
 */
using System.Text;

namespace Mp4Boxes
{
    public static class EncodingExtensions
    {
        public static ArchiveReadContext.ByteBuffer GetPooledBytes(this Encoding encoding, string text, ArchiveReadContext.BufferPool pool)
        {
            // The worst-case byte count for the text's length is the size requested from the pool.
            var maxByteCount = encoding.GetMaxByteCount(text.Length);

            using (var buffer = pool.Rent(maxByteCount))
            {
                var byteCount = encoding.GetBytes(text, 0, text.Length, buffer.GetArray(), buffer.GetOffset());
                // Only the first byteCount bytes written by GetBytes are returned, and the rented
                // buffer is disposed when the using block ends.
                return buffer.TakeRange(0, byteCount);
            }
        }

        public static string GetString(this Encoding encoding, ArchiveReadContext.ByteBuffer buffer)
        {
            return encoding.GetString(buffer.GetArray(), buffer.GetOffset(), buffer.GetCount());
        }
    }
}
