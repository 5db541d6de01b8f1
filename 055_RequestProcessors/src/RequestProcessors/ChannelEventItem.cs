/*
 * Holds a channel id paired with a CoreEvent; RealTimeChannelManager hands a queue of these items
 * to its receivers and reads it through GetSessionAsync.
 */
using System;
using Gardalor.RealTimeFrameProviding;

namespace RequestProcessors
{
    internal class ChannelEventItem
    {
        private readonly Guid _mChannelId;
        private readonly CoreEvent _mEvent;

        public ChannelEventItem(Guid channelId, CoreEvent coreEvent)
        {
            _mChannelId = channelId;
            _mEvent = coreEvent;
        }

        public Guid ChannelId
        {
            get { return _mChannelId; }
        }

        public CoreEvent Event
        {
            get { return _mEvent; }
        }
    }
}
