using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class CoreEventPublisher
    {
        /// <summary>
        /// Publishes an event to the server's event subscribers: a channel's event as it is made (a user scenario's
        /// activation), a bare event as one the server raises itself (a system event).
        /// </summary>
        public void Publish(object @event)
        {
            ChannelEventPublisher.Publish(@event as Gardalor.RealTimeFrameProviding.CoreEvent ?? Gardalor.RealTimeFrameProviding.CoreEvent.CreateSystemEvent((Gardalor.RealTimeFrameProviding.RawEvent)@event, EventInitiatorFactory.CreateSystemInitiator(Gardalor.SystemInitiatorTypes.Server)));
        }
    }
}
