/*
 * Big-endian integer writers for BinaryWriter, used to lay out FLV headers and tags.
 * writeIntHigh24 emits the low three bytes of an int, most significant first; writeIntHigh writes
 * the four BitConverter bytes in reverse order, which is big-endian on a little-endian machine.
 */
using System;
using System.IO;

namespace CameraStreamsStatistics
{
    internal static class BinaryWriterExtensions
    {
        public static void writeIntHigh24(this BinaryWriter writer, int value)
        {
            // Bits above the low 24 are dropped, so 0x01020304 is written as 02 03 04.
            var bytes = new byte[3];
            bytes[0] = (byte) (0xFF & value >> 16);
            bytes[1] = (byte) (0xFF & value >> 8);
            bytes[2] = (byte) (0xFF & value);
            writer.Write(bytes, 0, bytes.Length);
        }

        public static void writeIntHigh(this BinaryWriter writer, int value)
        {
            var bytes = BitConverter.GetBytes(value);
            writeReversed(writer, bytes);
        }

        private static void writeReversed(this BinaryWriter writer, byte[] bytes)
        {
            if (bytes == null)
                return;

            for (var i = bytes.Length - 1; i >= 0; i--)
            {
                writer.Write(bytes[i]);
            }
        }
    }
}
