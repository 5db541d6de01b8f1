/*
 * Statistics over plain double samples, where a portion closes after a fixed number of items
 * derived from MaxElementsCount.
 */
namespace CydaTra.Stat
{
    public class DoubleFlowStatistics : BaseFlowStatistics<double>
    {
        private int _maxElementsCount;
        private int _portionMaxElementsCount;

        public int MaxElementsCount
        {
            get { lock (ObjLocker) return _maxElementsCount; }
            set
            {
                lock (ObjLocker)
                {
                    _maxElementsCount = value;
                    // Integer division with a floor of 1: 125 over 5 portions gives 25, and 7 over
                    // 5 gives 1.
                    _portionMaxElementsCount = _maxElementsCount/AnalysePortions;
                    
                    if (_portionMaxElementsCount < 1)
                        _portionMaxElementsCount = 1;
                }    
            }
        }

        public DoubleFlowStatistics(int maxElementsCount, int analysePortions = 5,int skipFirstMs = 0)
            : base(analysePortions, skipFirstMs)
        {
            lock (ObjLocker)
            {
                // AnalysePortions is already set by the base constructor, which runs first, so the
                // setter can divide by it.
                MaxElementsCount = maxElementsCount;
            }
        }

        protected override double? GetValue(double rawValue)
        {
            return rawValue;
        }

        protected override bool IsPortionFull(double rawValue)
        {
            // Add has already incremented the counter by this point, so the portion closes once it
            // holds this many items.
            return PortionIndexOfItems >= _portionMaxElementsCount;
        }

        protected override void BaseClear()
        {
        }
    }
}
