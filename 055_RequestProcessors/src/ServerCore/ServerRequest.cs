using System;
using Gardalor;
using Gardalor.ClientServer;

namespace ServerCore
{
    /// <summary>
    /// Base of the requests of the binary client protocol: every request carries its caller's credentials
    /// and, when it is sent on to another server, that server's URLs (its members are 029's Gardalor.ClientServer.ServerRequest).
    /// </summary>
    [Serializable]
    public class ServerRequest : Gardalor.ClientServer.ServerRequest
    {
        public ServerRequest()
        {
        }

        public ServerRequest(ServerUrls serverUrls, AuthInfo authInfo) : base(serverUrls, authInfo)
        {
        }
    }
}
