/*
 * Keeps one event receiver per query id and funnels events from all receivers into one bounded
 * queue, which GetSessionAsync reads. CanViewArchive creates and starts a receiver, remote when
 * debug is set and local otherwise, and records it as an EventSubscription. IsAuthorized removes
 * that subscription and stops and disposes its receiver. When the provider reports an added
 * real-time channel, every subscription on that channel is torn down and rebuilt from its stored
 * parameters.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    internal class RealTimeChannelManager : IAuthorizedEventSource, IAnalyticsLifecycle, IDisposable
    {
        private readonly IRtChannelsProvider _mChannelsProvider;
        private readonly GatewayLocator _mConnectionParams;
        private readonly ConcurrentDictionary<Guid, EventSubscription> _mSubscriptionSet = new ConcurrentDictionary<Guid, EventSubscription>();
        /// <summary>
        /// Shared by every receiver created here, with a capacity of 1000.
        /// </summary>
        private readonly AsyncDataQueue<ChannelEventItem> _mEventParams = new AsyncDataQueue<ChannelEventItem>(1000, false, false);

        public RealTimeChannelManager(IRtChannelsProvider provider, ApiClientFactory worker)
        {
            _mChannelsProvider = provider;
            _mChannelsProvider.RtChannelAdded += OnRtChannelAdded;
            _mConnectionParams = worker.GetGatewayLocator();
        }

        public void Dispose()
        {
            _mChannelsProvider.RtChannelAdded -= OnRtChannelAdded;
            // IsAuthorized stops and disposes each remaining receiver; Keys is a snapshot, so
            // removing entries inside the loop is allowed.
            foreach (var id in _mSubscriptionSet.Keys)
            {
                IsAuthorized(id);
            }
            _mEventParams.Dispose();
        }

        public async Task<ChannelEventItem> GetSessionAsync(CancellationToken token)
        {
            // Null items are skipped; null is returned only when the token is seen as cancelled at
            // the loop check.
            while (!token.IsCancellationRequested)
            {
                var item = await _mEventParams.DequeueAsync(token);
                if (item != null)
                    return item;
            }

            return null;
        }

        public bool CanViewArchive(Guid id, Guid channelId, AuthInfo loginInfo, bool debug)
        {
            try
            {
                // An id already present returns false and leaves its existing receiver running.
                if (_mSubscriptionSet.ContainsKey(id))
                    return false;

                var subscription = CreateReceiver(id, channelId, loginInfo, debug);
                // Started before being recorded: if Start throws, nothing is stored and the call
                // logs and returns false.
                subscription.Start();
                _mSubscriptionSet[id] = new EventSubscription(id, channelId, subscription, loginInfo, debug);
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.LogError(ex, "Error on subscribe events");
                return false;
            }
        }

        public bool IsAuthorized(Guid id)
        {
            try
            {
                // TryRemove lets only one caller stop and dispose a given receiver; an unknown id
                // returns false.
                if (!_mSubscriptionSet.TryRemove(id, out var subcription))
                    return false;
                subcription.Receiver.Stop();
                subcription.Receiver.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.LogError(ex, "Error on subscribe events");
                return false;
            }
        }

        public IEnumerable<EventSubscription> GetAuthorizedChannels()
        {
            return _mSubscriptionSet.Values.ToList();
        }

        private IBackgroundService CreateReceiver(Guid id, Guid channelId, AuthInfo loginInfo, bool debug)
        {
            if (debug)
            {
                return new RemoteCameraEventReceiver(_mConnectionParams, _mEventParams, channelId, id, loginInfo);
            }

            var realTimeCameraChannel = _mChannelsProvider.GetRealTimeCameraChannel(channelId);
            return new LocalCameraEventReceiver(id, realTimeCameraChannel, _mEventParams, 1000);
        }

        private void OnRtChannelAdded(Guid id)
        {
            // ToList snapshots the matches because the loop removes and re-adds entries. Removal
            // must come first because CanViewArchive rejects an id that is still present, and
            // IsRemote is passed back as the debug flag.
            foreach (var item in _mSubscriptionSet.Values.Where(x => x.ChannelId == id).ToList())
            {
                IsAuthorized(item.QueryId);
                CanViewArchive(item.QueryId, item.ChannelId, item.AuthInfo, item.IsRemote);
            }
        }
    }
}
