/*
 * Contour change-rate processor. Its input pairs the current and previous contours with the image
 * size, the previous rate and the frame gap in milliseconds, and the native output is copied into
 * SafeContourRateMeasuringOutputData.
 */
namespace Analysis.Bricks
{
    public sealed class CVContourRateCalculator : Processor<ContourRateMeasuringOptions, ContourRateMeasuringInputData, ContourRateMeasuringOutputData>
    {
        protected override unsafe System.IntPtr CreateTarget(Options* opt)
        {
           System.IntPtr updatable;
           ImportDeclarations.CreateCVContourRateCalculator(out updatable, (ContourRateMeasuringOptions*)opt);
           return updatable;
        }

        protected override unsafe SafeData<ContourRateMeasuringOutputData> ConvertResult(ProcessResult* resptr)
        {
           ContourRateMeasuringOutputData* res = (ContourRateMeasuringOutputData*)resptr;
           return new SafeContourRateMeasuringOutputData(*res);
        }
    }
}
