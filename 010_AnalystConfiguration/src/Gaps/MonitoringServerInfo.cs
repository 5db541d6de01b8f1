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

        public MonitoringServerInfo(object name, object getServerUrl, object id, List<MonitoringCameraInfo> cameraInfos)
        {
            Name = name;
            GetServerUrl = getServerUrl;
            Id = id;
            CameraInfos = cameraInfos;
        }

        public object Name { get; set; }
        public object GetServerUrl { get; set; }
        public object Id { get; set; }
        public List<MonitoringCameraInfo> CameraInfos { get; set; }

    }
}
