/*
 * Base for MPEG-4 style descriptors: it stores a tag, a header size and a payload size. Write2
 * writes the tag byte and the size field and then calls the subclass's Write for the payload. The
 * size field uses the same 7-bit grouping that DescriptorReader parses.
 */
using Basic.Parsing.ContentLevel.Mp4Parser;
using System;

namespace Mp4Boxes
{
    public abstract class Mp4Descriptor
    {
        #region Fields

        private uint headerSize;
        private uint payloadSize;
        private Mp4DescriptorTag tag;

        #endregion Fields

        #region Public Constructors
        public Mp4Descriptor(Mp4DescriptorTag tag, uint headerSize, uint dataSize)
        {
            SetTag(tag);
            SetHeaderSize(headerSize);
            SetPayloadSize(dataSize);

            // The values are stored first, and then a header outside 2..5 bytes (tag plus one to
            // four size bytes) throws.
            if (headerSize < 2 || headerSize > 5)
            {
                throw new Exception();
            }
        }
        #endregion Public Constructors

        public abstract void Write(BoxStream writer);

        public virtual void Write2(BoxStream writer)
        {
            writer.WriteByte((byte)GetTag());
            if (GetHeaderSize() - 1 > 8 || GetHeaderSize() < 2)
            {
                throw new Exception("Wrong value for HeaderSize");
            }

            uint size = GetPayloadSize();
            byte[] sizeBytes = new byte[8];
            // The size is written big-endian in 7-bit groups: the last byte has a clear high bit
            // and the earlier bytes have it set. With header size 3 and payload 133, the bytes are
            // 0x81 0x05. The payload must fit in 7 × (header size − 1) bits.
            sizeBytes[GetHeaderSize() - 2] = (byte)(size & 0x7f);
            for (int i = (int)GetHeaderSize() - 3; i >= 0; i--)
            {
                size >>= 7;
                sizeBytes[i] = (byte)(size & 0x7f | 0x80);
            }

            // Only the filled part of the array is written: header size minus the tag byte.
            writer.WriteBytes(sizeBytes, (int)GetHeaderSize() - 1);
            Write(writer);
        }

        public uint GetHeaderSize()
        {
            return headerSize;
        }

        public void SetHeaderSize(uint value)
        {
            headerSize = value;
        }

        public uint GetPayloadSize()
        {
            return payloadSize;
        }

        public void SetPayloadSize(uint value)
        {
            payloadSize = value;
        }

        /// <summary>
        /// Total bytes on the wire: the tag and size bytes plus the payload.
        /// </summary>
        public uint GetTotalSize()
        {
            return GetHeaderSize() + GetPayloadSize();
        }

        public Mp4DescriptorTag GetTag()
        {
            return tag;
        }

        public void SetTag(Mp4DescriptorTag value)
        {
            tag = value;
        }
    }
}
