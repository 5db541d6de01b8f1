/*
 * Tracks frame throughput for one channel over windows of at least 60 seconds. At the first call
 * after a window ends, it logs FPS and min/avg/max processing times, then resets.
 */
using System;
using System.Collections.Generic;
using Diagnostics2;

namespace FaceStorage
{
    internal sealed class FrameRateMonitor
    {
        public FrameRateMonitor(Guid cameraChannelId, DateTime startTime)
        {
            _windowStart = startTime;
            _channelId = cameraChannelId;
            _frameCount = 0;
            // The capacity only presizes the list; more entries can still be added.
            _frameTimes = new List<double>(400);
        }

        public void RecordFrame(DateTime time, double processingTime)
        {
            _frameTimes.Add(processingTime);
            ReportIfWindowElapsed(time);
        }

        /// <summary>
        /// This counts a frame on every call, so calling it directly without RecordFrame adds to
        /// the FPS but adds no timing. Example: 1500 frames over 60.0 seconds log FPS=25.00.
        /// </summary>
        public void ReportIfWindowElapsed(DateTime time)
        {
            ++_frameCount;
            double timeDiff = (time - _windowStart).TotalSeconds;
            if (timeDiff < 60) //we count FPS every 60 seconds
                return;
            double fps = _frameCount / timeDiff;

            var (minTime, maxTime, avgTime) = GetTimeStats();

            // With no timings recorded, the stats would be placeholder extremes and an average of
            // NaN from 0/0, so only FPS is logged.
            ErrorLogger.LogInfo(_frameTimes.Count > 0
                ? $"ChId={_channelId} FPS={fps:F2} AvgTime={avgTime:F1}ms MinTime={minTime:F1}ms MaxTime={maxTime:F1}ms"
                : $"ChId={_channelId} FPS={fps:F2}");

            _frameCount = 0;
            // The next window starts at the time of the frame that closed this one.
            _windowStart = time;
            _frameTimes.Clear();
        }

        private Tuple<double, double, double> GetTimeStats()
        {
            double minEl = double.MaxValue, maxEl = double.MinValue, avgEl = 0;
            foreach (double el in _frameTimes)
            {
                if (el > maxEl)
                    maxEl = el;
                if (el < minEl)
                    minEl = el;
                avgEl += el;
            }

            avgEl /= _frameTimes.Count;
            return new Tuple<double, double, double>(minEl, maxEl, avgEl);
        }

        private readonly List<double> _frameTimes;
        private readonly Guid _channelId;
        private int _frameCount;
        private DateTime _windowStart;
    }
}
