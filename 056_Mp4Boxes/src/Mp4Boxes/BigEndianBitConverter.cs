/*
 * Converts between integers and byte arrays in big-endian order, most significant byte first. It
 * fills in the byte-copy and byte-read steps left open by the EndianBitConverter base class.
 */
using Mp4Boxes;

namespace Mp4Boxes
{
    using Basic.Utils.Endianess;

    public sealed class BigEndianBitConverter : EndianBitConverter
    {
        public override bool IsLittleEndian()
        {
            return false;
        }

        public override Endianness ByteOrder
        {
            get
            {
                return Endianness.BigEndian;
            }
        }

        protected override void CopyBytesImpl(long value, int bytes, byte[] buffer, int index)
        {
            // Writing starts at the last slot and moves backward while the value shifts right. For
            // value 0x0102 with bytes 2, index+1 gets 02, then index gets 01.
            int num = index + bytes - 1;
            for (int i = 0; i < bytes; i++)
            {
                buffer[num - i] = (byte)(value & 255L);
                value >>= 8;
            }
        }

        protected override long BytesToLong(byte[] buffer, int startIndex, int bytesToConvert)
        {
            long num = 0L;
            for (int i = 0; i < bytesToConvert; i++)
            {
                // Each byte shifts the total left by eight bits and ORs in the next byte, so bytes
                // 01 02 give 0x0102. The cast through ulong keeps the byte unsigned.
                num = (num << 8 | (long)((ulong)buffer[startIndex + i]));
            }
            return num;
        }
    }
}
