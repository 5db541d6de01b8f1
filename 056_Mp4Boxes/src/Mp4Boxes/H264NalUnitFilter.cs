namespace Mp4Boxes
{
    /// <summary>
    /// Splits the byte stream at 4-byte start codes. Slice NAL units and the aggregation and
    /// fragmentation types count as a frame start.
    /// </summary>
    public class H264NalUnitFilter : NalUnitSplitter
    {
        private const int NalTypeSlice = 1;
        private const int NalTypeIdrSlice = 5;
        private const int NalTypeStapA = 24;
        private const int NalTypeStapB = 25;
        private const int NalTypeFuA = 28;
        private const int NalTypeFuB = 29;

        public H264NalUnitFilter() : base(
            H264FrameAssembler.MaxPacketSize, 4, ByteSearch.IndexOfUInt32, false)
        {
        }

        protected override int ReadNalType(int a)
        {
            return a & 0x1F;
        }

        protected override bool IsFrameStart(int a)
        {
            return a == NalTypeIdrSlice ||
                   a == NalTypeSlice ||
                   a == NalTypeStapA ||
                   a == NalTypeStapB ||
                   a == NalTypeFuA ||
                   a == NalTypeFuB;
        }
    }
}
