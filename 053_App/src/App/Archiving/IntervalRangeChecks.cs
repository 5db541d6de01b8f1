/*
 * Static predicates that place a time span relative to archive intervals. IsBeforeStart and
 * IsAfterEnd compare dates only and ignore the time of day. IsWithinRanges combines those two
 * checks against two different intervals. HasGapInIntervals instead compares full DateTime values
 * across consecutive pairs of intervals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;

namespace App.Archiving
{
    internal static class IntervalRangeChecks
    {
        /// <summary>
        /// True only when the date of startSegment is earlier than newInterval's start date and the
        /// date of endSegment is later than oldInterval's end date. Example: start 1 Mar and
        /// newInterval from 3 Mar, end 10 Mar and oldInterval ending 8 Mar, gives true.
        /// </summary>
        public static bool IsWithinRanges(DateTime startSegment, DateTime endSegment,
            ArchiveDateTimeInterval newInterval, ArchiveDateTimeInterval oldInterval)
        {
            bool isIntervalsAfterRange = IsBeforeStart(startSegment, newInterval);
            bool isIntervalsBeforeRange = IsAfterEnd(endSegment, oldInterval);

            return isIntervalsAfterRange && isIntervalsBeforeRange;
        }

        /// <summary>
        /// Walks consecutive pairs in collection order and returns true at the first pair where the
        /// current interval ends before start and the next begins after end. That means the span
        /// lies wholly in the gap between them. Example: one interval ends 10:00 and the next
        /// starts 14:00, and the span 11:00–12:00 gives true. With fewer than two intervals the
        /// loop never runs and the result is false.
        /// </summary>
        public static bool HasGapInIntervals(DateTime start, DateTime end,
            IReadOnlyCollection<ArchiveDateTimeInterval> archiveDateTimeIntervals)
        {
            bool isDateBelongsRangesOfSegmentInterval = false;

            for (int i = 0; i < archiveDateTimeIntervals.Count - 1; i++)
            {
                // ElementAt may walk the collection from the beginning on each call when it is not
                // an indexable list.
                ArchiveDateTimeInterval currentSegmentInterval = archiveDateTimeIntervals.ElementAt(i);
                ArchiveDateTimeInterval nextSegmentInterval = archiveDateTimeIntervals.ElementAt(i + 1);

                if (currentSegmentInterval.EndArchiveDateTime >= start ||
                    nextSegmentInterval.StartArchiveDateTime <= end)
                {
                    continue;
                }

                isDateBelongsRangesOfSegmentInterval = true;
                break;
            }

            return isDateBelongsRangesOfSegmentInterval;
        }

        public static bool IsBeforeStart(DateTime time, ArchiveDateTimeInterval intervalWithCachedSegments)
        {
            DateTime greatestDateTime = intervalWithCachedSegments.StartArchiveDateTime;
            // Same calendar day gives false, whatever the times are.
            return time.Date < greatestDateTime.Date;
        }

        public static bool IsAfterEnd(DateTime time, ArchiveDateTimeInterval intervalWithCachedSegments)
        {
            DateTime lessDateTime = intervalWithCachedSegments.EndArchiveDateTime;
            // Same calendar day gives false, whatever the times are.
            return time.Date > lessDateTime.Date;
        }
    }
}
