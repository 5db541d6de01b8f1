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

        public TimedServersConnectionsInfo(object lastConnections, DateTime utcNow)
        {
            LastConnections = lastConnections;
            UtcNow = utcNow;
        }

        public object LastConnections { get; set; }
        public DateTime UtcNow { get; set; }

    }
}
