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

        public MonitoringStructureInfo(dynamic id, List<MonitoringServerInfo> list)
        {
            Id = id;
            List = list;
        }

        public dynamic Id { get; set; }
        public List<MonitoringServerInfo> List { get; set; }

        public List<dynamic> Servers { get; set; }
    }
}
