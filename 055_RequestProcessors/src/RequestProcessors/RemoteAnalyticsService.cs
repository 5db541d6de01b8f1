/*
 * Keeps one remote analyser per real-time camera channel, created through the channel resolver
 * when a channel starts and stopped when the channel is removed. Start subscribes to the
 * provider's channel events and launches a loop that drains the start queue. Stop cancels that
 * loop, unsubscribes, stops every analyser and empties the map. A feature switch decides whether a
 * start goes through the queue, where channels are handled one at a time, or runs as its own task.
 * The event handlers, the queue loop and TryGetAnalyser share the analyser map, which is a
 * concurrent dictionary.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util.TaskUtility;
using Logging;
using ServerCore;
using static ServerCore.LoggerFactory;

namespace RequestProcessors
{
    class RemoteAnalyticsService : RemoteAnalyticsServiceBase, IAnalyticsLifecycle
    {
        readonly IRtChannelsProvider channelsProvider;

        readonly AnalyticsSessionProvider sessionProvider;

        readonly ISecChannelResolver secChannelResolver;

        readonly ICommonConfigReader configReader;

        readonly ApiClientFactory apiClientFactory;

        CancellationTokenSource cancellation;

        readonly ConcurrentDictionary<Guid, AnalyserBase> analysers = new ConcurrentDictionary<Guid, AnalyserBase>();

        readonly AsyncDataQueue<Guid> startQueue = new AsyncDataQueue<Guid>(1000, false, false);

        public RemoteAnalyticsService(IRtChannelsProvider channelsProvider, AnalyticsSessionProvider sessionProvider, ISecChannelResolver secChannelResolver, ICommonConfigReader configReader, ApiClientFactory apiClientFactory)
        {
            this.channelsProvider = channelsProvider;
            this.sessionProvider = sessionProvider;
            this.secChannelResolver = secChannelResolver;
            this.configReader = configReader;
            this.apiClientFactory = apiClientFactory;
        }

        /// <summary>
        /// Both event handlers and Stop return at once while this is true.
        /// </summary>
        bool IsDisabled() => apiClientFactory.IsAnalyticsServer();

        public override void Start()
        {
            cancellation = new CancellationTokenSource();
            channelsProvider.RtChannelStarted += OnChannelStarted;
            channelsProvider.RtChannelRemoved += OnChannelRemoved;

            var token = cancellation.Token;

            async Task RunAsync()
            {
                await ProcessStartQueueAsync(token);
            }

            // The loop runs until the token captured above is cancelled by Stop.
            TaskLauncher.LaunchTask(RunAsync, "Exception during task execution");
        }

        public override void Stop()
        {
            if(IsDisabled())
            {
                return;
            }

            cancellation?.Cancel();
            channelsProvider.RtChannelStarted -= OnChannelStarted;
            channelsProvider.RtChannelRemoved -= OnChannelRemoved;

            // Waits at most 30 seconds for the analysers to stop; the map is cleared afterwards
            // whether or not they finished.
            Task.Run(StopAllChannelsAsync).Wait(30000);

            analysers.Clear();
        }

        public override bool TryGetAnalyser(Guid channelId, out AnalyserBase analyser) => analysers.TryGetValue(channelId, out analyser);

        void OnChannelStarted(Guid channelId)
        {
            async Task RunAsync()
            {
                await StartAnalyticsAsync(channelId);
            }

            if(IsDisabled())
            {
                return;
            }

            // Queued starts are awaited one after another by ProcessStartQueueAsync, while the
            // other branch starts each channel concurrently in its own task.
            if (AnalyticsFeatureSwitch.IsQueuedAnalyticsStart())
            {
                EnqueueStart(channelId);
            }
            else
            {
                TaskLauncher.LaunchTask(RunAsync, "Exception during task execution");
            }
        }

        void EnqueueStart(Guid channelId)
        {
            startQueue.Enqueue(channelId);
            // Each time the flag is found set after an enqueue, the error goes to two logs and the
            // flag is cleared.
            if (startQueue.Overload)
            {
                LogError("Cloud start queue for remote analytics is overloaded. (0E5671A6-2805-4D7C-9339-3068B4896A9E)");
                AnalyticsLoggers.archiveServerLog.JKJ57BlyxgT("Cloud start queue for remote analytics is overloaded. (0E5671A6-2805-4D7C-9339-3068B4896A9E)");
                startQueue.ClearOverloadFlag();
            }
        }

        void OnChannelRemoved(Guid channelId)
        {
            if (IsDisabled())
            {
                return;
            }

            // The analyser leaves the map before its stop finishes, so TryGetAnalyser no longer
            // returns it while it is stopping in the background.
            analysers.TryRemove(channelId, out var channel);
            if (channel != null)
            {
                async Task StopAsync()
                {
                    await channel.StopRemoteAnalysisAsync();
                }

                TaskLauncher.LaunchTask(StopAsync, "Exception during task execution");
            }
        }

        async Task ProcessStartQueueAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                var channelId = await startQueue.DequeueAsync(token);
                await StartAnalyticsAsync(channelId);
            }
        }

        async Task StartAnalyticsAsync(Guid channelId)
        {
            try
            {
                // A channel the provider does not know, or whose definition is not a SecChannel,
                // is skipped.
                if (!(channelsProvider.GetRealTimeCameraChannel(channelId)?.ChDef is SecChannel secChannel))
                {
                    return;
                }

                var session = sessionProvider.FindSession(channelId, true, false, false);
                // Because && binds tighter than ||, a session with no analysts still proceeds when
                // the motion detector is enabled; only a missing session, or no analysts with the
                // detector off, returns.
                if (session == null || !session.GetAnalysts().Any() && !secChannel.IsMotionDetectorEnabled)
                {
                    return;
                }

                // The old analyser is removed and its stop launched without awaiting, before any
                // replacement is made.
                if (analysers.ContainsKey(channelId))
                {
                    OnChannelRemoved(channelId);
                }

                // This runs after the removal above, so a channel no longer bound to a remote
                // analytics server keeps no analyser.
                if (!configReader.GetCommonConfig().TryGetBindings(channelId).IsUseRemoteVideoAnalyticsServer())
                {
                    return;
                }

                var analyser = secChannelResolver.ResolveSecChannel(secChannel);
                // Stored before starting, so TryGetAnalyser sees it during startup; if the start
                // throws, the catch only logs and the entry stays in the map.
                analysers[channelId] = analyser;
                await analyser.StartRemoteAnalysisAsync();
            }
            catch (Exception ex)
            {
                AnalyticsLoggers.archiveServerLog.f9y57Vlv7Ml(ex, $"[{channelId}] Error when starting remote video analytics by chamber");
            }
        }

        async Task StopAllChannelsAsync()
        {
            // Analysers are stopped sequentially, each awaited before the next.
            foreach (var analyser in analysers.Values)
            {
                await analyser.StopRemoteAnalysisAsync();
            }
        }
    }
}
