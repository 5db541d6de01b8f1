/*
 * Builds a range name of the form clock=start-end, formatting each time as yyyyMMddTHHmmss.ffff
 * followed by a literal Z, with no conversion to UTC.
 */
using System;

namespace Mp4Boxes
{
    internal class ClockRangeHeader : IRangeHeader
    {
        private readonly DateTime start;
        private readonly DateTime end;

        public ClockRangeHeader(DateTime start, DateTime end)
        {
            this.start = start;
            this.end = end;
        }

        public string GetName()
        {
            return string.Format("clock={0:yyyyMMddTHHmmss.ffffZ}-{1:yyyyMMddTHHmmss.ffffZ}", start, end);
        }
    }
}
