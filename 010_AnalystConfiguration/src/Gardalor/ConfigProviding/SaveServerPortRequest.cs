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

        public SaveServerPortRequest(ServerUrls _serverUrls, Guid serverId, dynamic getHttpPort, dynamic getHttpsPort, AuthInfo _authInfo)
        {
            ServerUrls = _serverUrls;
            ServerId = serverId;
            GetHttpPort = getHttpPort;
            GetHttpsPort = getHttpsPort;
            // The processor reads the changed server and ports under these names.
            ChangedServerId = serverId;
            ChangedServerPort = getHttpPort;
            ChangedSslServerPort = getHttpsPort;
            AuthInfo = _authInfo;
        }

        public ServerUrls _serverUrls { get; set; }
        public Guid ServerId { get; set; }
        public dynamic GetHttpPort { get; set; }
        public dynamic GetHttpsPort { get; set; }
        public AuthInfo _authInfo { get; set; }

        public string ServerUrl { get; set; }
        public int ChangedServerPort { get; set; }
        public int ChangedSslServerPort { get; set; }
        public Guid ChangedServerId { get; set; }
    }
}
