/*
 * Holds one sample's duration, size, flags and composition offset as plain values. A TrackRunBox
 * reads or writes only those its flags select, and fields never set stay 0.
 */
namespace Mp4Boxes
{
    public class TrackRunSample
    {
        public TrackRunSample()
        {
        }

        public TrackRunSample(uint duration, uint size, uint flags, uint compositionOffset)
        {
            SetDuration(duration);
            SetSize(size);
            SetFlags(flags);
            SetCompositionOffset(compositionOffset);
        }

        public uint CompositionOffset()
        {
            return compositionOffset;
        }

        /// <summary>
        /// TrackRunBox calls these setters one at a time after adding an empty sample, which is why
        /// they are public while the values stay independent of each other.
        /// </summary>
        public void SetCompositionOffset(uint value)
        {
            compositionOffset = value;
        }

        public uint Duration()
        {
            return duration;
        }

        public void SetDuration(uint value)
        {
            duration = value;
        }

        public uint Flags()
        {
            return flags;
        }

        public void SetFlags(uint value)
        {
            flags = value;
        }

        public uint Size()
        {
            return size;
        }

        public void SetSize(uint value)
        {
            size = value;
        }

        private uint compositionOffset;

        private uint duration;

        private uint flags;

        private uint size;
    }
}
