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
        void PublishEvent(CoreEvent coreEvent);
    }
}

namespace ServerCore
{
    /// <summary>IEventPublisher over the running server core: the event goes to the host's events.</summary>
    internal class CoreEventPublisher : IEventPublisher
    {
        public void Publish(CoreEvent coreEvent) => ServerCoreAccessor.GetInstance().PublishCoreEvent(coreEvent);
        public void SendEvent(CoreEvent coreEvent) => Publish(coreEvent);
        public void AddEvent(CoreEvent coreEvent) => Publish(coreEvent);
        public void PublishEvent(CoreEvent coreEvent) => Publish(coreEvent);
    }
}
