/*
 * A mutable value type that pairs a timestamp with three long counters.
 */
using System;

namespace PeopleCountingPlugin
{
    public struct TimeSample
    {
        public DateTime Timestamp;
        public long Count;
        public long Bytes;
        public long Duration;
    }
}
