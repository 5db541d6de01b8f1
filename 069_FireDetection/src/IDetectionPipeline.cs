/*
 * Per-frame fire detection stages: build a colour mask, pass it through three filter hooks, build
 * a mask from external detections, combine them over time, then take a bounding box and test
 * whether the region is large enough.
 */
using System.Windows;
using DetectionModels;

namespace FireDetection
{
    internal interface IDetectionPipeline
    {
        bool Initialize(int frameWidth, int frameHeight);

        ProbabilityMap DetectFire(RgbImage image);

        ProbabilityMap PassThroughFilterOne(RgbImage image, ProbabilityMap map);

        ProbabilityMap PassThroughFilterTwo(RgbImage image, ProbabilityMap map);

        ProbabilityMap BuildMaskFromDetections(DetectionFrame frame);

        ProbabilityMap PassThroughFilterThree(FrameContext context, ProbabilityMap map, FrameContext previousContext, ProbabilityMap previousMap);

        /// <summary>
        /// Takes the colour map, the three filtered maps and the detection map together and returns
        /// the final mask.
        /// </summary>
        ProbabilityMap ApplyTemporalFilter(RgbImage image, ProbabilityMap colorMap, ProbabilityMap firstFiltered, ProbabilityMap secondFiltered, ProbabilityMap thirdFiltered, ProbabilityMap detectionMap);

        Int32Rect GetBoundingBox(ProbabilityMap map);

        bool IsFireSignificant(ProbabilityMap map);
    }
}
