/*
 * Produces scheduled parking reports from recognized plate events. GenerateReportAsync fetches
 * event batches through the exporter only when the settings differ from the stored copy, caches
 * them, and keeps only events whose time of day falls in the configured intervals. It then picks a
 * builder by content type (standard, traffic or counting) and by form (table, CSV or XLSX), and
 * wraps the output in a result named from the settings. Zone settings are read once in the
 * constructor and passed to the traffic and counting builders. The cached events and stored
 * settings carry over between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.ScheduledReports;
using Gardalor.ScheduledReports.ReportResults;
using AppEnvironment;
using AutoVPRSPlugin;
using Framework;
using PlateRecognition.Settings;
using ReportLocalization;
using Replication;
using TimeInterval1 = Gardalor.Action_.TimeInterval;

namespace PlateDatabase
{
    internal sealed class ParkingReportGenerator
    {
        /// <summary>
        /// Copy of the settings from the previous call. The next call compares its settings against
        /// this copy to decide whether to refetch, and FilterByTimeIntervals reads its intervals
        /// from here.
        /// </summary>
        private IScheduledReportSettings lastReportSettings;
        /// <summary>
        /// Event batches from the last fetch, reused while the settings compare equal and rewritten
        /// in place by FilterByTimeIntervals.
        /// </summary>
        private List<PlateExport.PlateEventBatch> recognizedEvents;
        private readonly ScheduledPlateReportExporter journalReportService;
        private readonly ScheduledPlateReportBuilder historyResultService;
        private readonly PlateScheduledReportProvider csvResultService;
        private readonly ParkingOccupancyReportBuilder trafficReportService;
        private readonly ParkingZoneReportBuilder countingReportService;
        private readonly ChannelInfoSource notifier;
        private readonly Dictionary<Guid, ParkingZoneSettings> zonesRuntimeParameters;

        public ParkingReportGenerator(Guid id, PluginHost host, ICarStore carStore)
        {
            journalReportService = new ScheduledPlateReportExporter(host, carStore);
            notifier = host.GetChannelInfoSource();
            historyResultService = new ScheduledPlateReportBuilder();
            csvResultService = new PlateScheduledReportProvider();
            trafficReportService = new ParkingOccupancyReportBuilder(carStore, notifier);
            countingReportService = new ParkingZoneReportBuilder(carStore, notifier);
            // If general settings for this id are missing, are not GeneralSettings, or have no
            // zone list, an empty list is used and no zones reach the traffic or counting
            // builders.
            var zones = (host.GetPluginSettings().FindGeneralPluginSettings(id) as GeneralSettings)?.ParkingZones ??
                        new List<ParkingZoneSettings>();
            zonesRuntimeParameters = new Dictionary<Guid, ParkingZoneSettings>();
            foreach (var zone in zones)
            {
                // Add throws if two zones share a ZoneId.
                zonesRuntimeParameters.Add(zone.ZoneId, zone);
            }
        }

        public async Task<IScheduledReportResult> GenerateReportAsync(IScheduledReportSettings reportSettings,
            CancellationToken cancellationToken)
        {
            // The cast throws InvalidCastException unless the incoming settings are
            // PlateScheduledReportSettings.
            var settings = new PlateScheduledReportSettings((PlateScheduledReportSettings) reportSettings);

            // When the new settings equal the stored copy, no fetch happens and the cached batches
            // from the earlier call are used.
            if (!reportSettings.Equals(lastReportSettings))
            {
                recognizedEvents = await journalReportService.GenerateReportsAsync(reportSettings, cancellationToken);
            }

            // The copy is stored before filtering, so the filter uses this call's intervals.
            lastReportSettings = settings;

            FilterByTimeIntervals();

            var reportFormType = reportSettings.ScheduledReportType;
            var reportContentType = settings.ScheduledReportContentType;
            var reportContentTypeString = reportContentType.EnumToString();
            var reportFileNameFromSettings =
                reportSettings.ConstructReportName(reportContentTypeString);

            // Cancellation is checked only here, after fetching and filtering; building the chosen
            // report cannot be cancelled.
            cancellationToken.ThrowIfCancellationRequested();

            // The content type is read from the copied settings, while the form type comes from
            // the incoming settings.
            switch (reportContentType)
            {
                case ScheduledReportContentType.Standard:
                    return GetResultByFormForStandardContentType(reportSettings, reportFormType,
                        reportFileNameFromSettings);
                case ScheduledReportContentType.ParkingTraffic:
                    return GetResultByFormForTrafficContentType(settings, reportFormType,
                        reportFileNameFromSettings);
                case ScheduledReportContentType.ParkingCountingCars:
                    return GetResultByFormForCountingContentType(settings, reportFormType,
                        reportFileNameFromSettings);
                default:
                    throw new ArgumentOutOfRangeException(nameof(reportContentType),
                        reportContentType, @"Not supported report content type");
            }
        }

        /// <summary>
        /// Only the standard content type uses the cached event batches. A table form yields HTML,
        /// a CSV form yields CSV, and any other form throws.
        /// </summary>
        private IScheduledReportResult GetResultByFormForStandardContentType(
            IScheduledReportSettings reportSettings,
            ScheduledReportType reportFormType, string reportFileNameFromSettings)
        {
            switch (reportFormType)
            {
                case ScheduledReportType.Table:
                    return new HtmlTableReportResult(historyResultService.BuildReportBodies(reportSettings,
                            recognizedEvents, notifier),
                        reportFileNameFromSettings);
                case ScheduledReportType.Csv:
                    return new CsvReportResult(csvResultService.BuildReports(reportSettings,
                        recognizedEvents, notifier), reportFileNameFromSettings);
                default:
                    throw new ArgumentOutOfRangeException(nameof(ScheduledReportType), reportFormType,
                        @"Not supported standard report form");
            }
        }

        /// <summary>
        /// Traffic reports are built from the zone settings and the report settings, not from the
        /// cached batches. Only CSV and XLSX forms are accepted.
        /// </summary>
        private IScheduledReportResult GetResultByFormForTrafficContentType(PlateScheduledReportSettings settings,
            ScheduledReportType reportFormType, string reportFileNameFromSettings)
        {
            switch (reportFormType)
            {
                case ScheduledReportType.Csv:
                    return new CsvReportResult(trafficReportService.CreateSummaryCsv(zonesRuntimeParameters, settings),
                        reportFileNameFromSettings);
                case ScheduledReportType.Xlsx:
                    return new XlsxReportResult(trafficReportService.CreateSummaryFiles(zonesRuntimeParameters, settings),
                        reportFileNameFromSettings);
                default:
                    throw new ArgumentOutOfRangeException(nameof(ScheduledReportType), reportFormType,
                        @"Not supported Parking Traffic report form");
            }
        }

        private IScheduledReportResult GetResultByFormForCountingContentType(PlateScheduledReportSettings settings,
            ScheduledReportType reportFormType, string reportFileNameFromSettings)
        {
            switch (reportFormType)
            {
                case ScheduledReportType.Csv:
                    return new CsvReportResult(countingReportService.CreateCsvReports(zonesRuntimeParameters, settings),
                        reportFileNameFromSettings);
                case ScheduledReportType.Xlsx:
                    return new XlsxReportResult(countingReportService.CreateReportFiles(zonesRuntimeParameters, settings),
                        reportFileNameFromSettings);
                default:
                    throw new ArgumentOutOfRangeException(nameof(ScheduledReportType), reportFormType,
                        @"Not supported Parking Counting report form");
            }
        }

        /// <summary>
        /// Swaps each non-empty batch for a new batch with the same id that holds only the events
        /// falling inside the merged intervals. Empty batches are left unchanged.
        /// </summary>
        private void FilterByTimeIntervals()
        {
            if (lastReportSettings == null)
            {
                return;
            }

            for (var i = 0; i < recognizedEvents.Count; i++)
            {
                var currentTuple = recognizedEvents[i];

                if (!currentTuple.GetPlateEvents().Any()) continue;

                var zoneId = currentTuple.GetBatchId();
                var eventsByChannel = currentTuple.GetPlateEvents().ToList();
                var timeIntervals = new TimeIntervalsMerger(lastReportSettings.Intervals).Merge();
                var filtered = FilterByInterval(eventsByChannel, timeIntervals);

                // Removing and then inserting at i keeps the batch in the same position, so the
                // index-based loop continues with the next batch.
                recognizedEvents.Remove(currentTuple);
                recognizedEvents.Insert(i, new PlateExport.PlateEventBatch(zoneId, filtered));
            }
        }

        private List<PlateRecognizedEvent> FilterByInterval(List<PlateRecognizedEvent> events,
            List<TimeInterval1> intervals)
        {
            var filteredEvents = new List<PlateRecognizedEvent>();

            foreach (var plateRecognizedEvent in events)
            {
                // Event times are converted to local time before the check, so the intervals are
                // read as local clock times. For example, an event at 08:30 UTC on a machine at
                // UTC+2 is tested as 10:30.
                var recognizedEventTime = plateRecognizedEvent.EventTime.ToLocalTime();

                // An event is kept if any interval contains its time of day. An empty interval
                // list drops every event.
                if (intervals.Any(interval => interval.IsIncludeTimeOfDay(recognizedEventTime)))
                {
                    filteredEvents.Add(plateRecognizedEvent);
                }
            }

            return filteredEvents;
        }
    }
}
