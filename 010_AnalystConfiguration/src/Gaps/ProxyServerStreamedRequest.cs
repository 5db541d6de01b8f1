using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    [Serializable]

    public class ProxyServerStreamedRequest
    {
        public ProxyServerStreamedRequest()
        {
        }

        public ProxyServerStreamedRequest(object serverUrls, object channelId, object authInfo, TRequest request)
        {
            ServerUrls = serverUrls;
            ChannelId = channelId;
            AuthInfo = authInfo;
            Request = request;
        }

        public ServerUrls ServerUrls { get; set; }
        public TRequest Request { get; set; }

        // <gen>
        public AuthInfo AuthInfo { get; set; }
        public Guid ChannelId { get; set; }
        public object SubRequest { get; set; }
        // </gen>
    }
}
