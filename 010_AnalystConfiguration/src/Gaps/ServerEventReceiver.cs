using Gardalor.RealTimeFrameProviding;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ServerEventReceiver
    {
        // <gen>
        public void GenerateEvent(CoreEvent coreEvent) { throw new NotImplementedException(); }
        // </gen>
    }
}
