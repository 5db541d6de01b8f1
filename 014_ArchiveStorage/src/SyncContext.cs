/*
 * Hands out a fixed time window as if from a pool: every TryTakeTimeRange call succeeds and
 * returns a new SyncInterval over the current start and end, while refreshing, returning a range
 * or disposing does nothing.
 */
using System;
using Gardalor.Archiving.ExternalSync;

namespace ArchiveStorage
{
    class SyncContext : ITimeRangePool, IDisposable
    {
        private DateTime windowStart;
        private DateTime windowEnd;

        public DateTime GetWindowStart()
        {
            return windowStart;
        }

        /// <summary>
        /// Changes apply only to ranges taken afterwards, because each range receives the DateTime
        /// values at the moment it is created.
        /// </summary>
        public void SetWindowStart(DateTime value)
        {
            windowStart = value;
        }

        public DateTime GetWindowEnd()
        {
            return windowEnd;
        }

        public void SetWindowEnd(DateTime value)
        {
            windowEnd = value;
        }

        public SyncContext(DateTime start, DateTime end)
        {
            SetWindowStart(start);
            SetWindowEnd(end);
        }

        public void Refresh()
        {
        }

        public bool TryTakeTimeRange(out ITimeRange range)
        {
            range = new SyncInterval(GetWindowStart(), GetWindowEnd());
            return true;
        }

        public void ReturnTimeRange(ITimeRange range)
        {
        }

        public void Dispose()
        {
        }
    }
}
