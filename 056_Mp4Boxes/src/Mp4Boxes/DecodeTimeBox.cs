/*
 * Holds a 64-bit decode time in a full box of type MehdType. Box version 1 reads and writes it as
 * 64 bits; every other version uses 32 bits.
 */
using Basic.NetCore.Debian;

namespace Mp4Boxes
{
    public class DecodeTimeBox : FullBox
    {
        public ulong GetDecodeTime()
        {
            return decodeTime;
        }

        private void SetDecodeTime(ulong value)
        {
            decodeTime = value;
        }

        /// <summary>
        /// The size argument is stored as the decode time, and the box size is fixed at 16.
        /// </summary>
        public DecodeTimeBox(uint size) : base(16, BoxTypes.MehdType)
        {
            SetDecodeTime(size);
        }

        public DecodeTimeBox(uint size, BoxStream stream) : base(size,
            BoxTypes.MehdType, 0, stream)
        {
            if (GetBoxVersion() == 1)
            {
                SetDecodeTime(stream.ReadUInt64());
            }
            else
            {
                SetDecodeTime(stream.ReadUInt32());
            }
        }

        public override void WritePayload(BoxStream stream)
        {
            if (GetBoxVersion() == 1)
            {
                stream.WriteUInt64(GetDecodeTime());
            }
            else
            {
                // Non-1 versions keep only the low 32 bits, so 0x1_0000_0005 is written as 5.
                stream.WriteUInt32((uint) GetDecodeTime());
            }
        }

        private ulong decodeTime;
    }
}
