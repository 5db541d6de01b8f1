using System;
using Gardalor;
using Gardalor.ClientServer;

namespace ServerCore
{
    /// <summary>
    /// Base of the requests of the binary client protocol: every request carries its caller's credentials
    /// and, when it is sent on to another server, that server's URLs.
    /// </summary>
    [Serializable]
    public class ServerRequest
    {
        public ServerRequest()
        {
        }

        public ServerRequest(ServerUrls serverUrls, AuthInfo authInfo)
        {
            ServerUrls = serverUrls;
            AuthInfo = authInfo;
        }

        public AuthInfo AuthInfo { get; set; }
        public ServerUrls ServerUrls { get; set; }

        /// <summary>Milliseconds the sender waits for the answer (as the client's connection reads it).</summary>
        public int TimeoutMs { get; set; } = 60000;

        /// <summary>The channel the request is about (empty when it is about none).</summary>
        public Guid ChannelId { get; set; }
    }
}
