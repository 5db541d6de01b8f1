/*
 * Loads face-detection events from the archive for a scheduled report, groups them by channel,
 * then fills each event with identity details from the face record store. GenerateAsync casts the
 * settings and hands off to LoadEventsAsync. LoadEventsAsync first reads all face records on a
 * separate long-running task, then builds query options and runs one archive event search over the
 * configured channels and period. It places each returned event into the batch for its channel.
 * ApplyFaceRecords then copies name fields, additional info and joined group names from the
 * matching record onto each event, or marks the event unidentified when no record matches.
 */
using Gardalor.ScheduledReports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FaceStorage
{
  internal class FaceReportWorker
  {
    private readonly IFaceDataStore faceDataStore;
    private readonly Gardalor.Common.IArchiveService archiveReader;
    private readonly Guid reportId;

    /// <summary>
    /// Supplies the archive service that LoadEventsAsync passes to the event search.
    /// </summary>
    public Gardalor.Common.IArchiveService GetContext() => this.archiveReader;

    public Guid GetReportId() => this.reportId;

    public FaceReportWorker(
      Gardalor.Common.IArchiveService archiveReader,
      IFaceDataStore faceDataStore,
      Guid reportId)
    {
      this.faceDataStore = faceDataStore;
      this.archiveReader = archiveReader;
      this.reportId = reportId;
    }

    /// <summary>
    /// The settings must be a FaceRecognitionScheduledReportSettings; any other implementation
    /// makes the cast throw InvalidCastException.
    /// </summary>
    public async Task<List<FaceEventBatch>> GenerateAsync(
      IScheduledReportSettings settings,
      CancellationToken cancellationToken)
    {
      return await this.LoadEventsAsync((FaceRecognition.Settings.FaceRecognitionScheduledReportSettings) settings, cancellationToken);
    }

    private async Task<List<FaceEventBatch>> LoadEventsAsync(
      FaceRecognition.Settings.FaceRecognitionScheduledReportSettings settings,
      CancellationToken cancellationToken)
    {
      FaceReportWorker worker = this;
      DateTime startTimeUtc = settings.Period.StartTimeUtc;
      DateTime endTimeUtc = settings.Period.EndTimeUtc;
      List<Guid> channelIds = settings.ChannelIds;
      // One empty batch is made per configured channel, in settings order, so every channel
      // appears in the result even when it has no events.
      List<FaceEventBatch> batches = channelIds.Select<Guid, FaceEventBatch>((Func<Guid, FaceEventBatch>)(channelId => new FaceEventBatch(channelId, new List<FaceRecognition.Events.FaceDetectedNotifyEvent>()))).ToList<FaceEventBatch>();
      cancellationToken.ThrowIfCancellationRequested();
      // LongRunning hints the scheduler to give the blocking store read its own thread instead of
      // a pool thread; the records are awaited before the query options are built.
      Task<Dictionary<Guid, FaceRecognition.Common.FaceRecord>> loadRecordsTask = new Task<Dictionary<Guid, FaceRecognition.Common.FaceRecord>>((Func<Dictionary<Guid, FaceRecognition.Common.FaceRecord>>) (() => worker.LoadFaceRecords()), TaskCreationOptions.LongRunning);
      loadRecordsTask.Start();
      Dictionary<Guid, FaceRecognition.Common.FaceRecord> faceIdToFaceRecord = await loadRecordsTask;
      Gardalor.Archiving.RawQueryOptions rawQueryOptions = FaceReportWorker.CreateQueryOptions(settings, faceIdToFaceRecord);
      cancellationToken.ThrowIfCancellationRequested();
      // One request covers all configured channels and the whole period. Each returned raw event
      // is later cast to FaceDetectedNotifyEvent, so any other event type in the result makes the
      // loop throw.
      Gardalor.Archiving.FindSpecialEventsResult findResult = await ArchiveSearch.ArchiveSearchClient.FindEventsAsync(worker.GetContext(), new Gardalor.Common.FindSpecialEventsRequest(Gardalor.SelectedItemsStrict<Guid>.CreateStrictSelective((IEnumerable<Guid>) channelIds.ToArray()), new Guid("427F1CC3-2C2F-4F50-8865-56AE99C3610D"), Gardalor.SelectedItems<Gardalor.RealTimeFrameProviding.EventCategories>.CreateAll(), new DateTime?(startTimeUtc), new DateTime?(endTimeUtc), true, 0, 10000, (string) null, rawQueryOptions, true, (Gardalor.SelectedItemsStrict<Guid>) null));
      cancellationToken.ThrowIfCancellationRequested();
      if (findResult.Events != null)
      {
        int index = 0;
        // Each event is appended to the first batch whose channel id equals the event's channel.
        // First throws InvalidOperationException if an event's channel has no batch.
        while (index < findResult.Events.Length)
        {
          FaceReportWorker.ChannelMatchFilter channelFilter = new FaceReportWorker.ChannelMatchFilter();
          Gardalor.RealTimeFrameProviding.IArchiveEvent rawEvent = findResult.Events[index];
          FaceRecognition.Events.FaceDetectedNotifyEvent faceDetectedNotifyEvent = (FaceRecognition.Events.FaceDetectedNotifyEvent) rawEvent.RawEvent;
          channelFilter.ChannelId = rawEvent.ChannelId;
          batches.First<FaceEventBatch>(new Func<FaceEventBatch, bool>(channelFilter.MatchesChannel)).Events.Add(faceDetectedNotifyEvent);
          ++index;
        }
      }
      // Events from all batches are flattened into one list so enrichment runs in a single pass.
      // The events are modified in place, so the returned batches carry the filled-in details.
      FaceReportWorker.ApplyFaceRecords((IEnumerable<FaceRecognition.Events.FaceDetectedNotifyEvent>) batches.SelectMany<FaceEventBatch, FaceRecognition.Events.FaceDetectedNotifyEvent>((Func<FaceEventBatch, IEnumerable<FaceRecognition.Events.FaceDetectedNotifyEvent>>)(f => f.Events)).ToList<FaceRecognition.Events.FaceDetectedNotifyEvent>(), (IReadOnlyDictionary<Guid, FaceRecognition.Common.FaceRecord>) faceIdToFaceRecord);
      return batches;
    }

    private static void ApplyFaceRecords(
      IEnumerable<FaceRecognition.Events.FaceDetectedNotifyEvent> detectedEvents,
      IReadOnlyDictionary<Guid, FaceRecognition.Common.FaceRecord> faceRecords)
    {
      foreach (FaceRecognition.Events.FaceDetectedNotifyEvent detectedEvent in detectedEvents)
      {
        FaceRecognition.Common.FaceRecord faceRecord;
        // When the face id has no record, TryGetValue leaves faceRecord null, which
        // ApplyFaceRecord treats as unidentified.
        faceRecords.TryGetValue(detectedEvent.FaceId, out faceRecord);
        FaceReportWorker.ApplyFaceRecord(detectedEvent, faceRecord);
      }
    }

    private static void ApplyFaceRecord(
      FaceRecognition.Events.FaceDetectedNotifyEvent detectedEvent,
      FaceRecognition.Common.FaceRecord faceRecord)
    {
      // Casting to object makes this a plain reference null check that no overloaded == on
      // FaceRecord can change.
      if ((object) faceRecord == null)
      {
        // Only the flag is set here; the event's name and group fields keep whatever they already
        // held.
        detectedEvent.IsIdentified = false;
      }
      else
      {
        detectedEvent.AdditionalInfo = faceRecord.AdditionalInfo;
        detectedEvent.FirstName = faceRecord.FirstName;
        detectedEvent.LastName = faceRecord.LastName;
        detectedEvent.Patronymic = faceRecord.Patronymic;
        detectedEvent.Groups = FaceReportWorker.JoinGroupNames((IReadOnlyList<FaceRecognition.Common.FaceGroup>) faceRecord.Groups);
      }
    }

    /// <summary>
    /// Names are joined in list order with ", " between them. For example, groups named A and B
    /// give "A, B", and an empty list gives an empty string.
    /// </summary>
    private static string JoinGroupNames(
      IReadOnlyList<FaceRecognition.Common.FaceGroup> groups)
    {
      string empty = string.Empty;
      for (int index = 0; index < groups.Count; ++index)
      {
        if (index != 0)
          empty += ", ";
        empty += groups[index].Name;
      }
      return empty;
    }

    private static Gardalor.Archiving.RawQueryOptions CreateQueryOptions(
      FaceRecognition.Settings.FaceRecognitionScheduledReportSettings settings,
      Dictionary<Guid, FaceRecognition.Common.FaceRecord> faceRecords)
    {
      Gardalor.Archiving.RawQueryOptions rawQueryOptions = new Gardalor.Archiving.RawQueryOptions();
      // With ShowOnlyRecognizedFaces off, the options stay at their defaults. Otherwise the query
      // builder adds text filters with three empty strings.
      return !settings.ShowOnlyRecognizedFaces ? rawQueryOptions : FaceRecognitionSupport.FaceReportQueryBuilder.AddTextFilters(rawQueryOptions, string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// Returns every stored record keyed by face id.
    /// </summary>
    private Dictionary<Guid, FaceRecognition.Common.FaceRecord> LoadFaceRecords() => this.faceDataStore.GetRecords();

    /// <summary>
    /// Carries one channel id into the predicate used by First when routing events to batches.
    /// </summary>
    private sealed class ChannelMatchFilter
    {
      public Guid ChannelId;

      internal bool MatchesChannel(FaceEventBatch i) => i.ChannelId == this.ChannelId;
    }
  }
}
