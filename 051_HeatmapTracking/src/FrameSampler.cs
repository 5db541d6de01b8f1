/*
 * Thins incoming frames toward a target rate. Advance moves a frame counter, and ShouldProcess
 * keeps every Nth frame, where N is the measured source fps divided by the target.
 */
using Gardalor.Util;
using System;

namespace HeatmapTracking
{
    class FrameSampler
    {
        internal FrameSampler(DateTimeFlowStatistics flowStatistics, int resultFps)
        {
            _flowStatistics = flowStatistics;
            _resultFps = resultFps;
        }

        internal void Advance()
        {
            if (_frameCounter == Int32.MaxValue)
                _frameCounter = -1;
            ++_frameCounter;
        }

        internal bool ShouldProcess()
        {
            int frameSkip = 1;

            if (_flowStatistics != null)
            {
                // Example: a 25 fps source with a target of 10 gives 2.5, truncated to 2, so every
                // other frame is kept; a source slower than the target gives 0, which is raised to
                // 1.
                frameSkip = (int) Math.Truncate(_flowStatistics.Fps / _resultFps);
                if (frameSkip == 0)
                    frameSkip = 1;
                if (frameSkip == 0)
                    frameSkip = 1;
            }

            return _frameCounter % frameSkip == 0;
        }

        #region Fields

        int _frameCounter = -1;
        DateTimeFlowStatistics _flowStatistics = null;
        int _resultFps;

        #endregion
    }
}
