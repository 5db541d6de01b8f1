using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]

    public class ConnectedClientInfo
    {
        public ConnectedClientInfo()
        {
        }

        public ConnectedClientInfo(object ipAddress, object displayName, object clientId, object clientType)
        {
            IpAddress = ipAddress;
            DisplayName = displayName;
            ClientId = clientId;
            ClientType = clientType;
        }

        public object IpAddress { get; set; }
        public object DisplayName { get; set; }
        public object ClientId { get; set; }
        public object ClientType { get; set; }

    }
}
