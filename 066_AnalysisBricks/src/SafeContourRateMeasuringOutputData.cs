/*
 * Exposes the native ContourChangingRate as a double; instances come from
 * CVContourRateCalculator.ConvertResult through the internal constructor.
 */
using Analysis.Base;

namespace Analysis.Bricks
{
    public class SafeContourRateMeasuringOutputData : SafeData<ContourRateMeasuringOutputData>
    {
        public double ContourChangingRate
        {
            get { return Target.ContourChangingRate; }
        }

        internal SafeContourRateMeasuringOutputData(ContourRateMeasuringOutputData target) : base(target)
        {
        }
    }
}
