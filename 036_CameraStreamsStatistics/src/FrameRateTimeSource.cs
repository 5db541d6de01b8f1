/*
 * Timestamps come only from the frame count: call n returns n × 1000 / frameRate ms, rounded, and
 * the time argument is ignored. At 25 fps the calls return 0, 40 and 80.
 */
using System;

namespace CameraStreamsStatistics
{
    internal class FrameRateTimeSource : TimeSource
    {
        private double _frameRate;
        private double _frameDuration;
        private ulong _frameIndex;

        public FrameRateTimeSource(double frameRate)
        {
            _frameRate = frameRate;
            _frameDuration = 1000d / _frameRate;
        }

        public override int CalculateXChunksDuration(DateTime utcTime)
        {
            var timestamp = Convert.ToInt32(_frameDuration * _frameIndex);
            _frameIndex++;
            return timestamp;
        }

        public override int GetCurChunkDuration()
        {
            // Returns the same rounded frame length every time. A frame rate of 0 makes the
            // duration infinite, and Convert.ToInt32 then throws OverflowException.
            return Convert.ToInt32(_frameDuration);
        }
    }
}
