/*
 * A sample entry that reads two 16-bit values and a 32-bit value after the base sample-entry
 * fields, then parses child boxes from the bytes that remain. WriteContent writes those fields
 * back in the same order: numerator, denominator, then time value.
 */
namespace Mp4Boxes
{
    public class RatioBox : SampleEntryBase
    {
        private ushort _denominator;
        private ushort _numerator;
        private uint _timeValue;

        public RatioBox(uint size, BoxStream boxStream, BoxParser parser)
            : base(size, BoxTypes.RtpType)
        {
            // The content size is taken from the override, so it counts the base fields plus these
            // 8 bytes. Children then get size - 8 - contentSize bytes. For example, size 100 with
            // a base content size of 8 leaves 100 - 8 - 16 = 76 bytes.
            uint contentSize = GetContentSize();
            ReadContent(boxStream);
            ReadChildren(boxStream, parser, size - 8 - contentSize);
        }

        public override uint GetContentSize()
        {
            // Adds 2 bytes each for the numerator and denominator and 4 bytes for the time value.
            return base.GetContentSize() + 8;
        }

        public override void ReadContent(BoxStream boxStream)
        {
            base.ReadContent(boxStream);
            SetNumerator(boxStream.ReadUInt16());
            SetDenominator(boxStream.ReadUInt16());
            SetTimeValue(boxStream.ReadUInt32());
        }

        public override void WriteContent(BoxStream boxStream)
        {
            base.WriteContent(boxStream);
            
            boxStream.WriteUInt16(GetNumerator());
            boxStream.WriteUInt16(GetDenominator());
            boxStream.WriteUInt32(GetTimeValue());
        }

        public ushort GetDenominator()
        {
            return _denominator;
        }

        /// <summary>
        /// The setters are private, so these values come only from the stream read in the
        /// constructor.
        /// </summary>
        private void SetDenominator(ushort denominator)
        {
            _denominator = denominator;
        }

        public ushort GetNumerator()
        {
            return _numerator;
        }

        private void SetNumerator(ushort numerator)
        {
            _numerator = numerator;
        }

        public uint GetTimeValue()
        {
            return _timeValue;
        }

        private void SetTimeValue(uint timeValue)
        {
            _timeValue = timeValue;
        }
    }
}
