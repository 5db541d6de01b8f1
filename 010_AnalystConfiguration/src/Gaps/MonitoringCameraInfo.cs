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

        public MonitoringCameraInfo(object name, object ip, object id)
        {
            Name = name;
            Ip = ip;
            Id = id;
        }

        public object Name { get; set; }
        public object Ip { get; set; }
        public object Id { get; set; }

    }
}
