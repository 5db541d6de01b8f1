using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using Gardalor.Common;

namespace Gardalor.Action_
{
    [Serializable]
    [SerializationMarker]
	public class TimeInterval
	{
        public TimeInterval(DateTime timeFrom, DateTime timeTo)
        {
            TimeFrom = timeFrom;
            TimeTo = timeTo;
        }

	   private DateTime _timeFrom;

        public DateTime TimeFrom
        {
            get { return _timeFrom; }
            set { _timeFrom = value; }
        }
        private DateTime _timeTo;

        public DateTime TimeTo
        {
            get { return _timeTo; }
            set { _timeTo = value; }
        }

        /// <summary>
        /// Both ends are inclusive, so intervals that only touch at one instant count as
        /// intersecting.
        /// </summary>
        public bool IsIntersected(TimeInterval other)
        {
            if(TimeTo >= other.TimeFrom && TimeTo <= other.TimeTo)
            {
                return true;
            }
            if (other.TimeTo >= TimeFrom && other.TimeTo <= TimeTo)
            {
                return true;
            }
            if (other.TimeFrom <= TimeFrom && other.TimeTo >= TimeTo)
            {
                return true;
            }
            if (TimeFrom <= other.TimeFrom && TimeTo >= other.TimeTo)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the time of day is compared, against an interval that is expected to lie on the
        /// DateTime.MinValue day.
        /// </summary>
        public bool IsIncludeTimeOfDay(DateTime time)
        {
            var timeNormalized = DateTime.MinValue.Add(time.TimeOfDay);
            return TimeFrom <= timeNormalized && TimeTo >= timeNormalized;
        }

        public bool IsInclude(DateTime time)
        {
            return TimeFrom <= time && TimeTo >= time;
        }

        public bool IsInclude(TimeInterval timeInterval)
        {
            return TimeFrom <= timeInterval.TimeFrom && TimeTo >= timeInterval.TimeTo;
        }

        /// <summary>
        /// The intersection is computed on the MinValue day, and the result is then moved back onto
        /// the date of TimeFrom. With no overlap, it returns an empty interval at midnight of that
        /// date.
        /// </summary>
        public TimeInterval GetIntersectedPeriod(TimeInterval timeInterval)
        {
            var startTimeCastedToOneDay = GetStartTimeCastedToOneDay();
            var endTimeCastedToOneDay = GetEndTimeCastedToOneDay();
            var normalizedInterval = new TimeInterval(startTimeCastedToOneDay, endTimeCastedToOneDay);
            if (!normalizedInterval.IsIntersected(timeInterval))
                return new TimeInterval(TimeFrom.Date, TimeFrom.Date);
            // timeInterval is assumed to lie on the MinValue day, so its Ticks are an offset
            // within the day.
            var timeFrom = startTimeCastedToOneDay < timeInterval.TimeFrom ? TimeFrom.Date.AddTicks(timeInterval.TimeFrom.Ticks) : TimeFrom;
            var timeTo = endTimeCastedToOneDay > timeInterval.TimeTo ? TimeFrom.Date.AddTicks(timeInterval.TimeTo.Ticks) : TimeTo;
            return new TimeInterval(timeFrom, timeTo);
        }

        public TimeInterval GetNormalizedInterval()
        {
            return new TimeInterval(GetStartTimeCastedToOneDay(), GetEndTimeCastedToOneDay());
        }

        /// <summary>
        /// Intervals more than one tick apart are not merged, and a copy of this is returned.
        /// Adjacent pieces such as 10:00 to 10:59:59.9999999 and 11:00 do merge.
        /// </summary>
        public TimeInterval Unite(TimeInterval other)
        {
            var differenceEndToStartOther = TimeFrom - other.TimeTo;
            var differenceStartToEndOther = other.TimeFrom - TimeTo;
            bool thisTimeIntervalIsBeyondOther = differenceEndToStartOther.Ticks > 1;
            bool otherTimeIntervalIsBeyondThis = differenceStartToEndOther.Ticks > 1;
            if (thisTimeIntervalIsBeyondOther || otherTimeIntervalIsBeyondThis)
                return GetCopy();
            // The Kind of this interval is kept even when the other bound is the one chosen.
            var timeFrom = new DateTime(Math.Min(TimeFrom.Ticks, other.TimeFrom.Ticks), TimeFrom.Kind);
            var timeTo = new DateTime(Math.Max(TimeTo.Ticks, other.TimeTo.Ticks), TimeTo.Kind);
            return new TimeInterval(timeFrom, timeTo);          
        }

        /// <summary>
        /// Folds from left to right, so an interval that bridges two earlier gaps only helps with
        /// the ones that come after it in the order.
        /// </summary>
        public TimeInterval Unite(IEnumerable<TimeInterval> others)
        {
            return others.Aggregate(this, (current, other) => current.Unite(other));
        }

        /// <summary>
        /// Returns 0, 1 or 2 pieces. The cut is exclusive by one tick, so that no piece shares an
        /// instant with other.
        /// </summary>
        public ICollection<TimeInterval> Except(TimeInterval other)
        {
            var result = new List<TimeInterval>();
            if (other.IsInclude(this))
                return result;
            var isThisNotIntersectOther = !IsIntersected(other);
            if (isThisNotIntersectOther)
            {
                result.Add(GetCopy());
                return result;
            }
            var isExceptHasStart = TimeFrom < other.TimeFrom;
            if (isExceptHasStart)
            {
                var startExceptTimeInterval = new TimeInterval(TimeFrom, other.TimeFrom.AddTicks(-1));
                result.Add(startExceptTimeInterval);
            }
            var isExceptHasEnd = other.TimeTo < TimeTo;
            if (isExceptHasEnd)
            {
                var endExceptTimeInterval = new TimeInterval(other.TimeTo.AddTicks(1), TimeTo);
                result.Add(endExceptTimeInterval);
            }
            return result;
        }

        public ICollection<TimeInterval> Except(IEnumerable<TimeInterval> others)
        {
            var currentIntervals = new List<TimeInterval> {this};
            // Filtering against this interval happens before the loop, and each other then splits
            // every current piece it touches.
            var intersectedOthers = others.Where(IsIntersected);
            foreach (var other in intersectedOthers)
            {
                var intercectedCurrentIntervals = currentIntervals.Where(interval => interval.IsIntersected(other)).ToList();
                if (intercectedCurrentIntervals.Count == 0)
                    continue;
                foreach (var intercectedCurrentInterval in intercectedCurrentIntervals)
                {
                    currentIntervals.AddRange(intercectedCurrentInterval.Except(other));
                    currentIntervals.Remove(intercectedCurrentInterval);
                }
            }
            return currentIntervals;
        }

        public TimeInterval GetCopy()
        {
            return new TimeInterval(TimeFrom, TimeTo);
        }

        /// <summary>
        /// GetHashCode is not overridden, so hash-based collections may not treat equal intervals
        /// as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var interval = obj as TimeInterval;
            if (interval == null)
                return false;
            return TimeFrom == interval.TimeFrom && TimeTo == interval.TimeTo;
        }

        DateTime GetStartTimeCastedToOneDay()
        {
            return DateTime.MinValue.AddTicks(TimeFrom.TimeOfDay.Ticks);
        }

        /// <summary>
        /// A TimeTo at exact midnight is read as the end of the day (MinValue plus 1 day), not its
        /// start, so 22:00 to 00:00 does not turn into an inverted interval.
        /// </summary>
        DateTime GetEndTimeCastedToOneDay()
        {
            var endTimeCastedToOneDay = DateTime.MinValue.AddTicks(TimeTo.TimeOfDay.Ticks);
            if (endTimeCastedToOneDay == DateTime.MinValue)
                endTimeCastedToOneDay = DateTime.MinValue.AddDays(1);
            return endTimeCastedToOneDay;
        }
    }
}
