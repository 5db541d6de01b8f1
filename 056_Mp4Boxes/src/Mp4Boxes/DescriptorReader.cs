/*
 * Reads one descriptor from the stream's current position: a tag byte, a size of up to four 7-bit
 * groups, then a payload parsed by a class chosen by the tag. It returns null once the stream has
 * no bytes left, which callers use as the end-of-list signal.
 */
using Basic.Parsing.ContentLevel.Mp4Parser;
using System;

namespace Mp4Boxes
{
    public class DescriptorReader
    {
        public Mp4Descriptor ReadDescriptor(BoxStream stream)
        {
            if (stream.GetLength() - stream.GetPosition() == 0)
            {
                return null;
            }

            Mp4Descriptor descriptor = null;

            long descStart = stream.GetPosition();

            Mp4DescriptorTag tag = (Mp4DescriptorTag)stream.ReadByte();
            // sizeCount starts at 1 for the tag byte and gains one per size byte, so the header
            // size ends up between 2 and 5.
            uint sz = 0, sizeCount = 1, sizeOfClassSize = 4;
            byte b = 0;
            do
            {
                sizeCount++;
                b = stream.ReadByte();
                // Each size byte adds 7 bits, most significant first; the high bit means another
                // byte follows. Bytes 0x81 0x05 give sz = (1 << 7) + 5 = 133 and sizeCount 3.
                sz = (sz << 7) + (b & 0x7fu);
            } while (--sizeOfClassSize != 0 && (b & 0x80) != 0);

            switch (tag)
            {
                case Mp4DescriptorTag.OD:
                case Mp4DescriptorTag.MP4_OD:
                    descriptor = new ContainerBox(stream, tag, sizeCount, sz);
                    break;
                case Mp4DescriptorTag.ES:
                    descriptor = new EsDescriptor(stream, sizeCount, sz);
                    break;
                case Mp4DescriptorTag.DECODER_CONFIG:
                    descriptor = new DecoderConfigDescriptor(stream, sizeCount, sz);
                    break;
                case Mp4DescriptorTag.DECODER_SPECIFIC_INFO:
                    descriptor = new DecoderSpecificInfo(stream, sizeCount, sz);
                    break;
                case Mp4DescriptorTag.SL_CONFIG:
                    // An SL_CONFIG descriptor must have a payload of exactly one byte, or parsing
                    // stops with an exception.
                    if (sz != 1)
                    {
                        throw new Exception("INVALID_FORMAT");
                    }

                    descriptor = new SlConfigDescriptor(stream, sizeCount, sz);
                    break;
                default:
                    descriptor = new ByteArrayDescriptor(stream, tag, sizeCount, sz);
                    break;
            }

            // This moves to the end of the descriptor whatever the constructor consumed, so unread
            // payload bytes are skipped before the next descriptor is read.
            stream.SetPosition(descStart + sizeCount + sz);

            return descriptor;
        }
    }
}
