using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using PluginContracts;
using Gardalor.RealTimeFrameProviding;
using QueueCounter.Common;
using QueueCounter.Common.Events;

// The queue counter analyst (35FC4843-..., the analyst the REST side reads the zones from and the
// people detector's model id): it
// takes the channel's ChannelSpecificSettings (005), gives the channel's pictures to the detection engine,
// counts the found people per zone (QueueZone.AddCount over the zone's smoothing window) and raises 005's
// events; the REST side gets its zones through the server context's analyst service.
namespace QueueDetection
{
    [Guid("35FC4843-AE5F-4954-8C38-B899224ED576")]
    internal sealed class QueueCounterAnalyst : VideoAnalyst
    {
        public static readonly Guid AnalystId = new Guid("35FC4843-AE5F-4954-8C38-B899224ED576");

        /// <summary>
        /// The server context of the queue REST plug-in (set when it is initialised): the analysts give
        /// their channels and zones to it.
        /// </summary>
        public static PluginHost.ServerContext Context;

        private readonly Dictionary<Guid, QueueDetectionZone> settingsOf = new Dictionary<Guid, QueueDetectionZone>();
        private readonly HashSet<Guid> overLimit = new HashSet<Guid>();
        private List<QueueZone> zones = new List<QueueZone>();
        private Guid channelId;
        private QueueDetectionEngine engine;
        private int width;
        private int height;

        public override void Initialise(Guid id, AnalystHost host, AnalystInitialisation initialisation)
        {
            channelId = id;
            var settings = initialisation?.StoredSettings.Settings as ChannelSpecificSettings ?? ChannelSpecificSettings.GetDefaultSettings();
            foreach (var zone in settings.DetectionZones)
            {
                settingsOf[zone.Id] = zone;
                zones.Add(new QueueZone(zone.Id, zone.Name, zone.Contour.Points, zone.Sensitivity, 0, zone.SmoothingMode, true));
            }
            var context = Context;
            if (context != null)
            {
                if (context.GetConfiguration().FindChannel(id) == null)
                {
                    var channel = new PluginHost.ChannelInfo { Id = id, Name = id.ToString() };
                    channel.AttachedAnalysts.Add(AnalystId);
                    context.GetConfiguration().AddChannel(channel);
                }
                IReadOnlyList<QueueZone> current = zones;
                context.GetAnalystService().SetAnalyst(id, AnalystId, arguments => current);
            }

            // Without the people detector's module (its model) the counter cannot run: the host is told so.
            if (string.IsNullOrEmpty(NeuralInference.FrameworkLocator.FindLibraryPath(AnalystId)))
            {
                Raise(new ModuleNotInstalledEvent());
                return;
            }
            if (!QueueDetectionEngine.Instance.IsReady)
            {
                Raise(new NnEngineNotInitializedEvent());
                return;
            }
            engine = QueueDetectionEngine.Instance;
            engine.DetectionCompleted += OnDetectionCompleted;
            engine.AddZone(id);
        }

        public override void ProcessFrame(ImageFrame frame, FrameProcessor processor, AnalystOutput output)
        {
            if (frame == null)
                return;
            width = frame.yWRJBfJAlO0();
            height = frame.fieJBZUDgb3();
            if (engine == null)
                return;
            var picture = new Gardalor.Common.FrameData(width, height, frame.R0yJBAGeUJZ(), DateTime.UtcNow, 24, frame.vnVJB0quWTK());
            engine.UpdateZone(new ChannelDescriptor(channelId.ToString(), channelId, new PluginHost.ChannelType(picture), 1));
        }

        /// <summary>
        /// A detection pass of this channel: each zone counts the people whose box lies in the zone's bounds by
        /// at least the zone's share (its sensitivity), smoothed over its window; then the counts event, the
        /// zones' drawing and an alert for each zone that went over its limit.
        /// </summary>
        internal void OnDetectionCompleted(ChannelSnapshot snapshot)
        {
            if (snapshot.GetId() != channelId || width == 0)
                return;
            var time = snapshot.GetTimestamp();
            var comment = "";
            var number = 0;
            foreach (var zone in zones)
            {
                number++;
                var bounds = zone.GetBounds();
                var count = snapshot.GetZones().Count(person =>
                {
                    var box = new Rect(person.Box.X / width, person.Box.Y / height, person.Box.Width / width, person.Box.Height / height);
                    var inside = Rect.Intersect(box, bounds);
                    return !inside.IsEmpty && inside.Width * inside.Height >= zone.GetSensitivityFactor() * box.Width * box.Height;
                });
                zone.AddCount(new KeyValuePair<DateTime, int>(time, count), zone.GetSmoothingPeriod());
                comment += number + ":" + zone.GetCurrentCount() + ";";
                Raise(new VisualizationEvent(new ZoneInfo(zone.GetId(), zone.GetName(), zone.GetPolygon(), zone.GetCurrentCount(), bounds)));

                var limit = settingsOf[zone.GetId()];
                if (limit.ShouldAlertOnMaxCount && zone.GetCurrentCount() > limit.MaxAllowedCount)
                {
                    if (overLimit.Add(zone.GetId()))
                        Raise(new QueueCountAlertEvent(zone.GetId(), zone.GetName(), zone.GetCurrentCount(), time), true);
                }
                else
                    overLimit.Remove(zone.GetId());
            }
            Raise(new QueueCountEvent(comment) { EventTime = time });
        }

        private void Raise(RawEvent rawEvent, bool alarm = false)
        {
            if (rawEvent.EventTime == default(DateTime))
                rawEvent.EventTime = DateTime.UtcNow;
            RaiseAnalystEvent?.Invoke(rawEvent, alarm);
        }

        public override AnalystOutputConfiguration ConfigureOutput(Guid id, AnalystOutputRequest request, AnalystOutputConfiguration output) => output;

        public override void Dispose()
        {
            if (engine != null)
            {
                engine.DetectionCompleted -= OnDetectionCompleted;
                engine.RemoveZone(channelId);
            }
        }
    }
}
