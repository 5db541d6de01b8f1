using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    [Serializable]

    public class ProxyServerStreamedRequest : Gardalor.ClientServer.ServerRequest
    {
        public ProxyServerStreamedRequest()
        {
        }

        public ProxyServerStreamedRequest(ServerUrls serverUrls, Guid channelId, AuthInfo authInfo, ServerRequest request)
        {
            ServerUrls = serverUrls;
            ChannelId = channelId;
            AuthInfo = authInfo;
            Request = request;
        }
        public ServerRequest Request { get; set; }

        public Guid ChannelId { get; set; }
        public dynamic SubRequest { get; set; }
    }
}
