using AnalystConfiguration;
using Gardalor.ConfigProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ClientRequestContext
    {
        public dynamic GetResponseTarget() { throw new NotImplementedException(); }
        /// <summary>The server clock the time sync sets (the same clock shift the settime command sets).</summary>
        public ITimeSource GetTimeService() => new ServerClock();
        public IHostInfoProvider GetHostInfoProvider() => new HostInfo();

        private class ServerClock : ITimeSource
        {
            public void SetUtcTime(dynamic averageDateTimeOfServer) => AnalystRegistry.GetServices().GetClockShiftStorage().ForceSetTime((DateTime)averageDateTimeOfServer);
        }

        /// <summary>This machine's platform information (029 PlatformInformation carries no fields).</summary>
        private class HostInfo : IHostInfoProvider
        {
            public Gardalor.ClientServer.PlatformInformation GetPlatformInformation() => new Gardalor.ClientServer.PlatformInformation();
            public Gardalor.ClientServer.PlatformInformation CreatePlatformInformation() => new Gardalor.ClientServer.PlatformInformation();
        }
    }
}
