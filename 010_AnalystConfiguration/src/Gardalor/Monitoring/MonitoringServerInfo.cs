using System;
using System.Collections.Generic;

namespace Gardalor.Monitoring
{
    [Serializable]

    public class MonitoringServerInfo
    {
        public MonitoringServerInfo()
        {
        }

        public MonitoringServerInfo(dynamic name, dynamic getServerUrl, dynamic id, List<MonitoringCameraInfo> cameraInfos)
        {
            Name = name;
            GetServerUrl = getServerUrl;
            Id = id;
            CameraInfos = cameraInfos;
        }

        public dynamic Name { get; set; }
        public dynamic GetServerUrl { get; set; }
        public dynamic Id { get; set; }
        public List<MonitoringCameraInfo> CameraInfos { get; set; }

    }
}
