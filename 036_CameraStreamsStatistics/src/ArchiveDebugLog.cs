/*
 * Prints debug-only console traces for archive HLS playback: a per-instance frame-rate estimate
 * and static messages about end of archive, stream statistics and frame intervals. Every trace
 * method is marked Conditional("DEBUG"), so its call sites are removed in builds without that
 * symbol. Each one also returns early unless the shared static flag is set. Every constructor
 * writes that flag, so the most recently constructed instance switches tracing on or off for all
 * callers, including the static methods.
 */
using Gardalor.RealTimeFrameProviding.Statistics;
using System;
using System.Diagnostics;


namespace CameraStreamsStatistics
{
    using Gardalor.Util;
    using CommonTools;

    internal class ArchiveDebugLog
    {
        /// <summary>
        /// Static and volatile so that a value written in one thread's constructor is seen by trace
        /// calls on other threads.
        /// </summary>
        private static volatile bool isEnabled;

        private readonly DateTimeFlowStatistics frameStatistics = new DateTimeFlowStatistics(5000.0, 5, 0);

        internal ArchiveDebugLog(bool enabled = false)
        {
            isEnabled = enabled;
        }

        [Conditional("DEBUG")]
        internal void TraceFps()
        {
            if (!isEnabled)
            {
                return;
            }

            // Each call records the current time as one frame arrival. Avg is treated as the mean
            // interval in milliseconds, so an Avg of 40 prints 25 fps. Nothing is printed until
            // IsStatisticsActual(5000) reports true, and a zero or negative average is skipped so
            // it is never divided by.
            frameStatistics.Add(DateTime.Now);
            if (!frameStatistics.IsStatisticsActual(5000))
            {
                return;
            }

            var avgInterval = frameStatistics.Avg;
            if (avgInterval > 0.0)
            {
                Console.WriteLine("Arch fps{0}", 1000.0 / avgInterval);
            }
        }

        [Conditional("DEBUG")]
        internal static void TraceEndOfArchive()
        {
            if (!isEnabled)
            {
                return;
            }

            Console.WriteLine("End of archive");
        }

        [Conditional("DEBUG")]
        internal static void TraceStreamStatistics(HlsParameters parameters, StreamStatistics statistics)
        {
            if (!isEnabled)
            {
                return;
            }

            // Each Try result is printed next to its value, so the output shows whether that
            // statistic was available when the value was read.
            var isAcvive = statistics.TryGetAvgFramesIntervalMs(out var remoteAvgFrameInterval);
            var isAcvive2 = statistics.TryGetAvgFramesBitrate(out var remoteAvgFramesBitrate);
            var isAcvive3 = statistics.TryGetAvgGovIntervalMs(out var remoteAvgGovInterval);
            var isAcvive4 = statistics.TryGetAvgGovBitrate(out var remoteAvgGovBitrate);

            Console.WriteLine(
                "Archive:{5}:{0} avgFramesIntervalMs:{6}:{1} avgFramesBitrate:{7}:{2} avgGovIntervalMs:{8}:{3} avgGovBitarate:{9}:{4} ",
                YesNoFormatter.ToYesNo(parameters.IsArchiveMode), remoteAvgFrameInterval, remoteAvgFramesBitrate,
                remoteAvgGovInterval, remoteAvgGovBitrate, isAcvive, isAcvive2, isAcvive3, isAcvive4);
        }

        [Conditional("DEBUG")]
        internal static void TraceFrameInterval(HlsParameters parameters, double avgFrameInterval)
        {
            if (!isEnabled)
            {
                return;
            }

            Console.WriteLine("Archive:{0} avgFrameInterval {1}", parameters.IsArchiveMode ? "YES" : "NO", avgFrameInterval);
        }

        [Conditional("DEBUG")]
        internal static void Trace(string message)
        {
            if (!isEnabled)
            {
                return;
            }

            Console.WriteLine(message);
        }

        protected class YesNoFormatter
        {
            internal static string ToYesNo(bool value)
            {
                if (!value)
                {
                    return "NO";
                }

                return "YES";
            }
        }
    }
}
