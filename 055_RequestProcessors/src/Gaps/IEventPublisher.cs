using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.Archiving;
using Logging;
using Gardalor.RealTimeFrameProviding;

namespace ServerCore
{
    /// <summary>Hands an event to the server core, which stores it and sends it to subscribers.</summary>
    public interface IEventPublisher
    {
        void Publish(CoreEvent coreEvent);
        void SendEvent(CoreEvent coreEvent);
        void AddEvent(CoreEvent coreEvent);
        void QHm5RX0OMPB(CoreEvent coreEvent);
    }
}
