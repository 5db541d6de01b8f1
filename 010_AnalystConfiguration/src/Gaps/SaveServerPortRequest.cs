using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class SaveServerPortRequest : Gardalor.ClientServer.CommandRequest
    {
        public SaveServerPortRequest()
        {
        }

        public SaveServerPortRequest(ServerUrls _serverUrls, Guid serverId, object getHttpPort, object getHttpsPort, AuthInfo _authInfo)
        {
            _serverUrls = _serverUrls;
            ServerId = serverId;
            GetHttpPort = getHttpPort;
            GetHttpsPort = getHttpsPort;
            _authInfo = _authInfo;
        }

        public ServerUrls _serverUrls { get; set; }
        public Guid ServerId { get; set; }
        public object GetHttpPort { get; set; }
        public object GetHttpsPort { get; set; }
        public AuthInfo _authInfo { get; set; }

        // <gen>
        public int TimeoutMs { get; set; }
        public string ServerUrl { get; set; }
        public int ChangedServerPort { get; set; }
        public int ChangedSslServerPort { get; set; }
        public Guid ChangedServerId { get; set; }
        // </gen>
    }
}
