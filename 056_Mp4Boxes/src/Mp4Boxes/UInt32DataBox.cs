/*
 * Holds one 32-bit value in a full box of type MfroType. The value is either taken from the
 * constructor's size argument, with the box size fixed at 16, or read from the stream. It is
 * written back as four bytes.
 */
using Basic.NetCore.Debian;

namespace Mp4Boxes
{
    public class UInt32DataBox : FullBox
    {
        public UInt32DataBox(uint size) : base(16, BoxTypes.MfroType, 0, 0, 1)
        {
            SetData(size);
        }

        public UInt32DataBox(uint size, BoxStream stream) : base(size, BoxTypes.MfroType, 0, stream)
        {
            SetData(stream.ReadUInt32());
        }

        public override void WritePayload(BoxStream stream)
        {
            stream.WriteUInt32(GetData());
        }


        public uint GetData()
        {
            return data;
        }

        private void SetData(uint value)
        {
            data = value;
        }

        private uint data;
    }
}
