/*
 * Estimates a per-channel frame interval from server-side stream statistics, defaulting to 30 when
 * no statistics are available. GetFrameInterval asks TryGetAverageInterval for an average in
 * milliseconds and converts it by dividing 1000 by it. When the GOP flag is set, it then scales
 * the result by the GOP length.
 */
using System;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.RealTimeFrameProviding.Statistics;
using Imaging;
using ServerConnection;

namespace CameraStreamsStatistics
{
    internal class FrameIntervalCalculator
    {
        public static double GetFrameInterval(ChannelParameters parameters)
        {
            double interval = 30;
            double averageInterval;
            if (TryGetAverageInterval(parameters, out averageInterval) && averageInterval > 0)
            {
                // An average of 40 ms gives 1000 / 40 = 25.
                interval = 1000 / averageInterval;
            }

            if (parameters.UsesGop())
            {
                // With a GOP length of 1.5 and a value of 25 this gives Ceiling(37.5) = 38. The
                // default of 30 is scaled the same way.
                interval = Math.Ceiling(parameters.GetGopLength() * interval);
            }

            return interval;
        }

        /// <summary>
        /// Any exception, including a missing gateway instance, is logged and yields false with
        /// interval 0.
        /// </summary>
        private static bool TryGetAverageInterval(ChannelParameters parameters, out double interval)
        {
            interval = 0;
            try
            {
                GatewayService gateway;
                if (!GatewayService.TryGetInstance(out gateway))
                {
                    throw new GardalorException("null reference gateway server builder, get frame interval");
                }

                // Sends the request with an empty server URL and a 15-second timeout. Only the
                // first object the reader returns is examined.
                ChannelStatisticsRequest request = new ChannelStatisticsRequest(new ServerUrls(string.Empty), parameters.GetChannelId(), parameters.GetUser());
                request.TimeoutMs = 15000;
                using (ServerRequestReader reader = new ServerRequestReader(request))
                {
                    Gardalor.RealTimeFrameProviding.Statistics.ChannelStatistics statistics = reader.GetNextObject() as Gardalor.RealTimeFrameProviding.Statistics.ChannelStatistics;
                    Gardalor.RealTimeFrameProviding.Statistics.StreamStatistics streamStatistics;
                    if (statistics != null && statistics.TryGetStreamStatistics(parameters.GetStreamType(), out streamStatistics))
                    {
                        // GOP interval statistics are used when the GOP flag is set and either the
                        // length is at least 2 or the channel is not key-frame-only. Otherwise the
                        // plain frame interval is used.
                        return parameters.UsesGop() && (parameters.GetGopLength() >= 2 || !parameters.IsKeyFrameOnly())
                            ? streamStatistics.TryGetAvgGovIntervalMs(out interval)
                            : streamStatistics.TryGetAvgFramesIntervalMs(out interval);
                    }
                }
            }
            catch (Exception exception)
            {
                Log.WriteException(exception, "channel avg frame interval statistics from server");
            }

            return false;
        }
    }
}
