using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    [Serializable]

    public class ServerAttachmentStatusRequest : Gardalor.ClientServer.ServerRequest
    {
        public ServerAttachmentStatusRequest()
        {
        }

        public ServerAttachmentStatusRequest(ServerUrls _serverUrls, AuthInfo _authInfo, Guid serverId)
        {
            ServerUrls = _serverUrls;
            AuthInfo = _authInfo;
            ServerId = serverId;
        }

        public ServerUrls _serverUrls { get; set; }
        public AuthInfo _authInfo { get; set; }

        public Guid ServerId { get; set; }
    }
}
