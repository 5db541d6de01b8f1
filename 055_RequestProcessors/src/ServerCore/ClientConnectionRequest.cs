using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using System;
using System.Net;
using Logging;

namespace ServerCore
{
    /// <summary>
    /// A client program connecting: where from (address or session), its connection number, its own
    /// client id and kind, and the server it was redirected from (empty when none).
    /// </summary>
    [Serializable]
    public class ClientConnectionRequest
    {
        public ClientConnectionRequest(IPEndPoint endPoint, int connectionId, Guid clientId, ClientType clientType, Guid redirectedFromServerId)
        {
            IpAddress = endPoint?.Address.ToString();
            HostName = endPoint?.ToString();
            ConnectionId = connectionId;
            ClientId = clientId;
            ClientType = clientType;
            RedirectedFromServerId = redirectedFromServerId;
        }

        public ClientConnectionRequest(Guid sessionId, int connectionId, Guid clientId, ClientType clientType, Guid redirectedFromServerId)
            : this((IPEndPoint)null, connectionId, clientId, clientType, redirectedFromServerId)
        {
            SessionId = sessionId;
        }

        public string IpAddress { get; set; }
        public string HostName { get; set; }
        public Guid SessionId { get; set; }
        public int ConnectionId { get; set; }
        public ClientType ClientType { get; set; }
        public Guid ClientId { get; set; }
        public Guid RedirectedFromServerId { get; set; }
    }
}
