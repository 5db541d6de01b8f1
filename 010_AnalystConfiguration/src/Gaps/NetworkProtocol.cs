using System;
using System.Collections.Generic;

namespace Gardalor.Network
{
    [Serializable]

    public class NetworkProtocol
    {
        // <gen>
        public static NetworkProtocol Tcp { get; set; }
        public static object Secure { get; set; }
        public static object Plain { get; set; }
        public static object NetTcpSslTransportSecured { get; set; }
        public static object Http { get; set; }
        public static object Https { get; set; }
        // </gen>
    }
}
