using System;
using Gardalor.RealTimeFrameProviding.Statistics;

namespace CameraStreamsStatistics
{
    internal abstract partial class VideoRequestProcessorBase
    {
        /// <summary>The playback direction, as the archive query and the channel parameters carry it under this name
        /// (ChannelRequestExtensions sets it from the hls parameters' ArchiveIsForward).</summary>
        protected bool IsKeyFrameOnly => IsForward;

        /// <summary>Enough memory and a channel the config knows; false after the error answer is sent.</summary>
        protected bool ValidateRequest()
        {
            return CheckMemResources() && CheckChannel();
        }

        /// <summary>The sound switch, and in archive mode the speed, start time and direction.</summary>
        protected bool ParseCommonParameters()
        {
            CheckSoundParam();
            PlaybackSpeed = 1;
            if (IsArchive)
            {
                return ParseSpeedAndTime();
            }
            return true;
        }
    }

    /// <summary>The frame intervals of a stream, from the statistics its server answers.</summary>
    internal static class StreamStatisticsIntervals
    {
        /// <summary>
        /// The average interval between frames over the last 5 s: the stream's bytes per second over its
        /// average frame size gives its frames per second; false while no frame came in that time.
        /// </summary>
        public static bool TryGetAvgFramesIntervalMs(this Gardalor.RealTimeFrameProviding.Statistics.StreamStatistics statistics, out double intervalMs)
        {
            intervalMs = 0;
            if (!statistics.TryGetAvgFrameBitrate5Sec(out var bytesPerSecond) || bytesPerSecond <= 0 || statistics.FramesCount == 0)
            {
                return false;
            }
            double averageFrameBytes = (double)statistics.TotalBytes / statistics.FramesCount;
            intervalMs = 1000 * averageFrameBytes / bytesPerSecond;
            return true;
        }

        /// <summary>The server's statistics count no key frames: the interval between them is not known.</summary>
        public static bool TryGetAvgGovIntervalMs(this Gardalor.RealTimeFrameProviding.Statistics.StreamStatistics statistics, out double intervalMs)
        {
            intervalMs = 0;
            return false;
        }
    }
}
