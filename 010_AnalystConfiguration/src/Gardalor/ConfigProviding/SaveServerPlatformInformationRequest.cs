using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class SaveServerPlatformInformationRequest : Gardalor.ClientServer.CommandRequest
    {
        public SaveServerPlatformInformationRequest()
        {
        }

        public SaveServerPlatformInformationRequest(ServerUrls _serverUrls, Guid serverId, PlatformInformation platformInformation, AuthInfo _authInfo)
        {
            ServerUrls = _serverUrls;
            ServerId = serverId;
            PlatformInformation = platformInformation;
            AuthInfo = _authInfo;
            ChangedServerId = serverId;   // the processor reads the server under this name
        }

        public ServerUrls _serverUrls { get; set; }
        public Guid ServerId { get; set; }
        public AuthInfo _authInfo { get; set; }

        public string ServerUrl { get; set; }
        public dynamic PlatformInformation { get; set; }
        public Guid ChangedServerId { get; set; }
    }
}
