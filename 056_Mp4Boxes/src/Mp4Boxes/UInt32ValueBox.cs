/*
 * Holds one 32-bit value in a full box of type MfhdType. The value is either taken from the
 * constructor's size argument, with the box size fixed at 16, or read from the stream. It is
 * written back as four bytes.
 */
using Basic.NetCore.Debian;

namespace Mp4Boxes
{
    public class UInt32ValueBox : FullBox
    {
        public UInt32ValueBox(uint size) : base(16, BoxTypes.MfhdType)
        {
            SetValue(size);
        }

        public UInt32ValueBox(uint size, BoxStream stream) : base(size, BoxTypes.MfhdType, 0, stream)
        {
            SetValue(stream.ReadUInt32());
        }

        public override void WritePayload(BoxStream stream)
        {
            stream.WriteUInt32(GetValue());
        }


        public uint GetValue()
        {
            return value;
        }

        private void SetValue(uint value)
        {
            this.value = value;
        }

        private uint value;
    }
}
