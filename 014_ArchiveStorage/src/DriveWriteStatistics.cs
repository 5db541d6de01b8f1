/*
 * Collects per-drive figures for a periodic work-log report: how often MarkDeleted was called, the
 * gigabytes passed to SetSize, and the last time given to SetModified. MarkDeleted and SetSize
 * first let ReportIfDue write all three tables and clear them, so each report covers only the
 * interval since the previous one. SetModified never triggers a report. One lock guards all three
 * dictionaries.
 */
using System;
using System.Collections.Generic;

namespace ArchiveStorage
{
    class DriveWriteStatistics : IFileRecordStore
    {
        /// <summary>
        /// SortedDictionary keeps the report rows ordered by drive id.
        /// </summary>
        private readonly SortedDictionary<Guid, Int32> lowPriorityCounts = new SortedDictionary<Guid, Int32>();
        private readonly SortedDictionary<Guid, Double> writtenGigabytes = new SortedDictionary<Guid, Double>();
        private readonly SortedDictionary<Guid, DateTime> minArchiveTimes = new SortedDictionary<Guid, DateTime>();

        private readonly Object syncRoot = new Object();
        /// <summary>
        /// Environment.TickCount value that the 10000-tick check in ReportIfDue measures from. It
        /// is passed to that check by reference.
        /// </summary>
        private Int32 lastReportTick = Environment.TickCount;

        public void MarkDeleted(Guid driveId)
        {
            lock (syncRoot)
            {
                // Reporting before counting means that, after a clear, this call's increment falls
                // into the new interval.
                ReportIfDue();

                if (!lowPriorityCounts.TryGetValue(driveId, out Int32 count))
                {
                    count = 0;
                }

                lowPriorityCounts[driveId] = count + 1;
            }
        }

        public void SetSize(Guid driveId, Int64 bytes)
        {
            lock (syncRoot)
            {
                ReportIfDue();

                if (!writtenGigabytes.TryGetValue(driveId, out Double written))
                {
                    written = 0;
                }

                // Uses binary units: 1073741824 bytes adds 1.0 and 536870912 bytes adds 0.5.
                writtenGigabytes[driveId] = written + bytes / 1024.0 / 1024.0 / 1024.0;
            }
        }

        public void SetModified(Guid driveId, DateTime time)
        {
            lock (syncRoot)
            {
                // Overwrites without comparing, so each drive keeps the latest time passed in.
                minArchiveTimes[driveId] = time;
            }
        }

        private void ReportIfDue()
        {
            if (!ArchiveCommon.TimeHelper.IsTimeoutElapsed(ref lastReportTick, 10000))
            {
                return;
            }

            // Callers already hold syncRoot. Monitor locks are reentrant, so this nested lock does
            // not block.
            lock (syncRoot)
            {
                String report = "drive Id - Times In Low Priority:" + Environment.NewLine;
                foreach (KeyValuePair<Guid, Int32> hs in lowPriorityCounts)
                {
                    report += $"{hs.Key} - {hs.Value}" + Environment.NewLine;
                }

                report += Environment.NewLine;

                report += "drive Id - writed GB" + Environment.NewLine;
                foreach (KeyValuePair<Guid, Double> rw in writtenGigabytes)
                {
                    report += $"{rw.Key} - {rw.Value:0.00000}" + Environment.NewLine;
                }

                report += Environment.NewLine;

                report += "drive Id - Min Archive UTC Time" + Environment.NewLine;
                foreach (KeyValuePair<Guid, DateTime> re in minArchiveTimes)
                {
                    report += $"{re.Key} - {re.Value}" + Environment.NewLine;
                }

                report += Environment.NewLine;

                ArchiveLogs.WorkLog.Info(report);

                // Clearing only after logging keeps the report and the reset consistent under the
                // same lock.
                lowPriorityCounts.Clear();
                writtenGigabytes.Clear();
                minArchiveTimes.Clear();
            }
        }
    }
}
