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
        public dynamic GetResponseTarget() { throw new NotImplementedException(); }
        public ITimeSource GetTimeService() { throw new NotImplementedException(); }
        public IHostInfoProvider GetHostInfoProvider() { throw new NotImplementedException(); }
        // </gen>
    }
}
