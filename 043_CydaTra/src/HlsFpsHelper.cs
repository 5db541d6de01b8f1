/*
 * Estimates the average frame interval in milliseconds from recent frame times, falling back to
 * the constructor's meanFps when no measurement is available, and clamping the rate to a range of
 * 1 to 30 fps by default.
 */
using System;
using CydaTra.Stat;

namespace CydaTra
{
    internal class HlsFpsHelper
    {
        private const double MinFps = 1;
        private const double MaxFps = 30;
        private const double MilisecondsInSecond = 1000;
        private readonly double _minFps, _maxFps;
        private readonly double _meanFps;
        private readonly DateTimeFlowStatistics _timeFlowStatistics;

        public HlsFpsHelper(double meanFps, double minFps = MinFps, double maxFps = MaxFps)
        {
            _minFps = minFps;
            _maxFps = maxFps;
            _meanFps = meanFps;
            _timeFlowStatistics = new DateTimeFlowStatistics(5000, 5, 0);
        }

        public void AddTime(DateTime dateTime)
        {
            _timeFlowStatistics.Add(dateTime);
        }

        public double GetAvgFramesIntervalMs()
        {
            return MilisecondsInSecond/GetNormalizedAvgFps();
        }

        private double GetNormalizedAvgFps()
        {
            double rfMeanOut = _timeFlowStatistics.Avg;
            // Avg is treated as a mean interval in milliseconds. For example, Avg 50 gives 20 fps,
            // so the interval is 50 ms; Avg 10 gives 100 fps, which is clamped to 30, giving about
            // 33.3 ms.
            double realFpsMean = rfMeanOut > 0 ? MilisecondsInSecond/rfMeanOut : _meanFps;
            realFpsMean = Math.Max(Math.Min(realFpsMean, _maxFps), _minFps);
            return realFpsMean;
        }
    }
}
