using Gardalor.Network;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class NetworkProtocolProvider
    {
        // <gen>
        public static dynamic GetProtocol() { throw new NotImplementedException(); }
        public static NetworkProtocol GetNetworkProtocol() { throw new NotImplementedException(); }
        // </gen>
    }
}
