/*
 * Builds an FlvStreamWriter whose video timestamps come from a FrameRateTimeSource. The value from
 * FrameIntervalCalculator.GetFrameInterval is passed in as that source's frame rate.
 */
namespace CameraStreamsStatistics
{
    internal class TimeSourceFactory
    {
        public static FlvStreamWriter CreateWriter(ChannelParameters parameters)
        {
            return new FlvStreamWriter(new FrameRateTimeSource(getFrameInterval(parameters)));
        }

        private static double getFrameInterval(ChannelParameters parameters)
        {
            return FrameIntervalCalculator.GetFrameInterval(parameters);
        }
    }
}
