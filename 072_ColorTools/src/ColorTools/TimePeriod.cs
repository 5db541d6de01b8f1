/*
 * Immutable time interval whose start may not be after its end; instances are ordered by duration
 * alone.
 */
using System;

namespace ColorTools
{
    public class TimePeriod: IComparable
    {
        private readonly DateTime _startTime;
        private readonly DateTime _endTime;



        public TimePeriod(DateTime start, DateTime end)
        {
            // Equal start and end are allowed and give a zero duration.
            if (start > end)
                throw new ArgumentException(String.Format("The start time {0} of the period can not be longer than the end time {1}", start, end));

            _startTime = start;
            _endTime = end;
        }

        public DateTime GetStart() { return _startTime; }
        public DateTime GetEnd() { return _endTime; }
        public TimeSpan GetDuration() { return GetEnd() - GetStart(); }


        public int CompareTo(Object obj)
        {
            TimePeriod otherTimePeriod  = obj as TimePeriod;
            if (otherTimePeriod == null)
                throw new InvalidCastException(obj.ToString());

            // Periods of equal length compare as 0 even if they start at different times. A
            // non-null argument of another type throws InvalidCastException carrying its text.
            if (otherTimePeriod.GetDuration() == GetDuration())
                return 0;
            else if (GetDuration() > otherTimePeriod.GetDuration())
                    return 1;
            else
                return -1;
        }
    }

}
