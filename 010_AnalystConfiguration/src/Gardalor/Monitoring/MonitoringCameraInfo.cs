using System;
using System.Collections.Generic;

namespace Gardalor.Monitoring
{
    [Serializable]

    public class MonitoringCameraInfo
    {
        public MonitoringCameraInfo()
        {
        }

        public MonitoringCameraInfo(dynamic name, dynamic ip, dynamic id)
        {
            Name = name;
            Ip = ip;
            Id = id;
        }

        public dynamic Name { get; set; }
        public dynamic Ip { get; set; }
        public dynamic Id { get; set; }

    }
}
