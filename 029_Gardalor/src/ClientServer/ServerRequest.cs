using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.ClientServer
{
    /// <summary>
    /// A request of the binary client protocol: who asks (AuthInfo), which server it goes to
    /// (ServerUrls), its id, and how often it has been forwarded (Lifetime).
    /// </summary>
    [Serializable]
    public class ServerRequest : AppEnvironment.RequestBase
    {
        public ServerRequest()
        {
            Id = Guid.NewGuid();
        }

        public ServerRequest(ServerUrls serverUrls, AuthInfo authInfo) : this()
        {
            ServerUrls = serverUrls;
            AuthInfo = authInfo;
        }

        public Guid Id { get; set; }
        public AuthInfo AuthInfo { get; set; }
        public ServerUrls ServerUrls { get; set; }

        /// <summary>The URL the request goes to: the local one, else the external one.</summary>
        public string ServerUrl => ServerUrls == null ? null : (ServerUrls.LocalUrl ?? ServerUrls.ExternalUrl);

        /// <summary>How many times the request was forwarded from server to server.</summary>
        public int Lifetime { get; set; }

        /// <summary>Milliseconds the sender waits for the answer.</summary>
        public int TimeoutMs { get; set; } = 60000;

        public Guid ChannelId { get; set; }
        public Guid ProxyServerId { get; set; }
        public ServerUrls ProxyRedirectUrls { get; set; }

        public void SetServerUrls(ServerUrls serverUrls)
        {
            ServerUrls = serverUrls;
        }

        public void SetId(Guid id)
        {
            Id = id;
        }
    }
}
