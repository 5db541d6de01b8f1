/*
 * Read-only view of the comparator result, created inside the assembly through the internal
 * constructor, as CVColorCalculator.ConvertResult does.
 */
using Analysis.Base;

namespace Analysis.Bricks
{
    public class SafeColorComparingOutputData : SafeData<ColorComparingOutputData>
    {
        public double ColorDistance
        {
            get { return Target.ColorDistance; }
        }

        internal SafeColorComparingOutputData(ColorComparingOutputData target) : base(target)
        {
        }
    }
}
