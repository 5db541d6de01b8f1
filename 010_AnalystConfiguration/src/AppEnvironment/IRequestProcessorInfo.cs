using Gardalor.RealTimeFrameProviding;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface IRequestProcessorInfo
    {
        string GetRemoteIp();
        Guid GetClientId();
        void SendEventSafe(CoreEvent commandEvent);
        dynamic GetMonitorInfo();
    }
}
