using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class CoreEventPublisher
    {
        // <gen>
        /// <summary>Publishes an event the server raises itself (a system event) to the server's event subscribers.</summary>
        public void Publish(object @event)
        {
            ChannelEventPublisher.Publish(Gardalor.RealTimeFrameProviding.CoreEvent.CreateSystemEvent((Gardalor.RealTimeFrameProviding.RawEvent)@event, EventInitiatorFactory.CreateSystemInitiator(Gardalor.SystemInitiatorTypes.Server)));
        }
        // </gen>
    }
}
