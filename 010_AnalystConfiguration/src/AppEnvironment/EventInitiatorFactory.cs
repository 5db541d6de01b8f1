using Gardalor.ClientServer.RemoteClientControl.Processors;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class EventInitiatorFactory
    {
        /// <summary>The initiator of an event the server raises itself, of the given kind (the form the external-event commands call).</summary>
        public static EventInitiator MYCgUZDTBf(Gardalor.SystemInitiatorTypes external) => CreateSystemInitiator(external);
        public static EventInitiator CreateSystemInitiator(Gardalor.SystemInitiatorTypes remoteStorageServer) => new SystemInitiator(remoteStorageServer);
    }
}
