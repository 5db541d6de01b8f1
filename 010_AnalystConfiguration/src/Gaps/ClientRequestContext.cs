using AnalystConfiguration;
using Gardalor.ConfigProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ClientRequestContext
    {
        // <gen>
        public object GetResponseTarget() { throw new NotImplementedException(); }
        public TimeSynchronizer GetTimeService() { throw new NotImplementedException(); }
        public IHostInfoProvider GetHostInfoProvider() { throw new NotImplementedException(); }
        // </gen>
    }
}
