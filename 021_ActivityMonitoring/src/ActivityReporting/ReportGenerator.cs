/*
 * Turns per-zone activity timelines into an Excel workbook with one sheet of active periods and
 * one of inactive periods. FillWorkbook walks every channel and zone, converts the segments to
 * local time and splits them at midnight, then clips them to the work intervals to get the active
 * rows. For the inactive rows it cuts the report range into days, clips those the same way and
 * subtracts the active rows. Clock-time comparisons project each period onto the day that starts
 * at DateTime.MinValue, the same basis the default whole-day interval uses. SaveReport writes the
 * result to disk through a fresh package.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gardalor.Action_;
using Gardalor.Archiving;
using OfficeOpenXml;
using IntervalMerger = SdkServices.IntervalMerger;
using PluginTexts = SdkResources.Texts.PluginTexts;
using ReportFormatter = SdkResources.Formatting.ReportFormatter;

namespace ActivityReporting
{
    /// <summary>
    /// A span of activity. A Stop of DateTime.MaxValue marks a period that is still open; it stays
    /// open through midnight splitting and is written with dashes.
    /// </summary>
    public class ActivityPeriod
    {
        public DateTime StartTime;
        public DateTime Stop;
        public bool IsMarked;

        /// <summary>The end of the period, as the timelines set and read it.</summary>
        public DateTime EndTime { get => Stop; set => Stop = value; }

        public ActivityPeriod()
        {
            IsMarked = false;
        }

        /// <summary>
        /// Projects the start's time of day onto the DateTime.MinValue day, so 14:30 on any date
        /// becomes MinValue plus 14:30. This lets periods from different days be compared by clock
        /// time alone.
        /// </summary>
        public DateTime StartTimeOfDay()
        {
            return DateTime.MinValue.AddTicks(StartTime.TimeOfDay.Ticks);
        }

        /// <summary>
        /// A stop at exactly midnight maps to MinValue plus one day rather than to MinValue. A
        /// period ending at 00:00 is therefore read as ending at 24:00, and its end stays after its
        /// start.
        /// </summary>
        public DateTime EndTimeOfDay()
        {
            var relativeStop = DateTime.MinValue.AddTicks(Stop.TimeOfDay.Ticks);

            return relativeStop == DateTime.MinValue
                ? DateTime.MinValue.AddDays(1)
                : relativeStop;
        }
    }

    /// <summary>
    /// Builds both report sheets from one data set, using the channel names for labels and the work
    /// intervals for clipping.
    /// </summary>
    public class ActivityReportWriter
    {
        private readonly ActivityDataSet _data;
        private readonly List<RawChannelInfo> _channelNames;
        private readonly List<TimeInterval> _timeIntervals;
        /// <summary>
        /// The intervals every period is clipped to, taken from IntervalMerger.GetReconstructed, or
        /// a single 00:00–24:00 interval when no work intervals are given.
        /// </summary>
        private List<TimeInterval> _nonWorkTimeIntervals;

        /// <summary>
        /// Throws on null data. A null or empty interval list yields one whole-day interval,
        /// against which GetIntervalIntersection keeps both ends of every period unchanged.
        /// </summary>
        public ActivityReportWriter(ActivityDataSet data, List<RawChannelInfo> channelNames, List<TimeInterval> timeIntervals = null)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            _data = data;
            _channelNames = channelNames;
            _timeIntervals = timeIntervals;

            if (timeIntervals == null || !timeIntervals.Any())
            {
                _nonWorkTimeIntervals = new List<TimeInterval>
                {
                    new TimeInterval(DateTime.MinValue, DateTime.MinValue.AddDays(1))
                };
                return;
            }

            var worker = new IntervalMerger(timeIntervals);
            _nonWorkTimeIntervals = worker.GetReconstructed();
        }

        /// <summary>
        /// Inclusive overlap test: true when the start or the stop lies inside the interval, or
        /// when the period covers it whole, so touching ends count. With absolute set, both ends
        /// are first projected to time of day; for example, 08:00–10:00 on any date meets a
        /// 09:00–17:00 interval.
        /// </summary>
        private static bool IsPeriodIntersects(ActivityPeriod period, DateTime intervalStart, DateTime intervalEnd, bool absolute = true)
        {
            DateTime start = absolute ? period.StartTimeOfDay() : period.StartTime;
            DateTime stop = absolute ? period.EndTimeOfDay() : period.Stop;

            if (start >= intervalStart && start <= intervalEnd)
                return true;

            if (stop >= intervalStart && stop <= intervalEnd)
                return true;

            if (start <= intervalStart && stop >= intervalEnd)
                return true;

            return false;
        }

        /// <summary>
        /// Clips a period to a work interval on the period's start date. Each end is kept if it
        /// lies inside the interval's clock range and is otherwise replaced by the interval's
        /// bound, so 07:00–19:00 against 09:00–17:00 gives 09:00–17:00 of that day. Adding the
        /// bounds' Ticks to a date works because those bounds lie on the DateTime.MinValue day,
        /// whose Ticks are zero.
        /// </summary>
        private static ActivityPeriod GetIntervalIntersection(ActivityPeriod iter, TimeInterval timeInterval)
        {
            DateTime startRelative = iter.StartTimeOfDay();
            DateTime stopRelative = iter.EndTimeOfDay();

            DateTime start = startRelative >= timeInterval.TimeFrom
                ? iter.StartTime
                : iter.StartTime.Date.AddTicks(timeInterval.TimeFrom.Ticks);

            DateTime stop = stopRelative <= timeInterval.TimeTo
                ? iter.Stop
                : iter.StartTime.Date.AddTicks(timeInterval.TimeTo.Ticks);

            return new ActivityPeriod
            {
                StartTime = start,
                Stop = stop
            };
        }

        /// <summary>
        /// Returns a new list in local time and leaves open periods as they are.
        /// </summary>
        private static IEnumerable<ActivityPeriod> HandlePeriodsMidnightIntersections(IEnumerable<ActivityPeriod> periods)
        {
            var periodsTimeCorrected = periods.Select(p =>
            {
                return new ActivityPeriod
                {
                    StartTime = p.StartTime.ToLocalTime(),
                    Stop = p.Stop == DateTime.MaxValue ? DateTime.MaxValue : p.Stop.ToLocalTime()
                };
            }).ToList();

            for (var i = 0; i < periodsTimeCorrected.Count; i++)
            {
                var period = periodsTimeCorrected[i];

                // A period whose start and stop fall on different dates is replaced in place by a
                // piece ending at the stop's midnight and a piece starting there. For example,
                // 22:00–02:00 becomes 22:00–00:00 and 00:00–02:00; only the stop's midnight is
                // used as the cut.
                if (period.StartTime.Date == period.Stop.Date || period.Stop == DateTime.MaxValue)
                    continue;

                periodsTimeCorrected.Remove(period);
                periodsTimeCorrected.Insert(i, new ActivityPeriod
                {
                    StartTime = period.StartTime,
                    Stop = period.Stop.Date
                });
                // The pre-increment skips the second piece, which lies within one date. A stop at
                // exactly midnight leaves that piece zero-length, and GetActivePeriodsIfAny later
                // drops it.
                periodsTimeCorrected.Insert(++i, new ActivityPeriod
                {
                    StartTime = period.Stop.Date,
                    Stop = period.Stop
                });
            }

            return periodsTimeCorrected;
        }

        /// <summary>
        /// Writes one row per period starting at rowCounter and advances the counter by the number
        /// of rows written. Each row holds the channel, zone, date, start time, end time and
        /// duration, all in local time.
        /// </summary>
        private static void WriteChannelData(string channelZoneName, string channelName, IEnumerable<ActivityPeriod> periods, ExcelWorksheet excelWorksheet, ref int rowCounter)
        {
            foreach (ActivityPeriod period in periods)
            {
                excelWorksheet.Cells[rowCounter, 1].Value = channelName;
                excelWorksheet.Cells[rowCounter, 2].Value = channelZoneName;

                var localTimeStart = period.StartTime.ToLocalTime();

                excelWorksheet.Cells[rowCounter, 3].Style.Numberformat.Format = "dd.mm.yyyy";
                excelWorksheet.Cells[rowCounter, 3].Value = localTimeStart;
                excelWorksheet.Cells[rowCounter, 4].Style.Numberformat.Format = "hh:mm:ss";
                excelWorksheet.Cells[rowCounter, 4].Value = localTimeStart;

                // An open period has no end or length, so both of those cells get a dash.
                if (period.Stop == DateTime.MaxValue)
                {
                    excelWorksheet.Cells[rowCounter, 5].Value = "-";
                    excelWorksheet.Cells[rowCounter, 6].Value = "-";
                }
                else
                {
                    var localTimeEnd = period.Stop.ToLocalTime();
                    excelWorksheet.Cells[rowCounter, 5].Style.Numberformat.Format = "hh:mm:ss";
                    excelWorksheet.Cells[rowCounter, 5].Value = localTimeEnd;

                    excelWorksheet.Cells[rowCounter, 6].Style.Numberformat.Format = @"HH:mm:ss";
                    excelWorksheet.Cells[rowCounter, 6].Value = localTimeEnd - localTimeStart;
                }

                rowCounter++;
            }
        }

        /// <summary>
        /// Replaces each listed period that overlaps delPeriod, compared on full timestamps, with
        /// its part before delPeriod's start and its part after delPeriod's stop. The parts are
        /// inserted in its place so the list keeps its order, and a period lying inside delPeriod
        /// is simply removed.
        /// </summary>
        private static void RemoveOrIntersect(List<ActivityPeriod> periods, ActivityPeriod delPeriod)
        {
            for (int i = 0; i < periods.Count; i++)
            {
                var period = periods[i];

                if (IsPeriodIntersects(delPeriod, period.StartTime, period.Stop, absolute: false))
                {
                    if (period.StartTime < delPeriod.StartTime)
                    {
                        var intersection = new ActivityPeriod
                        {
                            StartTime = period.StartTime,
                            Stop = delPeriod.StartTime
                        };
                        // The left piece goes in at i, which moves the current period to i + 1.
                        // The pre-increment below then puts the right piece directly after the
                        // left one.
                        periods.Insert(i, intersection);
                    }

                    if (period.Stop > delPeriod.Stop)
                    {
                        var intersection = new ActivityPeriod
                        {
                            StartTime = delPeriod.Stop,
                            Stop = period.Stop
                        };
                        periods.Insert(++i, intersection);

                    }

                    periods.Remove(period);
                }
            }
        }

        /// <summary>
        /// Drops zero-length periods. Each remaining period yields one clipped copy per work
        /// interval it meets by clock time, so a period spanning two intervals gives two rows and
        /// one that meets none gives nothing.
        /// </summary>
        private List<ActivityPeriod> GetActivePeriodsIfAny(IEnumerable<ActivityPeriod> periods)
        {
            var result = new List<ActivityPeriod>();
            using (var enumerator = periods
                .Where(period => period.StartTime != period.Stop)
                .GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var workPeriod = enumerator.Current;

                    result.AddRange(
                        _nonWorkTimeIntervals
                            .Where(timeInterval => IsPeriodIntersects(workPeriod, timeInterval.TimeFrom, timeInterval.TimeTo))
                            .Select(timeInterval => GetIntervalIntersection(workPeriod, timeInterval))
                        );
                }
            }
            return result;
        }

        /// <summary>
        /// Cuts the report range into local days and clips them to the work intervals. From each
        /// resulting piece it subtracts every active period, and what is left is the inactive time.
        /// </summary>
        private IEnumerable<ActivityPeriod> GetInactivePeriodsIfAny(IReadOnlyCollection<ActivityPeriod> periods)
        {
            var modelPeriods = GetModelPeriodsCollection();
            var activePeriodsWithinModelTime = GetActivePeriodsIfAny(modelPeriods);

            var result = new List<ActivityPeriod>();

            foreach (var iter in activePeriodsWithinModelTime)
            {
                var inactivePeriods = new List<ActivityPeriod>
                {
                    iter
                };

                foreach (var activePeriod in periods)
                    RemoveOrIntersect(inactivePeriods, activePeriod);

                result.AddRange(inactivePeriods);
            }

            return result;
        }

        /// <summary>
        /// Produces one period per local calendar day, from the report start's date to the end's
        /// date. The first period is trimmed to the exact start and the last to the exact end, so
        /// 22:00 to 03:00 the next day gives 22:00–00:00 and 00:00–03:00, and a range within one
        /// day gives a single period.
        /// </summary>
        private IEnumerable<ActivityPeriod> GetModelPeriodsCollection()
        {
            var result = new List<ActivityPeriod>();
            for (var day = _data.ReportStart.ToLocalTime().Date; day <= _data.ReportEnd.ToLocalTime().Date; day = day.AddDays(1))
            {
                result.Add(
                    new ActivityPeriod
                    {
                        StartTime = day,
                        Stop = day.AddDays(1)
                    }
                );
            }

            var firstModelPeriod = result.FirstOrDefault();
            if (firstModelPeriod != null)
                firstModelPeriod.StartTime = _data.ReportStart.ToLocalTime();

            var lastModelPeriod = result.LastOrDefault();
            if (lastModelPeriod != null)
                lastModelPeriod.Stop = _data.ReportEnd.ToLocalTime();
            return result;
        }

        /// <summary>
        /// Adds the two sheets and writes their headers, then fills both from row 3 with each
        /// channel's zones in dictionary order. The row counters run across all channels, so rows
        /// never overwrite each other.
        /// </summary>
        public void FillWorkbook(ExcelPackage excelPackage)
        {
            var excelWorkbook = excelPackage.Workbook;
            var startTime = _data.ReportStart;
            var endTime = _data.ReportEnd;

            var activeSheet = excelWorkbook.Worksheets.Add(PluginTexts.ActiveActivityLocalized());
            var inactiveSheet = excelWorkbook.Worksheets.Add(PluginTexts.InactiveActivityLocalized());

            FormatSheet(activeSheet, startTime, endTime);
            FormatSheet(inactiveSheet, startTime, endTime, false);

            int activeRowCounter = 3;
            int inactiveRowCounter = 3;

            foreach (var channelId in _data.periodsByChannel.Keys)
            {
                // Every channel id in the data set needs an entry in the channel names; otherwise
                // Find returns null and reading Name throws.
                var channelName = _channelNames.Find(ch => ch.Id == channelId).Name;
                foreach (var zoneGuid in _data.periodsByChannel[channelId].Keys)
                {
                    var channelZoneName = _data.periodsByChannel[channelId][zoneGuid].Label;
                    var periods = HandlePeriodsMidnightIntersections(_data.periodsByChannel[channelId][zoneGuid].Segments);

                    var activePeriods = GetActivePeriodsIfAny(periods);
                    // Inactivity is the work time in the report range that the clipped active
                    // periods do not cover.
                    var inactivePeriods = GetInactivePeriodsIfAny(activePeriods);

                    WriteChannelData(channelZoneName, channelName, activePeriods, activeSheet, ref activeRowCounter);
                    WriteChannelData(channelZoneName, channelName, inactivePeriods, inactiveSheet, ref inactiveRowCounter);
                }
            }

            foreach (var excelWorksheet in excelWorkbook.Worksheets)
            {
                // &A is Excel's header code for the sheet name, so each page header shows its
                // sheet's name. AutoFitColumns(0) sizes the columns to their content with no
                // minimum width.
                excelWorksheet.HeaderFooter.FirstHeader.CenteredText = @"&A";
                excelWorksheet.Cells.AutoFitColumns(0);
            }
        }

        /// <summary>
        /// Deletes any existing file first and takes a new FileInfo, so the package starts from an
        /// empty workbook instead of opening the old file.
        /// </summary>
        public void SaveReport(string fileName)
        {
            var fileInfo = new FileInfo(fileName);

            if (fileInfo.Exists)
            {
                fileInfo.Delete();
                fileInfo = new FileInfo(fileName);
            }

            using (var excelPackage = new ExcelPackage(fileInfo))
            {
                FillWorkbook(excelPackage);

                excelPackage.Workbook.Properties.Title = @"Activity monitor report";
                excelPackage.Workbook.Properties.Author = @"Macroscop";
                excelPackage.Workbook.Properties.Company = @"Example Vendor, Ltd";

                excelPackage.Save();
            }
        }

        /// <summary>
        /// Row 1 is a bold blue title merged over the six data columns, showing the report range in
        /// local time. Row 2 holds the column captions, which name activity or inactivity according
        /// to isActiveSheet.
        /// </summary>
        private void FormatSheet(
            ExcelWorksheet excelWorksheet,
            DateTime startTime,
            DateTime endTime,
            bool isActiveSheet = true)
        {
            excelWorksheet.Cells[1, 1, 1, 6].Merge = true;

            excelWorksheet.Cells[2, 1].Value = PluginTexts.ChannelNameLocalized();
            excelWorksheet.Cells[2, 2].Value = PluginTexts.ChannelZoneNameLocalized();
            excelWorksheet.Cells[2, 3].Value = ReportFormatter.DateLocalized();
            excelWorksheet.Cells[2, 4].Value = isActiveSheet ? PluginTexts.ActivityBeginLocalized() : PluginTexts.InactivityBeginLocalized();
            excelWorksheet.Cells[2, 5].Value = isActiveSheet ? PluginTexts.ActivityEndLocalized() : PluginTexts.InactivityEndLocalized();
            excelWorksheet.Cells[2, 6].Value = isActiveSheet ? PluginTexts.ActivityIntervalLocalized() : PluginTexts.InactivityIntervalLocalized();

            var localTimeStart = startTime.ToLocalTime();
            var localTimeEnd = endTime.ToLocalTime();

            var sheetLabel = $"{PluginTexts.ReportIntervalLocalized()} {localTimeStart} - {localTimeEnd}";

            // Any non-null interval list, even an empty one, adds a second title line listing the
            // work intervals and doubles the height of the title row.
            if (_timeIntervals != null)
            {
                var worker = new IntervalMerger(_timeIntervals);
                var workTimeIntervals = worker.ToDisplayString();
                sheetLabel += Environment.NewLine + PluginTexts.WorkIntervalsLocalized() + @" " + workTimeIntervals;
                excelWorksheet.Row(1).Height *= 2;
            }

            excelWorksheet.Cells[1, 1].Value = sheetLabel;

            using (var range = excelWorksheet.Cells[1, 1, 1, 6])
            {
                range.Style.Font.Bold = true;
                range.Style.Font.Color.SetColor(System.Drawing.Color.Blue);
            }

        }
    }
}
