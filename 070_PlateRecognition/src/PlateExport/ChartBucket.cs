/*
 * Immutable chart bar: a time window, the names of the zones merged into it, and counts of rising
 * (incoming) and non-rising (outgoing) steps between consecutive zone counts within that window.
 */
using System;
using System.Collections.Generic;

namespace PlateExport
{
    public class ChartBucket
    {
        private readonly DateTime _startDateTime;
        private readonly DateTime _endDateTime;
        private readonly List<string> _zones;
        private readonly int _incoming;
        private readonly int _outgoing;
        
        public ChartBucket(DateTime startDateTime, DateTime endDateTime, List<string> zones, int incoming, int outgoing)
        {
            _startDateTime = startDateTime;
            _endDateTime = endDateTime;
            _zones = zones;
            _incoming = incoming;
            _outgoing = outgoing;
        }

        public DateTime StartDateTime()
        {
            return _startDateTime;
        }

        public DateTime EndDateTime()
        {
            return _endDateTime;
        }

        public List<string> Zones()
        {
            return _zones;
        }

        public int Incoming()
        {
            return _incoming;
        }

        public int Outgoing()
        {
            return _outgoing;
        }

        /// <summary>
        /// Depends only on the window bounds, so the generator uses it as the key that merges
        /// buckets from different zones covering the same window; Equals is not overridden.
        /// </summary>
        public override int GetHashCode()
        {
            return StartDateTime().GetHashCode() * 397 ^ EndDateTime().GetHashCode();
        }
    }
}
