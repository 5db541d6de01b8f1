using Gardalor.ClientServer.RemoteClientControl.Processors;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class EventInitiatorFactory
    {
        /// <summary>The initiator of an event the server raises itself, of the given kind.</summary>
        public static EventInitiator CreateSystemInitiator(Gardalor.SystemInitiatorTypes remoteStorageServer) => new SystemInitiator(remoteStorageServer);
    }
}
