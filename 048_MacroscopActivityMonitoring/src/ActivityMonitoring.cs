/*
 * Tracks motion inside configured zones of a video channel and turns it into activity events and
 * scheduled reports. The descriptor registers ActivityMonitor with the host; OnStart must run
 * first to load the zones and the report service, then ProcessFrame is called per frame and
 * GenerateReportAsync on demand. For each frame, ProcessFrame matches changed grid cells against
 * each zone's pixel map, updates the zone's last motion time and activity level, and raises
 * transition events plus throttled visualisation and report events. The zone list, grid size and
 * throttle timestamps persist across frames on the instance, which declares itself not
 * thread-safe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Gardalor.ScheduledReports;
using Gardalor.Analysis;
using ActivityMonitoring.Common;
using PluginContracts;
using ReportAnalysts;

namespace MacroscopActivityMonitoring
{
    [Guid("FD09EA4E-1C62-4DE4-A731-C4A88F1830EA")]
    public class ActivityMonitoringPlugin : IPluginDescriptor
    {
        /// <summary>
        /// Returns the same GUID as the Guid attribute on this class.
        /// </summary>
        public Guid Id => new Guid("FD09EA4E-1C62-4DE4-A731-C4A88F1830EA");
        public string Name => LocalizedTexts.Plugins.ActivityMonitoringTexts.PluginName();
        public string Manufacturer => "Macroscop SDK";
        
        public void Initialize(IPluginRegistrar panelsService)
        {
            // Only the analyst type is registered; the host creates the instances and drives them
            // through OnStart and ProcessFrame.
            panelsService.RegisterAnalystType(typeof(ActivityMonitor));
        }
    }

    [ReportDataAnalystAttribute]
    [Guid("C1E048A3-362B-4902-B588-51EA50A4B497")]
    [AnalystNameKeyAttribute("Plugins.ActivityMonitoring.PluginName")]
    [ChannelAnalystAttribute]
    public class ActivityMonitor : ReportGeneratorBase, IScheduledReportGenerator
    {
        private FrameContext pluginEnvironment;
        private List<MonitoringZone> zones;
        private ReportService repotDataGenerator;

        private int w;
        private int h;
        /// <summary>
        /// Report events are raised at most once per this one-minute period.
        /// </summary>
        private static readonly TimeSpan timeOfReports = new TimeSpan(0, 1, 0);
        /// <summary>
        /// Visualisation events are raised at most once per this two-second period.
        /// </summary>
        private static readonly TimeSpan delayEvent = new TimeSpan(0, 0, 2);
        private DateTime lastUiUpdateTime;
        private DateTime lastSaveDataTime;
        private EventState eventState;
        private EventState saveDataState;

        public IScheduledReportCapability Capability => new ReportCapability();
        public override void OnStart(Guid instanceId, FrameContext pluginEnvironment, AnalystInitialisation panelConfiguration)
        {
            this.pluginEnvironment = pluginEnvironment;
            // The cast throws if the stored settings are not ActivityMonitoringSettings; zones
            // come from a new settings object built from the stored one.
            ActivityMonitoringSettings s = new ActivityMonitoringSettings((ActivityMonitoringSettings)panelConfiguration.StoredSettings.Settings);
            zones = s.MonitoringZones;
            // Backdating by a minute makes the first processed frame exceed the two-second UI
            // delay, so zone state is shown at once; the save timer starts at or just past its
            // one-minute period.
            lastUiUpdateTime = DateTime.Now.Subtract(TimeSpan.FromMinutes(1));
            lastSaveDataTime = DateTime.Now.Subtract(TimeSpan.FromMinutes(1));
            repotDataGenerator = ReportService.GetInstance();
        }

        public override void ProcessFrame(TimedFrame frameData, FrameProcessor frameConfig, AnalystOutput metadata)
        {
            // w and h start at 0, so the first frame with a configuration sizes every zone's map;
            // later grid size changes rebuild them again.
            if (frameConfig != null && (w != frameConfig.ColumnCount() || h != frameConfig.RowCount()))
            {
                w = frameConfig.ColumnCount();
                h = frameConfig.RowCount();
                foreach (var z in zones)
                    z.InitZone(frameConfig.ColumnCount(), frameConfig.RowCount());
            }

            // Until a configuration with a non-zero column count has arrived, frames are ignored.
            if (w == 0)
                return;

            // Both flags are cleared every frame so the throttled events fire only on frames where
            // a timer has elapsed, and then for every zone in that frame.
            eventState = EventState.Nothing;
            saveDataState = EventState.Nothing;

            if (DateTime.Now.Subtract(lastUiUpdateTime) > delayEvent)
            {
                eventState = EventState.Generate;
                lastUiUpdateTime = DateTime.Now;
            }

            if (DateTime.Now.Subtract(lastSaveDataTime) > timeOfReports)
            {
                saveDataState = EventState.GenerateAndSave;
                lastSaveDataTime = DateTime.Now;
            }

            foreach (MonitoringZone zone in zones)
            {
                // Captured before ProcessZone so the switch below can detect a change of state.
                Activity lastState = zone.ActivityState;
                // The value from bVgJBiyYhJW becomes the zone's time and, on motion, its
                // LastMotionTime.
                ProcessZone(zone, frameConfig, frameData.bVgJBiyYhJW());

                if (eventState == EventState.Generate)
                {
                    var e = new ActivityMonitoringVisualisatorEvent(zone.ZoneRect, zone.Id, (int)zone.ActivityState);
                    RaiseAnalystEvent.Invoke(e, false);
                }

                if (saveDataState == EventState.GenerateAndSave)
                {
                    var e = new ActivityMonitoringReportEvent(zone.Id, zone.ActivityState);
                    RaiseAnalystEvent.Invoke(e, false);
                }

                // LowActive raises no transition event; Active and Inactive each fire once on
                // entry, not on every frame they persist.
                switch (zone.ActivityState)
                {
                    case Activity.Active:
                        if (lastState != Activity.Active)
                        {
                            var e = new ActivityMonitoringActiveEvent(zone.ZoneRect, zone.Id);
                            RaiseAnalystEvent.Invoke(e, false);
                        }

                        break;
                    case Activity.Inactive:
                        if (lastState != Activity.Inactive)
                        {
                            var e = new ActivityMonitoringInactiveEvent(zone.ZoneRect, zone.Id);
                            // Unlike the other events, this one is raised with true as the second
                            // argument.
                            RaiseAnalystEvent.Invoke(e, true);
                        }

                        break;
                }
            }
        }

        public override void Dispose()
        {
        }

        public override AnalystOutputConfiguration PostProcess(Guid instanceId, AnalystOutputRequest info, AnalystOutputConfiguration originalBitmaps)
        {
            return originalBitmaps;
        }

        public override bool IsThreadSafe
        {
            get { return false; }
        }

        private static void ProcessZone(MonitoringZone zone, FrameProcessor config, DateTime time)
        {
            // With no configuration, LastMotionTime stays unchanged and the state can still decay
            // towards Inactive.
            if (config != null && FindChanges(config, zone) > 0)
                zone.LastMotionTime = time;

            zone.ActivityState = ActivityDefinition(zone, time);
        }

        private static double FindChanges(FrameProcessor config, MonitoringZone zone)
        {
            bool result = false;
            bool result2 = false;
            // ZoneRect is fractional; with X 0.25, Width 0.5 and 40 columns, xmin is 10 and xmax
            // 30, so columns 10 to 29 are scanned.
            int xmin = (int)Math.Round(zone.ZoneRect.X * config.ColumnCount());
            int ymin = (int)Math.Round(zone.ZoneRect.Y * config.RowCount());
            int xmax = (int)Math.Round((zone.ZoneRect.X + zone.ZoneRect.Width) * config.ColumnCount());
            int ymax = (int)Math.Round((zone.ZoneRect.Y + zone.ZoneRect.Height) * config.RowCount());
            
            for (int x = xmin; x < xmax; x++)
            {
                for (int y = ymin; y < ymax; y++)
                {
                    // A hit counts only where the cell is both in the zone's map and set in the
                    // mask; break leaves only the y loop, so scanning goes on with the next
                    // column.
                    if (zone.pixelMap[y, x] > 0 && config.Mask[y, x] > 0)
                    {
                        result = true;
                        break;
                    }
                }
            }

            // Region boxes are already in cell units and are used without scaling or the mask, so
            // any region overlapping the zone's map counts as change.
            foreach (ProcessorRegion o in config.Regions)
            {
                Rect rect = o.GetCellBox();
                xmin = (int)Math.Round(rect.Left);
                ymin = (int)Math.Round(rect.Top);
                xmax = (int)Math.Round(rect.Right);
                ymax = (int)Math.Round(rect.Bottom);
                for (int x = xmin; x < xmax; x++)
                {
                    for (int y = ymin; y < ymax; y++)
                    {
                        if (zone.pixelMap[y, x] > 0)
                        {
                            result2 = true;
                            break;
                        }
                    }
                }
            }

            // The result is 1 or 0, so callers only test for greater than zero.
            if (result || result2)
                return 1;
            
            return 0;
        }

        private static Activity ActivityDefinition(MonitoringZone zone, DateTime time)
        {
            Activity result;

            // Equality holds only when ProcessZone has just set LastMotionTime to this same time,
            // that is when motion was found in this frame.
            if (zone.LastMotionTime == time)
                result = Activity.Active;
            else
            {
                // With InactiveTime 30 s and the last motion 10 s earlier the zone is LowActive;
                // at 30 s or more it becomes Inactive.
                if (time - zone.LastMotionTime < zone.InactiveTime)
                    result = Activity.LowActive;
                else
                    result = Activity.Inactive;
            }

            return result;
        }

        public override List<VideoAnalystZone> CreateAnalystZones(object setup)
        {
            var result = new List<VideoAnalystZone>();
            var panelSetup = setup as ActivityMonitoringSettings;

            // A setup of another type or without zones yields an empty list instead of an error.
            if (panelSetup == null || panelSetup.MonitoringZones == null)
                return result;
            
            result.AddRange(panelSetup.MonitoringZones.Select(zone => new VideoAnalystZone(zone.Id, zone.Name)));

            return result;
        }

        private enum EventState
        {
            Nothing,
            Generate,
            GenerateAndSave
        }

        public async Task<IScheduledReportResult> GenerateReportAsync(IScheduledReportSettings settings, CancellationToken token)
        {
            // Relies on OnStart having set the report service and environment; the archive and
            // configuration services are fetched afresh on each call.
            return await repotDataGenerator.GenerateReportAsync(settings, pluginEnvironment.GetArchiveService(), pluginEnvironment.GetSystemConfiguration(), token);
        }
    }
}
