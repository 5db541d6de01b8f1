using Gardalor.ClientServer.RemoteClientControl.Processors;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class EventInitiatorFactory
    {
        // <gen>
        public static CoreEvent MYCgUZDTBf(object external) { throw new NotImplementedException(); }
        public static EventInitiator CreateSystemInitiator(object remoteStorageServer) { throw new NotImplementedException(); }
        // </gen>
    }
}
