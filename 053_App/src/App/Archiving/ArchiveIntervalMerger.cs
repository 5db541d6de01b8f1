/*
 * Combines archive intervals into a sorted list of non-overlapping intervals whose bounds are cut
 * to whole dates. MergeIntervals joins a cached list with a new one, sorts the result by start,
 * and hands it to CollapseOverlaps. CollapseOverlaps walks that sorted list once, keeping a
 * growing output list. Each incoming interval either widens the last output entry through
 * MergeDateIntervals or is appended through ConvertIntervalToDateInterval. Both helpers truncate
 * start and end to midnight, so every returned interval carries dates only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;

namespace App.Archiving
{
    internal static class ArchiveIntervalMerger
    {
        /// <summary>
        /// Возвращает список интервалов, который получается слиянием текущего списка интервалов
        /// с новым массивом интвалов.
        /// Учитывает пересекающиеся интервалы.
        /// </summary>
        /// <param name="cachedIntervals">текущий массив интервалов</param>
        /// <param name="intervals">новый массив интервалов</param>
        /// <returns>массив с объединенными интервалами</returns>
        public static List<ArchiveDateTimeInterval> MergeIntervals(List<ArchiveDateTimeInterval> cachedIntervals, List<ArchiveDateTimeInterval> intervals)
        {
            // Union drops duplicates as judged by the interval type's equality. The sort by start
            // is required because CollapseOverlaps compares each interval only with the last
            // output entry. A null list makes Union throw.
            return CollapseOverlaps(cachedIntervals.Union(intervals).OrderBy(i => i.StartArchiveDateTime).ToList());
        }

        /// <summary>
        /// Expects input already sorted by StartArchiveDateTime. An empty list gives an empty
        /// result, and a single interval comes back with its bounds truncated to dates.
        /// </summary>
        public static List<ArchiveDateTimeInterval> CollapseOverlaps(List<ArchiveDateTimeInterval> archiveDateTimeIntervals)
        {
            var dateIntervals = new List<ArchiveDateTimeInterval>();

            if (archiveDateTimeIntervals.Any())
            {
                var interval = ConvertIntervalToDateInterval(archiveDateTimeIntervals.First());
                dateIntervals.Add(interval);
            }

            //Next, we will unite the received intervals by dates, taking into account the overlapping intervals.
            foreach (ArchiveDateTimeInterval interval in archiveDateTimeIntervals.Skip(1))
            {
                var lastInterval = dateIntervals.Last();
                // Compares the already date-truncated last output entry with the raw incoming
                // interval, which still has its time of day.
                if (lastInterval.IsOverlapping(interval))
                {
                    // Replaces the last entry in place rather than appending. Example: last 1
                    // Jan–3 Jan and an overlapping incoming 2 Jan 10:00–5 Jan 08:00 become 1 Jan–5
                    // Jan.
                    dateIntervals[dateIntervals.Count - 1] = MergeDateIntervals(lastInterval, interval);
                }
                else
                {
                    var dateInterval = ConvertIntervalToDateInterval(interval);
                    dateIntervals.Add(dateInterval);
                }
            }

            return dateIntervals;
        }

        private static ArchiveDateTimeInterval MergeDateIntervals(ArchiveDateTimeInterval firstInterval, ArchiveDateTimeInterval secondInterval)
        {
            // Takes the earlier of the two starts and the later of the two ends, so the order of
            // the arguments does not matter for the bounds.
            DateTime startInterval = firstInterval.StartArchiveDateTime < secondInterval.StartArchiveDateTime ? firstInterval.StartArchiveDateTime : secondInterval.StartArchiveDateTime;
            DateTime endInterval = firstInterval.EndArchiveDateTime > secondInterval.EndArchiveDateTime ? firstInterval.EndArchiveDateTime : secondInterval.EndArchiveDateTime;

            // Both bounds are truncated to midnight, so an end of 5 Jan 08:00 becomes 5 Jan 00:00.
            // The channel is taken from the first interval only.
            return new ArchiveDateTimeInterval(startInterval.Date, endInterval.Date, firstInterval.ChannelId);
        }

        private static ArchiveDateTimeInterval ConvertIntervalToDateInterval(ArchiveDateTimeInterval archiveDateTimeInterval)
        {
            DateTime startInterval = archiveDateTimeInterval.StartArchiveDateTime;
            DateTime endInterval = archiveDateTimeInterval.EndArchiveDateTime;

            // Keeps the channel and drops the time of day from both bounds.
            return new ArchiveDateTimeInterval (startInterval.Date, endInterval.Date, archiveDateTimeInterval.ChannelId);
        }
    }
}
