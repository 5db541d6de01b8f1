using Gardalor.Network;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class NetworkProtocolProvider
    {
        /// <summary>The protocol this server talks to other servers in: plain HTTP (no certificate is set up here).</summary>
        public static NetworkProtocol GetProtocol() => GetNetworkProtocol();
        public static NetworkProtocol GetNetworkProtocol() => NetworkProtocol.Http;
    }
}
