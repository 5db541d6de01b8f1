/*
 * Step sizes, cap and activation threshold for the per-pixel flicker score.
 */
namespace FireDetection
{
    internal struct AdaptationParams
    {
        public double IncreaseStep;

        public double DecreaseStep;

        public double MaxValue;

        public double ActivationThreshold;
    }
}
