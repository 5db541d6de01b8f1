/*
 * Pairs a ContrastFrame with a float weight as a DetectorFrame. Both values are fixed by the
 * constructor and read back through Weight() and Frame().
 */
namespace ImageTampering.Detection
{
    using Tampering.Common;
    
    internal class WeightedFrame : DetectorFrame
    {
        private readonly float weight;
        private readonly ContrastFrame frame;

        public float Weight()
        {
            return weight;
        }

        public ContrastFrame Frame()
        {
            return frame;
        }

        public WeightedFrame(float weight, ContrastFrame frame)
        {
            this.weight = weight;
            this.frame = frame;
        }
    }
}
