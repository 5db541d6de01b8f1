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
        public static CoreEvent MYCgUZDTBf(dynamic external) { throw new NotImplementedException(); }
        public static EventInitiator CreateSystemInitiator(dynamic remoteStorageServer) { throw new NotImplementedException(); }
        // </gen>
    }
}
