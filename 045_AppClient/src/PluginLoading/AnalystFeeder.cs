using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using AppServices;
using CommonTools.DataQueue;
using MelteRo.Providing;
using Gardalor.PluginHosting;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// Runs the registered analysts on the channels whose settings name them: one analyst object
    /// per channel and analyst, fed each frame of its channel with the frame's detected objects;
    /// the events they raise go to the server's event flow. An asynchronous analyst gets its
    /// frames through an analyser queue on its own thread; when it falls behind, the oldest
    /// frames are dropped.
    /// </summary>
    public class AnalystFeeder : IDisposable
    {
        /// <summary>
        /// About one second of video.
        /// </summary>
        public const int MaxQueuedFrames = 25;

        private readonly Dictionary<RealTimeFrameProviderPlugin, DataQueue<Tuple<FrameEvent, FrameData>>> _queues = new Dictionary<RealTimeFrameProviderPlugin, DataQueue<Tuple<FrameEvent, FrameData>>>();
        private readonly List<Thread> _workers = new List<Thread>();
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
                if (analyst.IsAsynchronous())
                    StartWorker(analyst, type.Name);
            }
        }

        private void StartWorker(RealTimeFrameProviderPlugin analyst, string name)
        {
            var queue = new DataQueue<Tuple<FrameEvent, FrameData>>(MaxQueuedFrames) { IsAnalyserQueue = true };
            _queues[analyst] = queue;
            var worker = new Thread(() =>
            {
                while (!queue.IsDisposed)
                {
                    var frame = queue.Dequeue(100);
                    if (frame == null)
                        continue;
                    try
                    {
                        analyst.ProcessFrame(frame.Item1, frame.Item2, new ProducedEvents());
                    }
                    catch (Exception e)
                    {
                        Logger.GetLogger("Plugins").Error(e, $"Analyst {name} failed on a frame of channel {frame.Item1.ChannelId}");
                    }
                }
            }) { IsBackground = true, Name = "Analyst " + name };
            _workers.Add(worker);
            worker.Start();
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
            {
                if (_queues.TryGetValue(analyst, out var queue))
                    queue.Enqueue(Tuple.Create(new FrameEvent(channelId, time), new FrameData(items)));
                else
                    analyst.ProcessFrame(new FrameEvent(channelId, time), new FrameData(items), produced);
            }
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
            foreach (var queue in _queues.Values)
                queue.Dispose();
            foreach (var worker in _workers)
                worker.Join();
            _queues.Clear();
            _workers.Clear();
            foreach (var analyst in _byChannel.Values.SelectMany(a => a))
                analyst.Dispose();
            _byChannel.Clear();
        }
    }
}
