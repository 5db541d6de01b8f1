/*
 * Builds scheduled people-counting reports for each location as an HTML table, CSV text or chart
 * images. RunReportAsync lets one run proceed at a time. It fetches per-location data through
 * PeopleCountingReportGenerator only when the settings differ from the previous run's. It then
 * passes the cached LocationReportData list to the builder that matches the requested report type.
 * The chart builder renders one 600x400 image per location with an HTML caption of totals. The CSV
 * builder writes one semicolon-separated text per location.
 */
using System;
using ReportTimeZone = Gardalor.Common.IArchiveService;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.ScheduledReports;
using Gardalor.ScheduledReports.ReportResults;
using PeopleCounting.Common;

namespace PeopleCountingPlugin
{
    /// <summary>
    /// Process-wide single instance via GetInstance; it holds the last settings and reports between
    /// runs, so RunReportAsync calls run one at a time and do not overwrite that state mid-run.
    /// </summary>
    public sealed class ScheduledReportService
    {
        /// <summary>
        /// Lazy uses its default thread-safe mode, so concurrent first calls to GetInstance still
        /// construct only one instance. The constructor is public, though, and any instance created
        /// directly keeps its own cache and lock.
        /// </summary>
        private static readonly Lazy<ScheduledReportService> Lazy = new Lazy<ScheduledReportService>(() => new ScheduledReportService());

        public static ScheduledReportService GetInstance()
        {
            return Lazy.Value;
        }

        private readonly ScheduledReportBuilder peopleCountingReportTableProvider;

        private readonly ChartReportBuilder peopleCountingReportChartProvider;

        private readonly CsvReportBuilder peopleCountingReportCsvProvider;

        /// <summary>
        /// Holds the settings of the last run that got past the fetch step. The next run compares
        /// its settings with this value to decide whether the cached reports can be reused.
        /// </summary>
        private IScheduledReportSettings lastSettings;

        /// <summary>
        /// Per-location data from the most recent fetch. A later run with equal settings reuses it
        /// as is.
        /// </summary>
        private List<LocationReportData> reports;

        /// <summary>
        /// A single permit, so only one run at a time can read or replace lastSettings and reports.
        /// </summary>
        private readonly SemaphoreSlim runLock = new SemaphoreSlim(1, 1);

		public ScheduledReportService()
		{
            this.peopleCountingReportTableProvider = new ScheduledReportBuilder();
            this.peopleCountingReportChartProvider = new ChartReportBuilder();
            this.peopleCountingReportCsvProvider = new CsvReportBuilder();
		}

        public async Task<IScheduledReportResult> RunReportAsync(IScheduledReportSettings settings, ReportTimeZone timeZone, Guid reportId, CancellationToken cancellationToken)
        {
            // If the token is cancelled while waiting, WaitAsync throws before the try block is
            // entered, so no Release is attempted for a permit that was never taken.
            await this.runLock.WaitAsync(cancellationToken);
            try
            {
            var requestProvider = new PeopleCountingReportGenerator(timeZone, reportId);

		    // Equality with the previous settings is the only test for reuse. When it holds, no
		    // generator call is made and the previous run's reports are used.
		    if (!settings.Equals(this.lastSettings))
            {
                var rawReports = await requestProvider.GenerateScheduledReportAsync(settings, cancellationToken);
                this.reports = rawReports;
            }

            // When cancellation is seen here, reports has already been replaced but lastSettings
            // has not. The next call with the same settings therefore fetches again.
            cancellationToken.ThrowIfCancellationRequested();

		    // The cast throws InvalidCastException for any other IScheduledReportSettings
		    // implementation. That happens after reports may already have been replaced.
		    this.lastSettings = new PeopleCountingScheduledReportSettings((PeopleCountingScheduledReportSettings)settings);

		    var subtitle = ReportFormatting.ReportTextHelper.GetTitle(settings, ScheduleOptions.PeopleCounting);
            var reportType = settings.ScheduledReportType;
            switch (reportType)
            {
                // Table produces the HTML table report.
                case ScheduledReportType.Table:
                    // All three builders receive the same cached list, so each output has one
                    // entry per location, in the list's order.
                    return new HtmlTableReportResult(this.peopleCountingReportTableProvider.BuildReportBodies(settings, this.reports, timeZone), subtitle);

                case ScheduledReportType.Csv:
                    return new CsvReportResult(this.peopleCountingReportCsvProvider.BuildCsvReports(settings, this.reports, timeZone), subtitle);

                case ScheduledReportType.Chart:
                    return new ChartReportResult(this.peopleCountingReportChartProvider.BuildChartReports(settings, this.reports, timeZone), subtitle);

                default:
                    // Reached for any report type other than the three handled cases, which are
                    // also the three that ScheduledReportCapability advertises.
                    throw new ArgumentOutOfRangeException(nameof(ScheduledReportType), reportType, "Not supported report form");
            }
            }
            finally
            {
                // Runs on return, on exception and on cancellation inside the try block, so the
                // next waiting run can proceed.
                this.runLock.Release();
            }
		}
    }

    public class ScheduledReportCapability : IScheduledReportCapability
    {
        /// <summary>
        /// Must stay in step with the switch in RunReportAsync. A type listed here but not handled
        /// there would end in ArgumentOutOfRangeException. A new array is created on each read.
        /// </summary>
        public IEnumerable<ScheduledReportType> AvailableReportTypes => new[]
        {
            ScheduledReportType.Table,
            ScheduledReportType.Csv,
            ScheduledReportType.Chart
        };
    }

    internal class ChartReportBuilder
    {
        // ReSharper disable once UnusedMember.Local
        public ScheduledReportType GetReportType() => ScheduledReportType.Chart;

        /// <summary>
        /// Produces one image per location in input order. An empty list yields an empty result.
        /// </summary>
        public List<ColorTools.ImageData> BuildChartReports(IScheduledReportSettings settings, List<LocationReportData> reports, ReportTimeZone timeZone)
        {
            var result = new List<ColorTools.ImageData>();
            foreach (var report in reports)
            {
                var chartProvider = new ChartImageBuilder();
                var imageSize = new Size(600, 400);
                var image = ReportFormatting.ChartPlotter.CreateBitmapImage(chartProvider.Render(settings, report, imageSize), DateTime.MinValue);
                var name = MakeDetailedInfo(settings, report, timeZone);
                // The image bytes are stored together with the pixel size reported by the bitmap
                // and the HTML caption built by MakeDetailedInfo.
                var imageInfo = new ColorTools.ImageData(image.GetDataAsBytes(), new Size(image.GetWidth(), image.GetHeight()), name);
                result.Add(imageInfo);
            }
            return result;
        }

        public string DescribeSettings(IScheduledReportSettings settings)
        {
            return ReportFormatting.ReportTextHelper.GetTitle(settings, ScheduleOptions.PeopleCounting);
        }

        /// <summary>
        /// The totals come from the location's records, not its intervals. The result is a small
        /// HTML fragment: channel name, then the in total, then the out total.
        /// </summary>
        private string MakeDetailedInfo(IScheduledReportSettings settings, LocationReportData report, ReportTimeZone timeZone)
        {
            var sb = new StringBuilder(1000);
            var videoChannel = ReportFormatting.ReportTextHelper.GetChannelName(report.GetLocationId(), timeZone);

            var totalIn = report.TotalIn();
            var totalOut = report.TotalOut();

		    sb.Append("<font face=\"Open Sans\">\n");

            sb.Append($"{SourceNameStr}: <b>{videoChannel}</b><br>\n");
            sb.Append($"{InStr} {TotalLoadStr}: <b>{totalIn}</b><br>\n");
            sb.Append($"{OutStr} {TotalLoadStr}: <b>{totalOut}</b><p>\n");

            sb.Append("</font>");
            return sb.ToString();
        }

        private static readonly string SourceNameStr = ReportResources.tColumnHeaderObject;

        private static readonly string OutStr = HtmlLabels.mDirOut;

        private static readonly string InStr = HtmlLabels.mDirIn;

        private static readonly string TotalLoadStr = ReportLabels.tRspTimesByHourSummary3;
    }

    internal class CsvReportBuilder
    {
        // ReSharper disable once UnusedMember.Local
        public ScheduledReportType GetReportType() => ScheduledReportType.Csv;

        /// <summary>
        /// Produces one CsvReport per location, named with that location's channel name.
        /// </summary>
        public List<CsvReport> BuildCsvReports(IScheduledReportSettings settings, List<LocationReportData> reports, ReportTimeZone timeZone)
		{
			var result = new List<CsvReport>();
            foreach (var report in reports)
            {
                var file = CreateCsvFile(settings, report, timeZone, report.GetLocationId());
                var csvReport = new CsvReport(ReportFormatting.ReportTextHelper.GetChannelName(report.GetLocationId(), timeZone), file);
                result.Add(csvReport);
            }

    		return result;
		}

        public string DescribeSettings(IScheduledReportSettings settings)
        {
            return ReportFormatting.ReportTextHelper.GetTitle(settings, ScheduleOptions.PeopleCounting);
        }

        private static string CreateCsvFile(IScheduledReportSettings settings, LocationReportData report, ReportTimeZone timeZone, Guid videoChannelId)
        {
            var reportFact = new PeopleCountRecord();

            if (report.GetRecords().Count > 0)
            {
                reportFact.SetStartTime(report.GetRecords()[0].GetStartTime());
                reportFact.SetEndTime(report.GetRecords()[0].GetEndTime());
            }

            reportFact.SetEnteredCount(0);
            reportFact.SetExitedCount(0);

            // The capacity is only a starting estimate of about 30 bytes per row; the stream grows
            // as more is written.
            using (var stream = new MemoryStream(30 * report.GetRecords().Count))
            {
                using (var str = new StreamWriter(stream, Encoding.UTF8))
                {
                    // The file starts with the subtitle line and then the From;To;In;Out header,
                    // followed by one row per record.
                    var subtitle = ReportFormatting.ReportTextHelper.GetSubtitle(settings, ScheduleOptions.PeopleCounting, timeZone, videoChannelId);

                    str.WriteLine(subtitle);

                    str.WriteLine("From;To;In;Out");

                    foreach (var reportUnits in report.GetRecords())
                    {
                        reportFact.SetEnteredCount(reportFact.GetEnteredCount() + reportUnits.GetEnteredCount());
                        reportFact.SetExitedCount(reportFact.GetExitedCount() + reportUnits.GetExitedCount());

                        var txtFrom = reportUnits.GetStartTime().ToLocalTime();
                        // One second is taken off the end so the printed range reads as inclusive.
                        // For example, a record from 10:00 to 11:00 prints as 10:00:00 and
                        // 10:59:59. Both times use the current culture's G format after
                        // ToLocalTime.
                        var txtTo = reportUnits.GetEndTime() - TimeSpan.FromSeconds(1);

                        str.WriteLine($"{txtFrom:G};{txtTo.ToLocalTime():G};{reportUnits.GetEnteredCount()};{reportUnits.GetExitedCount()}");
                    }

                    // StreamWriter buffers its output. Without this flush the last rows might not
                    // be in the MemoryStream when it is read below.
                    str.Flush();
                    // The written bytes are decoded back into a string, which becomes the CSV
                    // body.
                    return Encoding.UTF8.GetString(stream.ToArray(), 0, (int) stream.Length);
                }
            }
        }
    }

    /// <summary>
    /// Immutable start, end, in-count and out-count tuple. The values are fixed at construction and
    /// exposed only through getters.
    /// </summary>
    internal sealed class PeopleCountInterval
    {
        private readonly DateTime from;

        private readonly DateTime to;

        private readonly long countIn;

        private readonly long countOut;

        public DateTime GetStart() => this.from;

        public DateTime GetEnd() => this.to;

        public long GetInCount() => this.countIn;

        public long GetOutCount() => this.countOut;

        /// <summary>
        /// Creates a zero-count interval whose start is DateTime.MinValue and whose end is the
        /// given argument.
        /// </summary>
        public PeopleCountInterval(DateTime fromTime)
        {
            this.from = DateTime.MinValue;
            this.to = fromTime;
            this.countIn = 0;
            this.countOut = 0;
        }

        public PeopleCountInterval(DateTime fromTime, DateTime toTime, long count, long countOut)
        {
            this.from = fromTime;
            this.to = toTime;
            this.countIn = count;
            this.countOut = countOut;
        }
    }

    internal sealed class LocationReportData
    {
        /// <summary>
        /// Intervals feed IntervalInTotal and IntervalOutTotal. The separate records list feeds
        /// TotalIn, TotalOut and the CSV rows.
        /// </summary>
        private readonly List<PeopleCountInterval> reportUnitsCollection;

        private readonly List<PeopleCountRecord> reportHistory;

		private Guid videoChannelId;

        public LocationReportData()
        {
            this.reportUnitsCollection = new List<PeopleCountInterval>();
            this.reportHistory = new List<PeopleCountRecord>();
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers fill and change this object's data
        /// through it.
        /// </summary>
        public List<PeopleCountInterval> GetIntervals() => this.reportUnitsCollection;

        public List<PeopleCountRecord> GetRecords() => this.reportHistory;

        public Guid GetLocationId() => this.videoChannelId;

        public void SetLocationId(Guid value) => this.videoChannelId = value;

        /// <summary>
        /// Adds up the entered counts of every record into a long. With no records the result is 0.
        /// </summary>
        public long TotalIn()
        {
            long result = 0;

            if (GetRecords() != null)
            {
                for (var i = 0; i < GetRecords().Count; i++)
                {
                    result += GetRecords()[i].GetEnteredCount();
                }
            }

            return result;
        }

        /// <summary>
        /// Same as TotalIn, but over the exited counts.
        /// </summary>
        public long TotalOut()
        {
            long result = 0;

            if (GetRecords() != null)
            {
                for (var i = 0; i < GetRecords().Count; i++)
                {
                    result += GetRecords()[i].GetExitedCount();
                }
            }

            return result;
        }

        /// <summary>
        /// Сумма значений счетчика "Пересек линию вошел"
        /// </summary>    
        public long IntervalInTotal()
        {
            long result = 0;

            var countersCollection = this.GetIntervals();

            if (countersCollection == null)
            {
                return result;
            }

            // Enumerable.Sum over long values is checked arithmetic, so an overflowing total
            // throws OverflowException. An empty list gives 0.
            return countersCollection.Sum(c => c.GetInCount());
        }

        /// <summary>
        /// Сумма значений счетчика "Пересек линию вышел"
        /// </summary>    
        public long IntervalOutTotal()
        {
            long result = 0;

            var countersCollection = this.GetIntervals();

            if (countersCollection == null)
            {
                return result;
            }

            // Same as IntervalInTotal, but over the out counts. It also returns 0 for an empty
            // list.
            return countersCollection.Sum(c => c.GetOutCount());
        }
    }
}
