using System;
using System.Collections.Generic;

namespace Gardalor.Monitoring
{
    [Serializable]

    public class MonitoringStructureInfo
    {
        public MonitoringStructureInfo()
        {
        }

        public MonitoringStructureInfo(object id, List<MonitoringServerInfo> list)
        {
            Id = id;
            List = list;
        }

        public object Id { get; set; }
        public List<MonitoringServerInfo> List { get; set; }

        // <gen>
        public List<object> Servers { get; set; }
        // </gen>
    }
}
