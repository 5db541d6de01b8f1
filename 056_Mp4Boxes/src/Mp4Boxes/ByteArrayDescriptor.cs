/*
 * Holds a descriptor's payload as opaque bytes: the constructor reads exactly dataSize bytes, and
 * Write emits them unchanged.
 */
using Basic.Parsing.ContentLevel.Mp4Parser;

namespace Mp4Boxes
{
    public class ByteArrayDescriptor : Mp4Descriptor
    {
        private byte[] data;

        public ByteArrayDescriptor(BoxStream stream, Mp4DescriptorTag tag, uint headerSize, uint dataSize) : base(tag, headerSize, dataSize)
        {
            SetData(new byte[dataSize]);
            stream.ReadBytes(Data(), (int) dataSize);
        }

        public override void Write(BoxStream stream)
        {
            stream.WriteBytes(Data(), Data().Length);
        }

        /// <summary>
        /// Returns the live array, so edits made to it change what Write emits.
        /// </summary>
        public byte[] Data()
        {
            return data;
        }

        private void SetData(byte[] value)
        {
            data = value;
        }
    }
}
