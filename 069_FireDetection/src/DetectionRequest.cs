/*
 * Bundles one frame's image, detection frame and context as the single input to
 * IFireDetector.Detect; only Image can be reassigned.
 */
using DetectionModels;

namespace FireDetection
{
    internal class DetectionRequest
    {
        public readonly DetectionFrame Config;

        public RgbImage Image;

        public readonly FrameContext Context;

        public DetectionRequest(DetectionFrame config, RgbImage image, FrameContext context)
        {
            Config = config;
            Image = image;
            Context = context;
        }
    }
}
