/*
 * Picks a gap with no activity to sync, from the first activity intervals and the end of the last
 * imported shard.
 */
using System;
using System.Collections.Generic;
using Gardalor.Archiving.ExternalSync;
using Localization;
namespace ArchiveStorage
{
    internal class SyncIntervalFinder : IPeriodMatcher
    {
        public bool FindSlot(List<ITimeRange> itervalsWhenActivity, DateTime lastImportedShardEndTime,
            double existsMsDiff, out ITimeRange interval)
        {
            if (itervalsWhenActivity == null)
                throw new ArgumentNullException("itervalsWhenActivity");
            
            interval = null;
            if (itervalsWhenActivity.Count > 0)
            {
                var interv1 = itervalsWhenActivity[0];
                // With one interval, a gap exists only if the shard ends over twice existsMsDiff
                // later: End 10 s, diff 500 ms, shard end 12 s gives 10 s..11.5 s. With two or
                // more, the gap is first End to second Start.
                if (itervalsWhenActivity.Count == 1)
                {
                    if (lastImportedShardEndTime > interv1.End.AddMilliseconds(existsMsDiff * 2))
                        interval = new SyncInterval(interv1.End, lastImportedShardEndTime.AddMilliseconds(-existsMsDiff));
                }
                else
                {
                    var interv2 = itervalsWhenActivity[1];
                    interval = new SyncInterval(interv1.End, interv2.Start);
                }
            }
            return interval != null;
        }
    }
}
