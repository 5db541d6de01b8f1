/*
 * Parses and writes the decoder configuration descriptor: a fixed 13-byte head followed by nested
 * descriptors. The constructor reads an object type byte, a packed byte holding the stream type
 * and upstream flag, a 24-bit buffer size and two 32-bit bitrates. It then hands the rest of the
 * payload to a DescriptorReader through a LimitedStream, so child parsing cannot run past this
 * descriptor. Write emits the same fields in the same order and then each child through Write2,
 * which adds each child's own tag and size header.
 */
using Basic.Parsing.ContentLevel.Mp4Parser;
using System.Collections.Generic;
using System.Linq;

namespace Mp4Boxes
{
    public class DecoderConfigDescriptor : Mp4Descriptor
    {
        #region Fields

        private uint averageBitrate;
        private uint bufferSizeDb;
        private uint maximumBitrate;
        private Mp4ObjectTypeIndication objectType;
        private byte streamType;
        /// <summary>
        /// Filled only by the constructor, in stream order; GetDecoderSpecificInfo searches this
        /// list.
        /// </summary>
        private List<Mp4Descriptor> subDescriptors;
        private bool upStream;

        #endregion Fields

        #region Public Constructors

        public DecoderConfigDescriptor(BoxStream stream, uint headerSize, uint length) : base(Mp4DescriptorTag.DECODER_CONFIG, headerSize, length)
        {
            Mp4Descriptor d;
            // Start of the payload; it is used later to work out how many payload bytes the fixed
            // fields consumed.
            long seek = stream.GetPosition();
            SetObjectType((Mp4ObjectTypeIndication)stream.ReadByte());

            byte b = stream.ReadByte();
            // Shift binds tighter than &, so this is (b >> 2) & 0x3f: the top six bits. For
            // example, b = 0x15 gives stream type 5 and a clear upstream bit, and bit 0 is ignored
            // here.
            SetStreamType((byte)(b >> 2 & 0x3f)); // 00111111
            SetUpStream((b & 0x2) != 0);

            SetBufferSizeDb(stream.ReadBytesParsedAsNumeric3Bytes());
            SetMaximumBitrate(stream.ReadDoubleWord());
            SetAverageBitrate(stream.ReadDoubleWord());

            long textPosition = stream.GetPosition();

            SetSubDescriptors(new List<Mp4Descriptor>());

            DescriptorReader reader = new DescriptorReader();
            // The child window starts where the fixed fields ended and covers the rest of the
            // payload. With length 20 and 13 bytes already read, the window is 7 bytes long; the
            // reader returns null when the window is used up, which ends the loop.
            LimitedStream limited = new LimitedStream(stream, textPosition, length - (uint)(textPosition - seek));
            while ((d = reader.ReadDescriptor(limited)) != null)
            {
                GetSubDescriptors().Add(d);
            }
        }

        #endregion Public Constructors

        #region Properties

        public uint GetAverageBitrate()
        {
            return averageBitrate;
        }

        private void SetAverageBitrate(uint value)
        {
            averageBitrate = value;
        }

        public uint GetBufferSizeDb()
        {
            return bufferSizeDb;
        }

        private void SetBufferSizeDb(uint value)
        {
            bufferSizeDb = value;
        }

        /// <summary>
        /// Returns the first child tagged DECODER_SPECIFIC_INFO, or null if there is none.
        /// DescriptorReader builds a DecoderSpecificInfo for that tag, so the cast holds for parsed
        /// children.
        /// </summary>
        public DecoderSpecificInfo GetDecoderSpecificInfo()
        {
            return (DecoderSpecificInfo)GetSubDescriptors().FirstOrDefault(d => d.GetTag() == Mp4DescriptorTag.DECODER_SPECIFIC_INFO);
        }

        public uint GetMaximumBitrate()
        {
            return maximumBitrate;
        }

        private void SetMaximumBitrate(uint value)
        {
            maximumBitrate = value;
        }

        public Mp4ObjectTypeIndication GetObjectType()
        {
            return objectType;
        }

        private void SetObjectType(Mp4ObjectTypeIndication value)
        {
            objectType = value;
        }

        public byte GetStreamType()
        {
            return streamType;
        }

        private void SetStreamType(byte value)
        {
            streamType = value;
        }

        public List<Mp4Descriptor> GetSubDescriptors()
        {
            return subDescriptors;
        }

        private void SetSubDescriptors(List<Mp4Descriptor> value)
        {
            subDescriptors = value;
        }

        public bool IsUpStream()
        {
            return upStream;
        }

        private void SetUpStream(bool value)
        {
            upStream = value;
        }

        #endregion Properties

        #region Public Methods

        public override void Write(BoxStream writer)
        {
            writer.WriteByte((byte)GetObjectType());
            // This packs the byte back into the layout the constructor reads, with bit 0 always
            // set to 1. Stream type 5 with upstream false gives 0x15 again, so the round trip
            // keeps the byte.
            byte b = (byte)(GetStreamType() << 2 | (IsUpStream() ? 0x2 : 0) | 0x1);
            writer.WriteByte(b);
            writer.WriteNumericAs3Bytes(GetBufferSizeDb());
            writer.WriteDoubleWord(GetMaximumBitrate());
            writer.WriteDoubleWord(GetAverageBitrate());

            foreach (Mp4Descriptor d in GetSubDescriptors())
            {
                // Write2 is used rather than Write so that each child gets its tag and size header
                // in front of its body.
                d.Write2(writer);
            }
        }

        #endregion Public Methods
    }
}
