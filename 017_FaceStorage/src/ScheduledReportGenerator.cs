/*
 * Produces the face report for a scheduled run, as an HTML table or CSV, from event batches loaded
 * by FaceReportWorker. GenerateAsync reloads events only when the incoming settings differ from
 * those of the previous call; otherwise it reuses the cached batches. It then stores the settings
 * and trims each channel's events to the configured times of day. The filtered batches, archive
 * service and context id go to the builder chosen by the report type. The cached settings and
 * batches persist across calls on one instance.
 */
using Gardalor.Action_;
using Gardalor.ScheduledReports;
using Gardalor.ScheduledReports.ReportResults;
using FaceRecognition.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FaceStorage
{
  internal sealed class ScheduledReportGenerator
  {
    /// <summary>
    /// Settings of the previous call, used to decide whether the archive must be queried again;
    /// null before the first call.
    /// </summary>
    private IScheduledReportSettings lastSettings;
    /// <summary>
    /// Batches from the last load, replaced in place by FilterByTimeIntervals on every call.
    /// </summary>
    private List<FaceEventBatch> eventBatches;
    private readonly CsvReportBuilder csvReportBuilder;
    private readonly HtmlReportBuilder htmlReportBuilder;
    private readonly FaceReportWorker reportWorker;
    private Gardalor.Common.IArchiveService archiveReader;
    private readonly Guid contextId;

    public ScheduledReportGenerator(
      Gardalor.Common.IArchiveService archiveReader,
      IFaceDataStore faceDataStore,
      Guid reportId,
      Guid contextId)
    {
      this.reportWorker = new FaceReportWorker(archiveReader, faceDataStore, reportId);
      this.archiveReader = archiveReader;
      this.htmlReportBuilder = new HtmlReportBuilder();
      this.csvReportBuilder = new CsvReportBuilder();
      this.contextId = contextId;
    }

    public async Task<IScheduledReportResult> GenerateAsync(
      IScheduledReportSettings settings,
      CancellationToken cancellationToken)
    {
      // When the settings equal the previous ones, the archive search is skipped and eventBatches
      // is reused. The settings must implement IEquatable<IScheduledReportSettings>, or this cast
      // throws.
      if (!((IEquatable<IScheduledReportSettings>) settings).Equals(this.lastSettings))
      {
        List<FaceEventBatch> loadedBatches = await this.reportWorker.GenerateAsync(settings, cancellationToken);
        this.eventBatches = loadedBatches;
      }
      // Stored after loading through the settings' copy constructor, so the next call compares
      // against these settings.
      this.lastSettings = (IScheduledReportSettings) new FaceRecognition.Settings.FaceRecognitionScheduledReportSettings((FaceRecognition.Settings.FaceRecognitionScheduledReportSettings) settings);
      // Filtering runs on every call, cached batches included, using the intervals of the settings
      // just stored.
      this.FilterByTimeIntervals();
      string reportHtmlCaption = ArchiveSearch.CsvFormatting.GetReportCaption(settings, Localization.Resources.GetReportTitle());
      ScheduledReportType scheduledReportType = settings.ScheduledReportType;
      cancellationToken.ThrowIfCancellationRequested();
      // Only Table and Csv are handled; any other type throws ArgumentOutOfRangeException.
      switch (scheduledReportType)
      {
        case ScheduledReportType.Table:
          return (IScheduledReportResult) new HtmlTableReportResult(this.htmlReportBuilder.BuildHtmlReports(settings, this.eventBatches, this.archiveReader, this.contextId), reportHtmlCaption);
        case ScheduledReportType.Csv:
          return (IScheduledReportResult) new CsvReportResult(this.csvReportBuilder.BuildCsvReports(settings, this.eventBatches, this.archiveReader, this.contextId), reportHtmlCaption);
        default:
          throw new ArgumentOutOfRangeException("ScheduledReportType", (object) scheduledReportType, "Not supported report form");
      }
    }

    private void FilterByTimeIntervals()
    {
      if (this.lastSettings == null)
        return;
      ArchiveSearch.TimeIntervalParser intervalParser = new ArchiveSearch.TimeIntervalParser(this.lastSettings.Intervals);
      List<TimeInterval> intervals = intervalParser.Parse();
      for (int index = 0; index < this.eventBatches.Count; ++index)
      {
        FaceEventBatch batch = this.eventBatches[index];
        // Empty batches are skipped and stay in the list unchanged.
        if (batch.Events.Any<FaceRecognition.Events.FaceDetectedNotifyEvent>())
        {
          Guid guid = batch.ChannelId;
          List<FaceRecognition.Events.FaceDetectedNotifyEvent> list = batch.Events.ToList<FaceRecognition.Events.FaceDetectedNotifyEvent>();
          List<FaceRecognition.Events.FaceDetectedNotifyEvent> filteredEvents = this.FilterEvents(list, intervals);
          // Removing and then inserting at the same index swaps in a new batch with only matching
          // events, keeping the channels in their original order.
          this.eventBatches.Remove(batch);
          this.eventBatches.Insert(index, new FaceEventBatch(guid, filteredEvents));
        }
      }
    }

    private List<FaceRecognition.Events.FaceDetectedNotifyEvent> FilterEvents(
      List<FaceRecognition.Events.FaceDetectedNotifyEvent> events,
      List<TimeInterval> intervals)
    {
      List<FaceRecognition.Events.FaceDetectedNotifyEvent> detectedNotifyEventList = new List<FaceRecognition.Events.FaceDetectedNotifyEvent>();
      foreach (FaceRecognition.Events.FaceDetectedNotifyEvent detectedNotifyEvent in events)
      {
        ScheduledReportGenerator.TimeIntervalFilter timeOfDayInLocalTime = new ScheduledReportGenerator.TimeIntervalFilter();
        // Event time is converted to local time, so intervals are read as local times of day. For
        // example, an event at 22:00 UTC on a UTC+3 machine is checked as 01:00.
        timeOfDayInLocalTime.LocalEventTime = ((Gardalor.RealTimeFrameProviding.RawEvent) detectedNotifyEvent).EventTime.ToLocalTime();
        // An event is kept if any interval includes its time of day; with no intervals, nothing is
        // kept.
        if (intervals.Any<TimeInterval>(new Func<TimeInterval, bool>(timeOfDayInLocalTime.MatchesInterval)))
          detectedNotifyEventList.Add(detectedNotifyEvent);
      }
      return detectedNotifyEventList;
    }

    /// <summary>
    /// Carries one event's local time into the predicate passed to Any.
    /// </summary>
    private sealed class TimeIntervalFilter
    {
      public DateTime LocalEventTime;

      internal bool MatchesInterval(TimeInterval interval) => interval.IsIncludeTimeOfDay(this.LocalEventTime);
    }
  }
}
