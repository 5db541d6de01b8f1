/*
 * Works like the DateTime variant but on int tick samples. Each value is the difference from the
 * previous sample, and a portion closes once the span since its first sample reaches an equal
 * share of the window. No start-up skip is passed to the base.
 */
namespace CydaTra.Stat
{
    public class TickCountFlowStatistics : BaseFlowStatistics<int>
    {
        private readonly double _portionAnalyseWindowMs;
        private int _lastValueTicks;
        
        public TickCountFlowStatistics(double analyseWindowMs = 5000, int analysePortions = 5)
            : base(analysePortions)
        {
            lock (ObjLocker)
            {
                _portionAnalyseWindowMs = analyseWindowMs/analysePortions;
                if (_portionAnalyseWindowMs < 1)
                    _portionAnalyseWindowMs = 1;
            }
        }

        protected override double? GetValue(int rawValue)
        {
            double? res = null;
            // A value of 0 marks that there is no previous sample, so the first Add after
            // construction or Clear yields no value.
            if (_lastValueTicks != 0)
                res = rawValue - _lastValueTicks;

            if (res < 0)
                res = null;

            _lastValueTicks = rawValue;

            return res;
        }

        protected override bool IsPortionFull(int rawValue)
        {
            return rawValue - PortionFirstItemRawValue >= _portionAnalyseWindowMs;
        }

        protected override void BaseClear()
        {
            _lastValueTicks = 0;
        }
    }
}
