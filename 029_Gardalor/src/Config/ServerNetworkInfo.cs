using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.Videowall
{
    [Serializable]

    public class ServerNetworkInfo
    {
        // <gen>
        public string Ip { get; set; }
        public int Port { get; set; }
        public int SslPort { get; set; }
        public string ExternalIp { get; set; }
        public int ExternalPort { get; set; }
        public int ExternalSslPort { get; set; }
        // </gen>
    }
}
