using System;
using System.Collections.Generic;
using System.Linq;
using Abstractions;
using AppServices;
using Gardalor.Common;
using Gardalor.PluginHosting;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// Runs the registered event processors (EventProcessor) on the channels that attach them: one
    /// processor object per channel and processor, initialised with ContextPair{First = the general
    /// settings the common config keeps for the processor, Second = the channel's settings for it};
    /// the events it generates go to the server's event flow. A processor starts the plug-in's client
    /// itself (shared by the channels with equal general settings); Stop disposes the processors.
    /// </summary>
    public class EventProcessorHost : IDisposable
    {
        private readonly ComponentLogger _log = Logger.GetLogger("Plugins");
        private readonly PluginRegistry _registry;
        private readonly PluginEventSink _sink;
        private readonly Dictionary<Tuple<Guid, Guid>, EventProcessor> _processors = new Dictionary<Tuple<Guid, Guid>, EventProcessor>();

        public EventProcessorHost(PluginRegistry registry, PluginEventSink sink)
        {
            _registry = registry;
            _sink = sink;
        }

        /// <summary>
        /// Starts (or re-starts) the processor on the channel; the settings are the objects or the
        /// bytes the config keeps for them. A processor no plug-in registered is refused.
        /// </summary>
        public void Start(Guid channelId, Guid processorId, object generalSettings, object channelSettings)
        {
            var type = _registry.FindType(_registry.EventProcessorTypes, processorId);
            if (type == null)
                throw new InvalidOperationException($"No registered event processor {processorId} for channel {channelId}");

            Stop(channelId, processorId);
            var processor = (EventProcessor)Activator.CreateInstance(type, true);
            processor.GenerateEvent = (rawEvent, alarm) => _sink(channelId, rawEvent, alarm);
            processor.Initialize(new ContextPair { First = Settings(generalSettings), Second = Settings(channelSettings) });
            lock (_processors)
                _processors[Tuple.Create(channelId, processorId)] = processor;
            _log.Info($"Event processor {type.Name} started on channel {channelId}");
        }

        /// <summary>Whether a processor of the given id runs on the channel.</summary>
        public bool IsRunning(Guid channelId, Guid processorId)
        {
            lock (_processors)
                return _processors.ContainsKey(Tuple.Create(channelId, processorId));
        }

        public void Stop(Guid channelId, Guid processorId)
        {
            EventProcessor processor;
            lock (_processors)
            {
                var key = Tuple.Create(channelId, processorId);
                if (!_processors.TryGetValue(key, out processor))
                    return;
                _processors.Remove(key);
            }
            Dispose(processor);
        }

        private static object Settings(object settings) => settings is byte[] bytes ? SerializationHelper.Deserialize(bytes) : settings;

        private void Dispose(EventProcessor processor)
        {
            try
            {
                processor.Dispose();
                _log.Info($"Event processor {processor.GetType().Name} stopped");
            }
            catch (Exception e)
            {
                _log.Error(e, $"Event processor {processor.GetType().Name} failed to stop");
            }
        }

        public void Dispose()
        {
            List<EventProcessor> processors;
            lock (_processors)
            {
                processors = _processors.Values.ToList();
                _processors.Clear();
            }
            foreach (var processor in processors)
                Dispose(processor);
        }
    }
}
