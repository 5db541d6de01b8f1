using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class TimedServersConnectionsInfo
    {
        public TimedServersConnectionsInfo()
        {
        }

        public TimedServersConnectionsInfo(dynamic lastConnections, DateTime utcNow)
        {
            LastConnections = lastConnections;
            UtcNow = utcNow;
        }

        public dynamic LastConnections { get; set; }
        public DateTime UtcNow { get; set; }

    }
}
