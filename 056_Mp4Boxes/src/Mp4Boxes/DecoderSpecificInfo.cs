/*
 * Keeps a descriptor payload as an opaque byte array: it reads exactly the declared payload length
 * and writes it back unchanged. The tag and size header are left to Mp4Descriptor.Write2.
 */
using Basic.Parsing.ContentLevel.Mp4Parser;

namespace Mp4Boxes
{
    public class DecoderSpecificInfo : Mp4Descriptor
    {
        private byte[] data;

        public DecoderSpecificInfo(BoxStream stream, uint headerSize, uint length) : base(Mp4DescriptorTag.DECODER_SPECIFIC_INFO, headerSize, length)
        {
            SetData(new byte[length]);
            stream.ReadBytes(GetData(), (int)length);
        }

        public override void Write(BoxStream writer)
        {
            // Nothing is written for a zero payload or when no array is set, so the body length
            // then matches a header that announces zero bytes.
            if (GetPayloadSize() != 0 && GetData() != null)
            {
                writer.WriteBytes(GetData(), GetData().Length);
            }
        }

        public byte[] GetData()
        {
            return data;
        }

        private void SetData(byte[] value)
        {
            data = value;
        }
    }
}
