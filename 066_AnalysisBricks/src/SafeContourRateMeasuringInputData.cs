/*
 * Packs the input for CVContourRateCalculator: the Targets of the current and previous contours,
 * the image size, the rate from the previous step and the gap between frames in milliseconds.
 * Nothing is checked here, so a zero time difference, for example, reaches native code unchanged.
 */
using Analysis.Base;

namespace Analysis.Bricks
{
    public class SafeContourRateMeasuringInputData : SafeData<ContourRateMeasuringInputData>
    {
        public SafeContourRateMeasuringInputData(SafeContour currentContour, SafeContour previousContour, AbsSize imageSize, double previousContourChangingRate, double timeDifferenceBetweenFramesMs)
        {
            Target = new ContourRateMeasuringInputData { CurrentContour = currentContour.Target,
                                                         PreviousContour = previousContour.Target,
                                                         ImageSize = imageSize,
                                                         PreviousContourChangingRate = previousContourChangingRate,
                                                         TimeDifferenceBetweenFramesMs = timeDifferenceBetweenFramesMs };
        }
    }
}
