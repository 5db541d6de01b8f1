/*
 * An immutable record of one event subscription: the query and channel it belongs to, the
 * background service that delivers its events, the caller's credentials, and whether the channel
 * is remote.
 */
using System;
using Gardalor;

namespace RequestProcessors
{
    // Подписка на события канала
    internal class EventSubscription
    {
        public EventSubscription(Guid queryId, Guid channelId, IBackgroundService receiver, AuthInfo authInfo, bool isRemote)
        {
            QueryId = queryId;
            ChannelId = channelId;
            Receiver = receiver;
            AuthInfo = authInfo;
            IsRemote = isRemote;
        }

        public Guid QueryId { get; }

        public Guid ChannelId { get; }

        public IBackgroundService Receiver { get; }

        public AuthInfo AuthInfo { get; }

        public bool IsRemote { get; }
    }
}
