/*
 * Measures the gap in milliseconds between successive DateTime samples, so Avg is the mean
 * interval and Fps is its reciprocal per second. Portions close by elapsed time rather than by
 * item count.
 */
using System;

namespace CydaTra.Stat
{
    public class DateTimeFlowStatistics : BaseFlowStatistics<DateTime>
    {
        private readonly double _portionAnalyseWindowMs;
        private DateTime _lastValueTicks;
        public double Fps
        {
            get
            {
                var avg = Avg;
                // Example: an average interval of 40 ms gives 1000/40 = 25.
                if (avg >0)
                    return 1000/avg;
                return 0;
            }
        }
        public DateTimeFlowStatistics(double analyseWindowMs = 5000, int analysePortions = 5, int skipFirstMs = 0)
            : base(analysePortions, skipFirstMs)
        {
            lock (ObjLocker)
            {
                // Each portion covers an equal share of the window, for example 5000 ms over 5
                // portions gives 1000 ms, and it is never less than 1 ms.
                _portionAnalyseWindowMs = analyseWindowMs/analysePortions;
                if (_portionAnalyseWindowMs < 1)
                    _portionAnalyseWindowMs = 1;
            }
        }

        protected override double? GetValue(DateTime rawValue)
        {
            double? res = null;
            if (_lastValueTicks != default(DateTime))
                res = (rawValue - _lastValueTicks).TotalMilliseconds;

            // Backward jumps are discarded, but the sample still becomes the new reference point
            // below.
            if (res < 0)
                res = null;

            _lastValueTicks = rawValue;

            return res;
        }

        protected override bool IsPortionFull(DateTime rawValue)
        {
            return (rawValue - PortionFirstItemRawValue).TotalMilliseconds >= _portionAnalyseWindowMs;
        }

        protected override void BaseClear()
        {
            _lastValueTicks = default(DateTime);
        }
    }
}
