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
    public partial class AnalystFeeder : IDisposable
    {
        /// <summary>
        /// About one second of video.
        /// </summary>
        public const int MaxQueuedFrames = 25;

        /// <summary>
        /// The analyst base classes the feeder runs; an analyst of none of them is refused.
        /// </summary>
        public static readonly List<IAnalystKind> Kinds = new List<IAnalystKind>
        {
            new FrameProviderAnalysts(),
            new VideoAnalysts(),
            new AnalyticsTaskAnalysts(),
            new DetectionTrackingAnalysts(),
            new InstanceAnalysts(),
            new EventDetectorAnalysts(),
        };

        private readonly Dictionary<IAnalystSession, DataQueue<ChannelAnalysisFrame>> _queues = new Dictionary<IAnalystSession, DataQueue<ChannelAnalysisFrame>>();
        private readonly List<Thread> _workers = new List<Thread>();
        private readonly PluginRegistry _registry;
        private readonly PluginEventSink _sink;
        private readonly Dictionary<Guid, List<IAnalystSession>> _byChannel = new Dictionary<Guid, List<IAnalystSession>>();
        private readonly Dictionary<IAnalystSession, Guid> _analystIds = new Dictionary<IAnalystSession, Guid>();

        public AnalystFeeder(PluginRegistry registry, PluginEventSink sink)
        {
            _registry = registry;
            _sink = sink;
        }

        /// <summary>
        /// Starts a session for each setting; a setting naming no registered analyst, or one of no
        /// kind the feeder runs, is refused.
        /// </summary>
        public void Start(IEnumerable<AnalystChannelSetting> settings)
        {
            foreach (var setting in settings)
            {
                var type = _registry.FindType(_registry.AnalystTypes, setting.AnalystId);
                if (type == null)
                    throw new InvalidOperationException($"No registered analyst {setting.AnalystId} for channel {setting.ChannelId}");
                var kind = Kinds.FirstOrDefault(k => k.Takes(type));
                if (kind == null)
                    throw new InvalidOperationException($"Analyst {type.FullName} is of no kind the server runs");

                var session = kind.Start(type, setting, _sink, _registry);
                lock (_byChannel)
                {
                    if (!_byChannel.TryGetValue(setting.ChannelId, out var sessions))
                        _byChannel[setting.ChannelId] = sessions = new List<IAnalystSession>();
                    sessions.Add(session);
                    _analystIds[session] = setting.AnalystId;
                }
                if (session.IsAsynchronous)
                    StartWorker(session, type.Name);
            }
        }

        private void StartWorker(IAnalystSession session, string name)
        {
            var queue = new DataQueue<ChannelAnalysisFrame>(MaxQueuedFrames) { IsAnalyserQueue = true };
            _queues[session] = queue;
            var worker = new Thread(() =>
            {
                while (!queue.IsDisposed)
                {
                    var frame = queue.Dequeue(100);
                    if (frame != null)
                        Process(session, frame, name);
                }
            }) { IsBackground = true, Name = "Analyst " + name };
            _workers.Add(worker);
            worker.Start();
        }

        private static void Process(IAnalystSession session, ChannelAnalysisFrame frame, string name)
        {
            try
            {
                session.OnFrame(frame);
            }
            catch (Exception e)
            {
                Logger.GetLogger("Plugins").Error(e, $"Analyst {name} failed on a frame of channel {frame.ChannelId}");
            }
        }

        /// <summary>
        /// Gives one frame of a channel, with its detected objects' boxes (normalised 0..1), to
        /// each analyst of that channel.
        /// </summary>
        public void OnFrame(Guid channelId, DateTime time, IEnumerable<Rect> objects)
        {
            OnFrame(new ChannelAnalysisFrame(channelId, time, null, objects.ToList()));
        }

        /// <summary>
        /// Gives one frame of a channel, with its picture and detected objects, to each analyst of
        /// that channel.
        /// </summary>
        public void OnFrame(ChannelAnalysisFrame frame)
        {
            List<IAnalystSession> sessions;
            lock (_byChannel)
            {
                if (!_byChannel.TryGetValue(frame.ChannelId, out sessions))
                    return;
                sessions = sessions.ToList();
            }
            foreach (var session in sessions)
            {
                if (_queues.TryGetValue(session, out var queue))
                    queue.Enqueue(frame);
                else
                    Process(session, frame, session.GetType().Name);
            }
        }

        /// <summary>
        /// Whether any analyst runs on the channel.
        /// </summary>
        public bool HasAnalysts(Guid channelId)
        {
            lock (_byChannel)
                return _byChannel.ContainsKey(channelId);
        }

        /// <summary>
        /// Hands a plug-in command to the analyst's session on the channel (false when that analyst
        /// runs not on it); an analyst that takes no commands throws.
        /// </summary>
        public bool TrySendCommand(Guid channelId, Guid analystId, object command, out object result)
        {
            IAnalystSession session;
            lock (_byChannel)
                session = _byChannel.TryGetValue(channelId, out var sessions) ? sessions.FirstOrDefault(s => _analystIds[s] == analystId) : null;
            result = null;
            if (session == null)
                return false;
            if (!(session is IPluginCommandHandler handler))
                throw new NotSupportedException($"Analyst {analystId} takes no commands");
            result = handler.HandleCommand(command);
            return true;
        }

        /// <summary>
        /// Passes a channel's output through its analysts.
        /// </summary>
        public OutputData PassThroughOutput(Guid channelId, OutputData output)
        {
            lock (_byChannel)
                return _byChannel.TryGetValue(channelId, out var sessions) ? FrameProviderAnalysts.PassThroughOutput(channelId, sessions, output) : output;
        }

        public void Dispose()
        {
            foreach (var queue in _queues.Values)
                queue.Dispose();
            foreach (var worker in _workers)
                worker.Join();
            _queues.Clear();
            _workers.Clear();
            foreach (var session in _byChannel.Values.SelectMany(a => a))
                session.Dispose();
            _byChannel.Clear();
            _analystIds.Clear();
        }
    }
}
