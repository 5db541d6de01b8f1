using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class RemoteClientInfo
    {
        public RemoteClientInfo()
        {
        }

        public RemoteClientInfo(object activeGridMode, object monitoringGridInfo, object remoteClientInfo, object userRights)
        {
            ActiveGridMode = activeGridMode;
            MonitoringGridInfo = monitoringGridInfo;
            ClientInfo = remoteClientInfo;
            UserRights = userRights;
        }

        public object ActiveGridMode { get; set; }
        public object MonitoringGridInfo { get; set; }
        public object ClientInfo { get; set; }
        public object UserRights { get; set; }

        // <gen>
        public RemoteConnectionInfo RemoteConnectionInfo { get; set; }
        public MonitorInfo MonitorInfo { get; set; }
        // </gen>
    }
}
