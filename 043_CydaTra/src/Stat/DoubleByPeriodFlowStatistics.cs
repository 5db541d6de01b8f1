/*
 * Double statistics whose portion size follows the measured sample rate. Every Add also timestamps
 * into an inner DateTimeFlowStatistics, and that rate resizes MaxElementsCount so the window keeps
 * covering about analyseWindowMs.
 */
using System;

namespace CydaTra.Stat
{
    public class DoubleByPeriodFlowStatistics : DoubleFlowStatistics
    {
        private readonly double _analyseWindowMs;
        private readonly double _defaultAvgFps;

        private double _avgFps;
        private readonly DateTimeFlowStatistics _fpsStatistic;

        public DoubleByPeriodFlowStatistics(double analyseWindowMs = 5000, double defaultAvgFps = 25, int analysePortions = 5, int skipFirstMs = 0)
            : base(CalcMaxElementsCount(analyseWindowMs, defaultAvgFps), analysePortions, skipFirstMs)
        {
            _analyseWindowMs = analyseWindowMs;
            _defaultAvgFps = defaultAvgFps;

            BeforeAdd += OnBeforeAdd;
            _fpsStatistic = new DateTimeFlowStatistics(analyseWindowMs, analysePortions, skipFirstMs);
        }

        private static int CalcMaxElementsCount(double analyseWindowMs, double fps)
        {
            // Counts the samples expected in the window: 5000 ms at 25 per second is 5000/40 =
            // 125. A rate of 0 makes the divisor infinite, which gives 0 and is raised to 2.
            var elementsCount = (int) Math.Round(analyseWindowMs/(1000/fps));
            if (elementsCount < 2)
                elementsCount = 2;

            return elementsCount;
        }

        private void OnBeforeAdd(double d)
        {
            _fpsStatistic.Add(DateTime.UtcNow);
            // Uses the default rate until the inner statistics has a completed portion and a
            // sample within the window.
            _avgFps = _fpsStatistic.IsStatisticsActual((int) _analyseWindowMs) ? _fpsStatistic.Fps : _defaultAvgFps;

            var newMaxCount = CalcMaxElementsCount(_analyseWindowMs, _avgFps);
            var currentMaxCount = MaxElementsCount;
            // Small drift is ignored: at 125 the tolerance is 12.5, so a new count of 130 keeps
            // 125, while 100 replaces it.
            var tollerance = Math.Max(2, currentMaxCount*0.1);

            if (Math.Abs(currentMaxCount - newMaxCount) > tollerance)
                MaxElementsCount = newMaxCount;
        }
    }
}
