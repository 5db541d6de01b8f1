/*
 * Handles one client's attach, detach and heartbeat commands against a session store keyed by
 * decoding mode and source id. When no session exists for a key, attach gets a raw-frames provider
 * and creates a session. The provider comes from the optional cache, or else is a new
 * shared-memory provider whose id and subscribers this client records as owned. Detach closes a
 * session when its capacity is zero or the client's last owned subscriber leaves. Dispose removes
 * every subscriber still tracked and closes the sessions still owned.
 */
using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Decoders.DecodingServer.Common.SharedMemory;
using Gardalor.DecodingProviding;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;

namespace FrameDecoding
{
    internal class ClientCommandsProcessor : IDisposable
    {
        private readonly ISessionFactory channelsStorage;

        private readonly ISharedMemoryFactory sharedMemoryBuffersFactory;

        private readonly FrameGeometry.IErrorsLogger errorsLogger;

        private readonly Guid clientId;

        private readonly SupportServices.IRawFramesCache rawFramesCache;

        /// <summary>
        /// Holds an Environment.TickCount value, set at construction, on each successful attach and
        /// on each heartbeat; being an int, it wraps around.
        /// </summary>
        private int lastActivityTick;

        /// <summary>
        /// Latest channel per subscriber; Dispose walks it to remove each subscriber.
        /// </summary>
        private readonly Dictionary<Guid, ChannelReaderKey> subscriberChannels = new Dictionary<Guid, ChannelReaderKey>();

        /// <summary>
        /// Only for channels whose provider this client created: the subscribers attached there.
        /// Its keys are the sessions Dispose closes.
        /// </summary>
        private readonly Dictionary<ChannelReaderKey, List<Guid>> ownedChannelSubscribers = new Dictionary<ChannelReaderKey, List<Guid>>();

        /// <summary>
        /// Provider id per owned channel, returned in attach responses.
        /// </summary>
        private readonly Dictionary<ChannelReaderKey, Guid> ownedChannelProviders = new Dictionary<ChannelReaderKey, Guid>();

        public ClientCommandsProcessor(Guid clientId, ISessionFactory channelsStorage, ISharedMemoryFactory sharedMemoryBuffersFactory, FrameGeometry.IErrorsLogger errorsLogger, SupportServices.IRawFramesCache rawFramesCache = null)
        {
            // Every dependency except rawFramesCache is required, and an empty client id is
            // rejected.
            if (clientId == Guid.Empty)
            {
                throw new ArgumentException("clientId");
            }
            if (sharedMemoryBuffersFactory == null)
            {
                throw new ArgumentNullException("sharedMemoryBuffersFactory");
            }
            if (channelsStorage == null)
            {
                throw new ArgumentNullException("channelsStorage");
            }
            if (errorsLogger == null)
            {
                throw new ArgumentNullException("errorsLogger");
            }
            this.clientId = clientId;
            this.channelsStorage = channelsStorage;
            this.sharedMemoryBuffersFactory = sharedMemoryBuffersFactory;
            this.errorsLogger = errorsLogger;
            this.rawFramesCache = rawFramesCache;
            SetLastActivityTick(Environment.TickCount);
        }

        public AttachSubscriberResponse AttachSubscriber(AttachSubscriberCommand command)
        {
            SubscriptionParameters subscriptionParameters = command.GetSubscriptionParameters();
            // Throws before any session or map is touched.
            ValidateSubscriptionParameters(subscriptionParameters);
            Guid subscriberId = subscriptionParameters.GetSubscriber().Id;
            ChannelReaderKey channelKey = new ChannelReaderKey(subscriptionParameters.GetDecodingMode(), subscriptionParameters.GetSourceId());
            // A null result is taken to mean no session exists yet for this key.
            IStreamSession session = channelsStorage.CreateSessionForRequest(channelKey);
            Guid providerId = Guid.Empty;
            if (session == null)
            {
                IRawFramesProvider rawFramesProvider = null;
                // The cache is tried first. Only when there is no cache, or it has no provider for
                // the source, does the client create and own a provider. A cached provider leaves
                // providerId as Guid.Empty and records no ownership, so Detach then closes only
                // when Capacity is 0.
                if (rawFramesCache != null)
                {
                    rawFramesProvider = rawFramesCache.GetProvider(subscriptionParameters.GetSourceId());
                }
                if (rawFramesProvider == null)
                {
                    providerId = Guid.NewGuid();
                    rawFramesProvider = new SharedMemoryRawFramesProvider(subscriptionParameters.GetSourceId(), providerId, 262144, sharedMemoryBuffersFactory, errorsLogger);
                    ownedChannelProviders[channelKey] = providerId;
                    ownedChannelSubscribers[channelKey] = new List<Guid> { subscriberId };
                }
                session = channelsStorage.CreateSession(subscriptionParameters, rawFramesProvider);
                // Any state change disposes the provider if it is a SharedMemoryRawFramesProvider;
                // providers of other types are left alone.
                session.StateChanged += delegate
                {
                    (rawFramesProvider as SharedMemoryRawFramesProvider)?.Dispose();
                };
            }
            else
            {
                // Drops any earlier stream of the same subscriber before OpenStream below.
                session.RemoveSubscriber(subscriberId);
                // On a non-owned channel, TryGetValue leaves providerId as Guid.Empty. On an owned
                // one, it picks up the recorded id for the response, and the subscriber is added
                // only if not already listed.
                if (ownedChannelProviders.TryGetValue(channelKey, out providerId) && !ownedChannelSubscribers[channelKey].Contains(subscriberId))
                {
                    ownedChannelSubscribers[channelKey].Add(subscriberId);
                }
            }
            // Overwritten, so only the subscriber's most recent channel is remembered.
            subscriberChannels[subscriberId] = channelKey;
            // Both paths, new or existing session, open the stream here.
            SubscriptionHandle subscription = session.OpenStream(subscriptionParameters);
            SetLastActivityTick(Environment.TickCount);
            return new AttachSubscriberResponse(command.GetRequestId(), providerId, subscription.Id, subscription.BufferCount);
        }

        public DetachSubscriberResponse DetachSubscriber(DetachSubscriberCommand command)
        {
            ChannelReaderKey channelKey = new ChannelReaderKey(command.GetDecodingMode(), command.GetSourceId());
            IStreamSession session = channelsStorage.CreateSessionForRequest(channelKey);
            // With no session there is nothing to remove: Guid.Empty in the response marks that,
            // and the local maps stay untouched.
            if (session == null)
            {
                return new DetachSubscriberResponse(command.GetRequestId(), Guid.Empty);
            }
            session.RemoveSubscriber(command.GetSubscriberId());
            // Removed by subscriber id alone, whatever channel was recorded for it.
            subscriberChannels.Remove(command.GetSubscriberId());
            bool lastOwnedSubscriber = false;
            if (ownedChannelSubscribers.TryGetValue(channelKey, out List<Guid> subscribers))
            {
                subscribers.Remove(command.GetSubscriberId());
                if (subscribers.Count == 0)
                {
                    ownedChannelSubscribers.Remove(channelKey);
                    lastOwnedSubscriber = true;
                }
            }
            // The non-short-circuit | evaluates both sides. Example: owned channel with
            // subscribers A and B; detaching A leaves [B] and keeps the session open unless
            // Capacity is 0; detaching B empties the list, so the session closes and the provider
            // id is forgotten.
            if (session.Capacity == 0 | lastOwnedSubscriber)
            {
                channelsStorage.CloseSession(channelKey);
                ownedChannelProviders.Remove(channelKey);
            }
            return new DetachSubscriberResponse(command.GetRequestId(), command.GetSubscriberId());
        }

        public HeartbeatResponse Heartbeat(HeartbeatCommand command)
        {
            SetLastActivityTick(Environment.TickCount);
            return new HeartbeatResponse(command.GetRequestId());
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Guid GetClientId()
        {
            return clientId;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetLastActivityTick()
        {
            return lastActivityTick;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetLastActivityTick(int tick)
        {
            lastActivityTick = tick;
        }

        public void Dispose()
        {
            // Each removal has its own try, so one failure does not stop the rest.
            foreach (KeyValuePair<Guid, ChannelReaderKey> current in subscriberChannels)
            {
                try
                {
                    channelsStorage.CreateSessionForRequest(current.Value)?.RemoveSubscriber(current.Key);
                }
                catch (Exception exception)
                {
                    errorsLogger.LogWarning(exception, "ClientCommandsProcessor->Dispose->frameDecodingChannel?.RemoveSubcriber");
                }
            }
            // Lists that emptied in Detach were already removed, so only channels still holding
            // owned subscribers are closed here.
            foreach (ChannelReaderKey key in ownedChannelSubscribers.Keys)
            {
                try
                {
                    channelsStorage.CloseSession(key);
                }
                catch (Exception exception2)
                {
                    errorsLogger.LogWarning(exception2, "ClientCommandsProcessor->Dispose->frameDecodingChannel?.RemoveSubcriber");
                }
            }
            // After clearing, a repeated Dispose loops over empty maps and does nothing.
            subscriberChannels.Clear();
            ownedChannelSubscribers.Clear();
            ownedChannelProviders.Clear();
        }

        /// <summary>
        /// Each check reaches one level deeper only after the level above is known non-null; a
        /// scaled size of zero passes, and only negative sizes fail.
        /// </summary>
        private static void ValidateSubscriptionParameters(SubscriptionParameters subscriptionParameters)
        {
            if (subscriptionParameters == null)
            {
                throw new ArgumentNullException("subscriptionParameters");
            }
            if (subscriptionParameters.GetSubscriber() == null)
            {
                throw new ArgumentException("attachSubscriberCommand: Subscriber is null");
            }
            if (subscriptionParameters.GetSubscriber().DecParams == null)
            {
                throw new ArgumentException("attachSubscriberCommand: DecParams is null");
            }
            if (subscriptionParameters.GetSubscriber().DecParams.PostDecodingParameters == null)
            {
                throw new ArgumentException("attachSubscriberCommand: PostDecodingParameters is null");
            }
            if (subscriptionParameters.GetSubscriber().DecParams.PostDecodingParameters.ScaledWidth < 0 || subscriptionParameters.GetSubscriber().DecParams.PostDecodingParameters.ScaledHeight < 0)
            {
                throw new ArgumentException("attachSubscriberCommand: PostDecodingParameters size is invalid");
            }
        }
    }
}
