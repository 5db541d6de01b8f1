/*
 * Extension helpers on ArchiveReadContext.ByteBuffer that copy into, clear and hex-print only the
 * window a buffer exposes through its array, offset and count. Every offset argument is measured
 * from the start of that window, not from the start of the array.
 */
using System;

namespace Mp4Boxes
{
    using Basic.Utils.Endianess;

    public static class BufferExtensions
    {
        public static void CopyFrom(this ArchiveReadContext.ByteBuffer target, ArchiveReadContext.ByteBuffer source, int offset = 0)
        {
            // Copies the whole source window, GetCount bytes, into the target starting offset
            // bytes past the target's own window start.
            Buffer.BlockCopy(source.GetArray(), source.GetOffset(), target.GetArray(), target.GetOffset() + offset, source.GetCount());
        }

        public static void CopyFrom(this ArchiveReadContext.ByteBuffer target, ArchiveReadContext.ByteBuffer source, int offset, int sourceOffset, int count)
        {
            Buffer.BlockCopy(source.GetArray(), source.GetOffset() + sourceOffset, target.GetArray(), target.GetOffset() + offset, count);
        }

        public static void CopyFrom(this ArchiveReadContext.ByteBuffer target, byte[] source, int offset = 0)
        {
            Buffer.BlockCopy(source, 0, target.GetArray(), target.GetOffset() + offset, source.Length);
        }

        public static void Clear(this ArchiveReadContext.ByteBuffer buffer)
        {
            Array.Clear(buffer.GetArray(), buffer.GetOffset(), buffer.GetCount());
        }

        public static string ToHexString(this ArchiveReadContext.ByteBuffer buffer)
        {
            // Each byte takes two characters, the high nibble first, so byte 0x3C becomes "3C".
            var chars = new char[buffer.GetCount() * 2];
            for (int i = 0; i < buffer.GetCount(); i++)
            {
                int high = buffer[i] >> 4;
                chars[i * 2] = ToHexChar(high);
                int low = buffer[i] & 0xF;
                chars[i * 2 + 1] = ToHexChar(low);
            }
            return new string(chars);
        }

        private static char ToHexChar(int nibble)
        {
            // For nibbles 0 to 9, (nibble-10)>>31 is -1, and masking it with -7 gives -7, so
            // 55+5-7 yields '5'. For 10 to 15 the shift gives 0, so 55+10 yields 'A'. The output
            // is uppercase.
            return (char)(55 + nibble + (((nibble - 10) >> 31) & -7));
        }
    }
}
