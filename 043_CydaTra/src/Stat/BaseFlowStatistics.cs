/*
 * Keeps rolling Min, Max, Avg and Last over a stream of samples that is split into portions, and
 * subclasses decide how big a portion is. Add turns each raw sample into a number through GetValue
 * and folds it into the open portion. When IsPortionFull says so, Add pushes that portion's min,
 * max and mean into three queues capped at AnalysePortions and recomputes the totals from them.
 * All state sits behind ObjLocker, which subclasses also use for their own fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CydaTra.Stat
{
    public abstract class BaseFlowStatistics<T>
    {
        protected readonly object ObjLocker = new object();
        protected readonly int SkipFirstMs;
        /// <summary>
        /// The three queues are always enqueued and dequeued together, so position i in each
        /// describes the same completed portion.
        /// </summary>
        private readonly Queue<double> _portionsMaxValuesQueue = new Queue<double>(5);
        private readonly Queue<double> _portionsMinValuesQueue = new Queue<double>(5);
        private readonly Queue<double> _portionsAvgValuesQueue = new Queue<double>(5);
        protected readonly int AnalysePortions;

        protected int PortionIndexOfItems;
        protected T PortionFirstItemRawValue;

        private double _portionMaxValue;
        private double _portionMinValue;
        private double _portionAvgValue;
        private int _lastAddTicks;
        /// <summary>
        /// Null until the first Add, true while the start-up skip is running, and false once it has
        /// ended or was never needed.
        /// </summary>
        private bool? _skipFirstMsActivated;
        private int _skipFirstMsTicks;

        private double _min;
        private double _max;
        private double _avg;
        private double _last;

        public Double Min
        {
            get { lock (ObjLocker) return _min; }
        }

        public Double Max
        {
            get { lock (ObjLocker) return _max; }
        }

        public Double Avg
        {
            get { lock (ObjLocker) return _avg; }
        }

        public Double Last
        {
            get { lock (ObjLocker) return _last; }
        }

        protected abstract double? GetValue(T rawValue);

        protected abstract bool IsPortionFull(T rawValue);

        protected abstract void BaseClear();

        protected event Action<T> BeforeAdd;
        private void RaiseBeforeAdd(T rawValue)
        {
            var handler = BeforeAdd;
            if (handler != null) handler(rawValue);
        }

        protected BaseFlowStatistics(int analysePortions = 5, int skipFirstMs = 0)
        {
            lock (ObjLocker)
            {
                SkipFirstMs = skipFirstMs;
                AnalysePortions = analysePortions;
            }
        }

        public void Add(T rawValue)
        {
            lock (ObjLocker)
            {
                // BeforeAdd fires before the skip check and before GetValue, so handlers see every
                // sample, including ones that are later skipped or yield no value.
                RaiseBeforeAdd(rawValue);
                if (ShouldSkip()) return;

                var valueNullable = GetValue(rawValue);
                // A null from GetValue drops the sample entirely, leaving the portion counter,
                // Last and the last-add time unchanged.
                if (!valueNullable.HasValue) return;

                var value = valueNullable.Value;

                _portionAvgValue += value;
                _last = value;
                // The first item of a portion seeds its min and max and keeps the raw sample,
                // which time-based subclasses compare against in IsPortionFull.
                if (PortionIndexOfItems == 0)
                {
                    _portionMinValue = value;
                    _portionMaxValue = value;
                    PortionFirstItemRawValue = rawValue;
                }
                else
                {
                    if (_portionMinValue > value)
                        _portionMinValue = value;
                    if (_portionMaxValue < value)
                        _portionMaxValue = value;
                }

                PortionIndexOfItems++;

                //Если накоплен массив значений, по которым мы собираем результат
                if (IsPortionFull(rawValue))
                {
                    // Until now _portionAvgValue held a running sum, and dividing by the item
                    // count turns it into the portion mean.
                    _portionAvgValue /= PortionIndexOfItems;
                    while (_portionsAvgValuesQueue.Count >= AnalysePortions)
                    {
                        _portionsAvgValuesQueue.Dequeue();
                        _portionsMinValuesQueue.Dequeue();
                        _portionsMaxValuesQueue.Dequeue();
                    }

                    // Avg is the plain mean of the portion means, not weighted by item count.
                    // Example with AnalysePortions 3: the queue holds [10,20,30] and the new
                    // portion mean is 40, so the loop trims it to [20,30], sum is 90, count is 3
                    // and Avg is 30; then 40 is enqueued, giving [20,30,40].
                    var count = _portionsAvgValuesQueue.Count + 1;
                    var sum = _portionAvgValue + _portionsAvgValuesQueue.Sum();
                    _avg = sum / count;

                    var min = _portionsMinValuesQueue.Concat(new[] { _portionMinValue }).Min();
                    _min = min;

                    var max = _portionsMaxValuesQueue.Concat(new[] { _portionMaxValue }).Max();
                    _max = max;

                    _portionsAvgValuesQueue.Enqueue(_portionAvgValue);
                    _portionsMinValuesQueue.Enqueue(_portionMinValue);
                    _portionsMaxValuesQueue.Enqueue(_portionMaxValue);

                    PortionIndexOfItems = 0;
                    _portionAvgValue = 0;
                    _portionMinValue = 0;
                    _portionMaxValue = 0;
                }
                else
                {
                    // Between completed portions the totals are only widened by the open portion's
                    // extremes, so Max and Min already cover values not yet folded into the
                    // queues.
                    if (_max < _portionMaxValue) _max = _portionMaxValue;
                    if (_min > _portionMinValue) _min = _portionMinValue;
                }

                _lastAddTicks = Environment.TickCount;
            }
        }

        public void Clear()
        {
            lock (ObjLocker)
            {
                _portionsAvgValuesQueue.Clear();
                _portionsMinValuesQueue.Clear();
                _portionsMaxValuesQueue.Clear();
                PortionIndexOfItems = 0;
                PortionFirstItemRawValue = default(T);
                _portionAvgValue = 0;
                _portionMinValue = 0;
                _portionMaxValue = 0;
                _lastAddTicks = 0;
                _avg = 0;
                _max = 0;
                _min = 0;
                _skipFirstMsActivated = null;

                BaseClear();
            }
        }

        public bool IsStatisticsActual(int actualPeriodMs = 5000)
        {
            lock (ObjLocker)
            {
                // True only when the last accepted Add is recent by Environment.TickCount
                // difference and at least one portion has been completed.
                return Environment.TickCount - _lastAddTicks < actualPeriodMs && _portionsAvgValuesQueue.Count > 0;
            }
        }

        private bool ShouldSkip()
        {
            if (!_skipFirstMsActivated.HasValue)
            {
                if (SkipFirstMs > 0)
                {
                    // The first sample only starts the clock and is itself skipped.
                    _skipFirstMsActivated = true;
                    _skipFirstMsTicks = Environment.TickCount;
                    return true;
                }
                _skipFirstMsActivated = false;
            }
            else if (true.Equals(_skipFirstMsActivated))
            {
                var delta = Environment.TickCount - _skipFirstMsTicks;
                // A negative delta ends the skip just as a delta beyond SkipFirstMs does.
                if (delta <= SkipFirstMs && delta >= 0)
                    return true;

                _skipFirstMsActivated = false;
            }

            return false;
        }
    }
}
