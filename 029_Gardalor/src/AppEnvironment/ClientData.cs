using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    /// <summary>
    /// The connected client of a request: its address and port, its id, who signed in from it, the
    /// network it reaches the server over, and the address as it is written in events (KYi3fsycUEY).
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

        public Guid Id { get; set; }
        public string Host { get; set; }
        public string Login { get; set; }
        public dynamic ClientInfo { get; set; }
        public Guid UserId { get; set; }

        public Guid ClientId { get; set; }
        public string ClientIp { get; set; }
        public int ClientPort { get; set; }
        /// <summary>What network the client reaches the server over (set by the network layer).</summary>
        public NetworkType NetworkType { get; set; }
        public string ClientAddress => ClientIp ?? Host;
        public string KYi3fsycUEY => ClientAddress;
        public int dZd3fXIVXsm => ClientPort;
        /// <summary>The client's code as the network layer set it (0 when it set none).</summary>
        public int mu43ftOjHFE { get; set; }
    }
}
