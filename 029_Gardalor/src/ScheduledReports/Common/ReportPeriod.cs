/*
 * An immutable time window stored as an end time and a length, with the start derived as end minus
 * length; end 12:00 with length 2 hours gives start 10:00. Equality, ==, != and hashing all use
 * both stored fields, so two periods are equal only when both match.
 */
using System;
using Gardalor.Common;

namespace Gardalor.ScheduledReports.Common
{
    [SerializationMarker]
    [Serializable]
    public class ReportPeriod : IEquatable <ReportPeriod>
    {
        public DateTime EndTimeUtc
        {
            get { return _endTimeUtc; }
        }

        public TimeSpan PeriodLength
        {
            get { return _periodLength; }
        }

        public DateTime StartTimeUtc
        {
            // The constructor does not check the length, so a negative length puts the start after
            // the end.
            get { return EndTimeUtc - PeriodLength; }
        }

        public ReportPeriod (DateTime endTimeUtc, TimeSpan periodLength)
        {
            _periodLength = periodLength;
            _endTimeUtc = endTimeUtc;
        }



        public override int GetHashCode ()
        {
            // * binds tighter than ^, so the end-time hash is scaled by 397 before the length hash
            // is XORed in.
            return EndTimeUtc.GetHashCode () * 397 ^ PeriodLength.GetHashCode ();
        }

        public static bool operator == (ReportPeriod left, ReportPeriod right)
        {
            // Equals handles null for both arguments.
            return Equals (left, right);
        }

        public static bool operator != (ReportPeriod left, ReportPeriod right)
        {
            // Equals handles null for both arguments.
            return !Equals (left, right);
        }

        #region Члены IEquatable <ReportPeriod>



        public bool Equals (ReportPeriod other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals (this, other))
                return true;
            // DateTime.Equals compares ticks only, so two periods whose end times differ only in
            // DateTimeKind count as equal.
            return EndTimeUtc.Equals (other.EndTimeUtc) && PeriodLength.Equals (other.PeriodLength);
        }

        #endregion



        public override bool Equals (object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals (this, obj))
                return true;
            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a base instance here.
            return obj.GetType () == GetType () && Equals ((ReportPeriod) obj);
        }

        private readonly DateTime _endTimeUtc;

        private readonly TimeSpan _periodLength;
    }
}
