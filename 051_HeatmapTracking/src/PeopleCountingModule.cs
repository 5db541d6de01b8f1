/*
 * Counts people entering and leaving for one channel. Configure picks either a flow analyzer or a
 * tracker, and it must run before ProcessFrame. ProcessFrame feeds each processed frame's in and
 * out counts onward. On a Node server it only forwards them as PeopleCountedNotifyEvent.
 * Otherwise, and also when such events come back through HandleCommand, the counts go into running
 * totals, counting-period differences, zone occupancy with overflow alerts, and optional export.
 * _lastCallActionsMomentUtc is shared by both paths, so together they raise at most one
 * once-per-second flag per second of timestamps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Analysis;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.ScheduledReports;
using Gardalor.Util;
using PeopleCounting.Common;
using Tracking.Common;
using Tracking.Common.Events;

namespace HeatmapTracking;

[AddLocalizationKey("Tracker.Plugins.PCCountingPluginName")]
[ConfigGardalorModule]
[Guid("3FD6A594-8795-44F9-B1E1-8D53112E518C")]
public class PeopleCountingModule :
    ReportPluginBase,
    IScheduledReportGenerator
{
    /// <summary>
    /// Running totals. These gain each call's counts and, through ResetStatistics, the stored
    /// totals from the database.
    /// </summary>
    private long _inCount;
    private long _outCount;
    /// <summary>
    /// Totals at the start of the current counting period. UpdateCounters reports the total minus
    /// this baseline.
    /// </summary>
    private long _inCountOfPreviousCountingPeriod;
    private long _outCountOfPreviousCountingPeriod;
    /// <summary>
    /// Set by CalculateStatistics when a period boundary passes. ChangeZonesCounter reads and
    /// clears it, zeroing every zone counter first.
    /// </summary>
    private bool _isNewCountingPeriodStarted;
    
    /// <summary>
    /// Frame time of the last zone broadcast. ChangeZonesCounter uses it to throttle zone updates
    /// when nothing moved.
    /// </summary>
    private DateTime _lastZoneCountsUpdateTimeUtc;
    /// <summary>
    /// Frame time of the last once-per-second flag, shared by ProcessFrame and NodeCountersUpdated.
    /// </summary>
    private DateTime _lastCallActionsMomentUtc;

    /// <summary>
    /// Last differences sent in CountersUpdatedEvent, kept so unchanged values are not resent.
    /// </summary>
    private long _counterDifferenceIn;
    private long _counterDifferenceOut;
    private ChannelSettings _channelSettings;
    private GeneralSettings _generalSettings;
    /// <summary>
    /// True selects PeopleCountingAnalyzer, the longer frame interval and frame sampling in
    /// ProcessFrame.
    /// </summary>
    private bool _isFlowPeopleCounterUsed;
    private ITrackingProcessor _peopleCounter;
    private PeopleCountingSaver _peopleCountingSaver;
    private PeopleCountingExporter _peopleCountingOutput;
    private ReportServiceFactory _reportService;
    private PeopleCountingQuery _counterResetter;
    private IntervalGate _soldierLogAnalyzer;
    private DateTimeFlowStatistics _flowStatistics;
    private FrameSampler _flowStatisticsVideoChunker;
    private FrameRateStatistics _frameRateStatistics;
    private Guid _channelId;
    private ArchiveSearcher _archiveSearcher;
    private bool _isClusterSizeEnabled;

    public override bool UsesFlowCounter()
    {
        return _isFlowPeopleCounterUsed;
    }

    /// <summary>
    /// Flow mode asks for about 66.7 ms between frames (1000/15). Tracker mode asks for about 30.3
    /// ms (1000/33).
    /// </summary>
    public override TimeSpan GetFrameInterval()
    {
        return _isFlowPeopleCounterUsed 
            ? TimeSpan.FromMilliseconds(1000.0 / 15)
            : TimeSpan.FromMilliseconds(1000.0 / 33);
    }

    public IScheduledReportCapability Capability => new ReportCapability();

    public override bool IsReportable()
    {
        return true;
    }

    public bool IsClusterSizeEnabled()
    {
        return _isClusterSizeEnabled;
    }

    public void SetClusterSizeEnabled(bool p)
    {
        _isClusterSizeEnabled = p;
    }

    public override void Configure(
        Guid channelGuid,
        ReportContext reportContext,
        FrameContext frameContext)
    {
        // Any exception is logged and swallowed, so fields assigned after the failing step stay
        // unset.
        try
        {
            InitBaseModule(frameContext.ModuleSpecifications.ProcessId);

            _channelId = channelGuid;
            var channelSettings = frameContext.SettingsProvider.ChannelSettings as ChannelSettings;
            _channelSettings = channelSettings ?? ChannelSettings.GetDefaultSettings();
            _generalSettings = frameContext.SettingsProvider.GeneralSettings as GeneralSettings ?? new GeneralSettings();
            _isFlowPeopleCounterUsed = ChannelSettings.NeedFlowPeopleCounter(channelSettings);

            // Both counters receive the settings as cast, while _channelSettings holds the default
            // fallback.
            if (_isFlowPeopleCounterUsed)
            {
                _peopleCounter = new PeopleCountingAnalyzer(channelSettings);
            }
            else
            {
                _peopleCounter = new PeopleCountingTracker(channelSettings, this.eventHandler, reportContext, frameContext);
            }

            _flowStatistics = new DateTimeFlowStatistics(5000, 10, 5000);
            // The sampler is built on the same statistics object that ProcessFrame feeds every
            // frame.
            _flowStatisticsVideoChunker = new FrameSampler(_flowStatistics, 10);

            _counterResetter = new PeopleCountingQuery(channelGuid, reportContext.GetArchiveSearcher());

            // Per-channel reset settings take precedence over general ones. The zero time is
            // converted to UTC and the period comes from CountingPeriodType.
            if (_channelSettings.UseChannelResetCounterSettings)
            {
                var resetPeriodSettings = new CntResetPeriod(_channelSettings.CountingPeriodType);

                _soldierLogAnalyzer = new IntervalGate(
                    _channelSettings.ZeroCountingTimeLocal.ToUniversalTime(),
                    resetPeriodSettings.Period);
            }
            else
            {
                var resetPeriodSettings = new CntResetPeriod(_generalSettings.CountingPeriodType);

                _soldierLogAnalyzer = new IntervalGate(
                    _generalSettings.ZeroCountingTime.ToUniversalTime(),
                    resetPeriodSettings.Period);
            }

            _reportService = ReportServiceFactory.Create();

            _frameRateStatistics = new FrameRateStatistics("PC ANALYST", "PeopleCountingDeep", _channelId);

            _archiveSearcher = reportContext.GetArchiveSearcher();

            _peopleCountingSaver = new PeopleCountingSaver(
                reportContext.GetDatabase(),
                reportContext.GetArchiveSearcher(),
                _channelSettings,
                channelGuid);

            // Zones are replaced from the general settings on every Configure.
            ZoneRegistry.Instance().UpdateZones(_generalSettings.CountingZones);

            // Export is enabled only when this marker file exists. Without it,
            // _peopleCountingOutput stays null, the saver keeps saving, and Record calls are
            // skipped.
            if (!File.Exists(PeopleCountingExporter.ExportEnabledFilePath))
            {
                return;
            }

            // With export on, the saver stops saving, so FlushPeopleCountingOutput no longer ticks
            // it.
            _peopleCountingSaver.SetSaveEnabled(false);

            _peopleCountingOutput = PeopleCountingExporter.GetInstance(reportContext.GetDatabase(), _channelSettings);

            _lastZoneCountsUpdateTimeUtc = DateTime.MinValue;
        }
        catch (Exception ex)
        {
            AppLog.GetInstance()?.Error(ex, "Error initializing people counting module");
        }
    }
    
    public override void ProcessFrame(
        AnalysisContext analysisContext,
        FrameSource frameSource, 
        FrameOutput frameOutput)
    {
        var timeStamp = analysisContext.GetFrameTime();
        // Every frame's timestamp is recorded before sampling, so the fps statistics reflect the
        // full input rate.
        _flowStatistics.Add(timeStamp);
        // In flow mode only frames that the sampler lets through are counted.
        if (_isFlowPeopleCounterUsed)
        {
            _flowStatisticsVideoChunker.Advance();
            if (!_flowStatisticsVideoChunker.ShouldProcess())
            {
                return;
            }
        }

        _frameRateStatistics.RecordFrame(timeStamp);

        var isFpsUpdated = false;
        // Raises the flag at most once per second of frame time. For example, after a flag at
        // 10:00:00.000, a frame at 10:00:01.050 sets it, but one at 10:00:01.900 does not.
        if (analysisContext.GetFrameTime() - _lastCallActionsMomentUtc > TimeSpan.FromMilliseconds(1000))
        {
            _lastCallActionsMomentUtc = analysisContext.GetFrameTime();
            isFpsUpdated = true;
        }

        var counter = _peopleCounter.Track(analysisContext, frameSource);

        // A Node only reports raw counts. The totals and zones are maintained where the event
        // arrives through ProcessEventFromVideoAnalyticsServerCommand.
        if (GetServerRole() == ServerRole.Node)
        {
            var notifyEvent = new PeopleCountedNotifyEvent(counter.InCount, counter.OutCount,
                counter.FrameSize, analysisContext.GetFrameTime(), DateTime.UtcNow);

            this.eventHandler.Invoke(notifyEvent, false);
        }
        else
        {
            UpdateZoneCounters(analysisContext.GetFrameTime(), counter.InCount, counter.OutCount, isFpsUpdated);
            UpdateOutputCounters(counter.InCount, counter.OutCount, _channelId, analysisContext.GetFrameTime());
        }

        // The once-per-second flag also drives the fps report, which is critical below 7.
        if (isFpsUpdated)
        { 
            var criticalFps = IsCriticalFps();
            var fps = GetCurrentFps();
            var notifyEvent = new PeopleCountingCriticalFpsEvent(criticalFps, fps);
            this.eventHandler.Invoke(notifyEvent, false);
        }

        if (!IsClusterSizeEnabled())
        {
            return;
        }

        // Cluster size is sent only when enabled and the frame size is non-empty.
        if (counter.FrameSize.IsEmpty)
        {
            return;
        }
            
        var eventClusterSize = new PeopleCountingClusterSizeEvent(counter.FrameSize);

        this.eventHandler.Invoke(eventClusterSize, false);
    }

    /// <summary>
    /// Each pattern is checked independently. Only the two settings queries return a value, and
    /// everything else returns null.
    /// </summary>
    public override object? HandleCommand(object? par)
    {
        if (par is SetZoneCountCommand zoneCommand)
        {
            ZoneRegistry.Instance().SetCount(zoneCommand.ZoneId, zoneCommand.Count);
        }
        
        if (par is ProcessEventFromVideoAnalyticsServerCommand evtCmd)
        {
            SynchronizeAnalysisData(evtCmd.RawEvent);
        }

        if (par is Command command)
        {
            if (command.Type == CommandType.GetGeneralSettings)
            {
                return _generalSettings;
            }

            if (command.Type == CommandType.GetChannelSettings)
            {
                return _channelSettings;
            }
        }

        return null;
    }

    public async Task<IScheduledReportResult> GenerateReportAsync(
        IScheduledReportSettings settings,
        CancellationToken ct)
    {
        return await _reportService.GenerateReportAsync(settings, _archiveSearcher, _channelId, ct);
    }

    public override void Dispose()
    {
    }

    /// <summary>
    /// Alerts are processed with the new settings before they replace _channelSettings. The cast
    /// throws if the object is a different type.
    /// </summary>
    public override SettingsResult ApplySettings(Guid channelGuid, SettingsRequest request, SettingsResult settings)
    {
        _peopleCounter.ProcessAlerts((ChannelSettings)settings.ChannelSettings);

        _channelSettings = (ChannelSettings)settings.ChannelSettings;
        return settings;
    }

    /// <summary>
    /// Заставляет канал анализа с этим модулем синхронизировать свои данные с данными, полученными из ActuralEvent с сервера
    /// </summary>
    private void SynchronizeAnalysisData(RawEvent? evt)
    {
        if (evt is not PeopleCountedNotifyEvent peopleCountedNotifyEvent)
        {
            return;
        }
        
        NodeCountersUpdated(peopleCountedNotifyEvent);
    }

    private void NodeCountersUpdated(PeopleCountedNotifyEvent? peopleCountedNotifyEvent)
    {
        if (peopleCountedNotifyEvent == null)
        {
            return;
        }

        bool isOnlineEvent = false;
        // Uses the same once-per-second gate as ProcessFrame, but keyed on the event's timestamp.
        if (peopleCountedNotifyEvent.FrameTimeStamp - _lastCallActionsMomentUtc > TimeSpan.FromMilliseconds(1000))
        {
            _lastCallActionsMomentUtc = peopleCountedNotifyEvent.FrameTimeStamp;
            isOnlineEvent = true;
        }

        UpdateZoneCounters(
            peopleCountedNotifyEvent.FrameTimeStamp, 
            peopleCountedNotifyEvent.InCount, 
            peopleCountedNotifyEvent.OutCount, 
            isOnlineEvent);

        UpdateOutputCounters(
            peopleCountedNotifyEvent.InCount, 
            peopleCountedNotifyEvent.OutCount, 
            _channelId, 
            peopleCountedNotifyEvent.FrameTimeStamp);
    }

    private void UpdateOutputCounters(long inCount, long outCount, Guid channelId, DateTime timeStamp)
    {
        FlushPeopleCountingOutput();
        _peopleCountingOutput?.Record(inCount, outCount, channelId, timeStamp);
    }

    /// <summary>
    /// Ticks the saver only when it exists and saving is enabled, meaning the export marker file
    /// was absent at Configure.
    /// </summary>
    private void FlushPeopleCountingOutput()
    {
        if (_peopleCountingSaver is null)
        {
            return;
        }
        
        if (!_peopleCountingSaver.GetSaveEnabled())
        {
            return;
        }
        
        _peopleCountingSaver.Tick();
    }

    private bool IsCriticalFps()
    {
        return _flowStatistics.Fps < 7;
    }

    private double GetCurrentFps()
    {
        // Avg is treated as a delay in milliseconds. An average of 66.7 gives about 15 fps, and a
        // non-positive average gives 0.
        var avgDelay = _flowStatistics.Avg;
        double fps = 0;
        if (avgDelay > 0)
        {
            fps = 1000.0 / avgDelay;
        }
        return fps;
    }

    /// <summary>
    /// The period check runs first so a new baseline is set before this call's counts are added and
    /// differences computed.
    /// </summary>
    private void UpdateCounters(long cin, long cout, bool isFpsUpdated)
    {
        CalculateStatistics();
        ResetStatistics();

        _inCount += cin;
        _outCount += cout;
        
        // With _inCount 120 and a baseline of 100, diffIn is 20.
        var diffIn = _inCount - _inCountOfPreviousCountingPeriod;
        var diffOut = _outCount - _outCountOfPreviousCountingPeriod;
        
        // An event is sent when either difference changed, or once per second regardless.
        var needSendUpdateEvent = (diffIn != _counterDifferenceIn || diffOut != _counterDifferenceOut) ||
                                  isFpsUpdated;
        if (needSendUpdateEvent)
        {
            _counterDifferenceIn = diffIn;
            _counterDifferenceOut = diffOut;

            var updateEvent = new CountersUpdatedEvent(diffIn, diffOut);
            this.eventHandler.Invoke(updateEvent, false);
        }

        // Full totals are reported only after the query has completed and this call actually
        // counted someone.
        if (_counterResetter.GetCompleted())
        {
            if (cin > 0 || cout > 0)
            {
                ReportChanges();
            }
        }
    }

    private void UpdateZoneCounters(DateTime frameDate, long countIn, long countOut, bool isFpsUpdated)
    {
        var modyfiedCountIn = countIn;
        var modyfiedCountOut = countOut;

        // The variant comes from the first alert, so Alerts must hold at least one entry.
        var variant = _channelSettings.Alerts[0].PCVariant;

        // InOnly discards exits and OutOnly discards entries, before both the totals and the zones
        // are updated.
        if (variant == PeopleCountingVariant.InOnly)
        {
            modyfiedCountOut = 0;
        }
        else if (variant == PeopleCountingVariant.OutOnly)
        {
            modyfiedCountIn = 0;
        }
        
        UpdateCounters(modyfiedCountIn, modyfiedCountOut, isFpsUpdated);

        ChangeZonesCounter(frameDate, modyfiedCountIn, modyfiedCountOut);
    }

    private void ChangeZonesCounter(DateTime frameDate, long countIn, long countOut)
    {
        // Skips calls with no movement that come within 1 s of the last zone broadcast. Idle zones
        // are therefore still broadcast about once per second.
        if (countIn <= 0 && countOut <= 0 && frameDate - _lastZoneCountsUpdateTimeUtc < TimeSpan.FromSeconds(1))
        {
            return;
        }

        var zones = ZoneRegistry.Instance().GetZonesForChannel(_channelId);
        if (zones == null || zones.Count == 0)
        {
            return;
        }

        // Zones are zeroed at a new period before this call's delta is applied.
        if (_isNewCountingPeriodStarted)
        {
            foreach (PeopleCountingZone zone in zones)
            {
                ZoneRegistry.Instance().GetZoneCounter(zone.ZoneId)
                         .SetCount(0);
            }
            _isNewCountingPeriodStarted = false;
        }

        var list = new List<Tuple<PeopleCountingZone, long>>();
        foreach (var zone in zones)
        {
            var zoneCount = ZoneRegistry.Instance().GetZoneCounter(zone.ZoneId);
            
            // Occupancy moves by in minus out and is clamped at zero. For example, a count of 2
            // with 0 in and 5 out gives -3, which becomes 0.
            zoneCount.SetCount(zoneCount.GetCount() + (countIn - countOut));
            zoneCount.SetCount(Math.Max(zoneCount.GetCount(), 0));

            var pair = new Tuple<PeopleCountingZone, long>(zone, zoneCount.GetCount());
            list.Add(pair);
            
            // The event carries the list built so far. For zones A and B, the first event holds
            // [A] and the second holds [A, B].
            var eventZoneUpd = new ZoneCountUpdatedEvent(list);
            this.eventHandler.Invoke(eventZoneUpd, false);

            _lastZoneCountsUpdateTimeUtc = frameDate;

            // A MaxCount of 0 disables the overflow check for that zone.
            if (zone.MaxCount == 0)
            {
                continue;
            }

            if (zoneCount.GetCount() > zone.MaxCount)
            {
                // The Changed flag makes each crossing alert once. The overflow alert fires on
                // going above MaxCount, and the passed event fires on returning to it or below.
                if (!zoneCount.GetChanged())
                {
                    zoneCount.SetChanged(true);

                    var eventOvf = new PeopleCountingZoneAlertEvent(zone.ZoneName);
                    this.eventHandler.Invoke(eventOvf, true);
                }
            }
            else
            {
                if (zoneCount.GetChanged())
                {
                    zoneCount.SetChanged(false);

                    var eventOvfl = new PeopleCountingZoneAlertPassedEvent(zone.ZoneName);
                    this.eventHandler.Invoke(eventOvfl, false);
                }
            }
        }
    }

    /// <summary>
    /// Runs only while the query is not completed. A false TryGetLatest means retry on a later
    /// call. A null record reports the current totals, and a record adds its stored totals to the
    /// running counts.
    /// </summary>
    private void ResetStatistics()
    {
        if (_counterResetter.GetCompleted())
        {
            return;
        }

        if (!_counterResetter.TryGetLatest(out var dbRecord))
        {
            return;
        }

        if (dbRecord == null)
        {
            ReportChanges();
            return;
        }

        _inCount += dbRecord.GetInCount();
        _outCount += dbRecord.GetOutCount();
    }
    
    private void CalculateStatistics()
    {
        // A CountingPeriodType of 0 means no periodic reset.
        bool isNewCountPeriod = (_channelSettings.UseChannelResetCounterSettings
            ? _channelSettings.CountingPeriodType
            : _generalSettings.CountingPeriodType) != 0;

        if (!_counterResetter.GetCompleted() || !isNewCountPeriod)
        {
            return;
        }
        
        // The gate is checked against wall-clock UTC, not the frame time.
        var frameDate = DateTime.UtcNow;

        if (!_soldierLogAnalyzer.IsDue(frameDate))
        {
            return;
        }

        // The boundary is aligned to the interval and the gate rescheduled before the query, so a
        // failed lookup is not retried for this boundary.
        var dayStat = _soldierLogAnalyzer.AlignToInterval(frameDate);
        _soldierLogAnalyzer.Reschedule(dayStat);

        if (!_counterResetter.TryGetSince(dayStat, out var dbRecord))
        {
            return;
        }

        if (dbRecord == null)
        {
            return;
        }

        // The stored totals for the boundary become the new baseline, so the reported differences
        // restart from there.
        _inCountOfPreviousCountingPeriod = dbRecord.GetInCount();
        _outCountOfPreviousCountingPeriod = dbRecord.GetOutCount();
        _isNewCountingPeriodStarted = true;
    }

    private void ReportChanges()
    {
        // Sends full running totals, not the period differences.
        var updateEvent = new PeopleCountingEvent
        {
            InCount = _inCount,
            OutCount = _outCount
        };

        this.eventHandler?.Invoke(updateEvent, false);
    }
}
