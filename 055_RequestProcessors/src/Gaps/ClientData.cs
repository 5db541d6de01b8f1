using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using ServerCore;
using System;

namespace Logging
{
    /// <summary>
    /// The connected client of a request: its address and port, its id, and the address as it is
    /// written in events (KYi3fsycUEY).
    /// </summary>
    [Serializable]
    public class ClientData
    {
        public ClientData()
        {
        }

        public ClientData(string clientIp, int clientPort, Guid clientId)
        {
            ClientIp = clientIp;
            ClientPort = clientPort;
            ClientId = clientId;
        }

        public Guid ClientId { get; set; }
        public string ClientIp { get; set; }
        public int ClientPort { get; set; }
        /// <summary>What network the client reaches the server over (set by the network layer).</summary>
        public ServerCore.NetworkType NetworkType { get; set; }
        public string ClientAddress => ClientIp;
        public string KYi3fsycUEY => ClientIp;
    }
}
