using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MelteRo.Providing;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// Runs the registered analysts on the channels whose settings name them: one analyst object
    /// per channel and analyst, fed each frame of its channel with the frame's detected objects;
    /// the events they raise go to the server's event flow.
    /// </summary>
    public class AnalystFeeder : IDisposable
    {
        private readonly PluginRegistry _registry;
        private readonly PluginEventSink _sink;
        private readonly Dictionary<Guid, List<RealTimeFrameProviderPlugin>> _byChannel = new Dictionary<Guid, List<RealTimeFrameProviderPlugin>>();

        public AnalystFeeder(PluginRegistry registry, PluginEventSink sink)
        {
            _registry = registry;
            _sink = sink;
        }

        /// <summary>
        /// Starts a session for each setting; a setting naming no registered analyst is refused.
        /// </summary>
        public void Start(IEnumerable<AnalystChannelSetting> settings)
        {
            foreach (var setting in settings)
            {
                var type = _registry.FindType(_registry.AnalystTypes, setting.AnalystId);
                if (type == null)
                    throw new InvalidOperationException($"No registered analyst {setting.AnalystId} for channel {setting.ChannelId}");

                var analyst = (RealTimeFrameProviderPlugin)Activator.CreateInstance(type, true);
                var channelId = setting.ChannelId;
                analyst.EventProduced = (rawEvent, alarm) => _sink(channelId, rawEvent, alarm);
                analyst.StartSession(setting.AnalystId, new EventsDeclaration(_registry.EventTypes),
                    new DataProvidingStartingParameters(new DataObtainingParameters(channelId, setting.Settings)));

                if (!_byChannel.TryGetValue(channelId, out var analysts))
                    _byChannel[channelId] = analysts = new List<RealTimeFrameProviderPlugin>();
                analysts.Add(analyst);
            }
        }

        /// <summary>
        /// Gives one frame of a channel, with its detected objects' boxes (normalised 0..1), to
        /// each analyst of that channel.
        /// </summary>
        public void OnFrame(Guid channelId, DateTime time, IEnumerable<Rect> objects)
        {
            if (!_byChannel.TryGetValue(channelId, out var analysts))
                return;
            var items = objects.Select(r => (IFrameDataItem)new FrameDataItem(r)).ToList();
            var produced = new ProducedEvents();
            foreach (var analyst in analysts)
                analyst.ProcessFrame(new FrameEvent(channelId, time), new FrameData(items), produced);
        }

        /// <summary>
        /// Passes a channel's output through its analysts.
        /// </summary>
        public OutputData PassThroughOutput(Guid channelId, OutputData output)
        {
            if (!_byChannel.TryGetValue(channelId, out var analysts))
                return output;
            var parameters = new DataObtainingParameters(channelId, null);
            foreach (var analyst in analysts)
                output = analyst.PassThroughOutput(channelId, parameters, output);
            return output;
        }

        public void Dispose()
        {
            foreach (var analyst in _byChannel.Values.SelectMany(a => a))
                analyst.Dispose();
            _byChannel.Clear();
        }
    }
}
